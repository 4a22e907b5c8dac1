/*
 * Runs a boss room's door phase. StartNextFaza(0) opens the door QTE screen, points its backScript
 * here and spawns the first knock. In phase 0, Update spawns a knock every second and gives up
 * after four seconds. EndQte closes the screen and, only in phase 0, moves to phase 1, which it
 * hands to the boss controller after a glitch and 0.2 s.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class QteRoomController : MonoBehaviour
{
    public GameObject doorQte;
    public BossControllerBase bossController;

    public Transform[] pointsToKnock;
    public GameObject knock;
    int nowKnockNum;
    Animator anima;
    float doorTimer = 4;
    float knockTimer = 1;


    /// <summary>
    /// -1 means no phase has started, so Update does nothing until StartNextFaza sets one.
    /// </summary>
    int faza = -1;


    void Awake()
    {
        anima = GetComponent<Animator>();
    }

    void Start()
    {
        
    }

    private void Update()
    {
        if (faza == 0)
        {
            doorTimer -= Time.deltaTime;
            if (doorTimer < 0 )
            {
                // The door screen is closed unwon, so the game's QTE ends here too.
                GameManager.Instance.EndQte();
                
                EndQte(false);
            }

            

            knockTimer -= Time.deltaTime;
            if (knockTimer<0)
            {
                // The index is advanced before spawning because index 0 was used when the phase
                // started, so knock n lands at pointsToKnock[n].
                nowKnockNum++;
                knockTimer = 1;
                AddKnock();
            }
        }


    }


    //когда закончилась анимация обычной двери и началась анимация голема из двери
    void EndAnima()
    {
        GUIManager.Instance.CloseQte();
        StartCoroutine(WaitGlitchAfterEndAnima(2, true));
    }

    IEnumerator WaitGlitchAfterEndAnima(int someFaza, bool ifNew)
    {
        GameManager.Instance.Camera.DoOnlyGlitch();
        yield return new WaitForSeconds(0.2f);

        bossController.StartNextFaza(someFaza, ifNew);
    }


    //вызывается при любом исходе действия с кнопкой его регистрирует
    public void EndQte(bool ifGood)
    {
        GUIManager.Instance.CloseQte();
        // Because of this phase check, a second EndQte call, from the timer or the QTE, does not
        // start the boss phase again.
        if (faza == 0)
        {
            faza = 1;
            print("room");
            StartCoroutine(WaitGlitchAfterEndAnima(1,true));
        }


        
    }

    void AddKnock()
    {
        Instantiate(knock, pointsToKnock[nowKnockNum].position, new Quaternion(0, 0, 0, 0));
    }

    public void StartNextFaza(int someFaza)
    {
        if (someFaza == 0)
        {
            GUIManager.Instance.AddQteScren(doorQte);
            GUIManager.Instance.QteScr.backScript = gameObject;
            AddKnock();
        }


        GameManager.Instance.Player.OnConversationStart(transform);
        faza = someFaza;
    }

}
