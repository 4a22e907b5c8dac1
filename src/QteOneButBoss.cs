using UnityEngine;
using UnityEngine.UI;

//нажимает на заряжающую кнопку с анимацией
public class QteOneButBoss : Qte
{

    /// <summary>
    /// Flow: an animation event arms it, entering range starts the QTE, and the first press locks
    /// the player in.
    /// </summary>
    public Animator anima;
    public float barNum;
    public int barNumMax = 50;
    float speed = 4;

    public float qteTime = 2;
    float qteTimer;

    bool ifStarted;
    bool ifStartedPusshing;
    bool ifInZone; //если игрок дошел до стартов


    private void Awake()
    {

    }


    // Use this for initialization
    public override void Start()
    {
        qteTimer = qteTime;
    }


    public override void PushButton()
    {
        // Presses count only while the player is in range of the start point.
        if (!ifInZone)
        {
            return;  
        }

        // backScript receives QteStartPushing once, on the first counted press.
        if (!ifStartedPusshing)
        {
            backScript.SendMessage("QteStartPushing");
            ifStartedPusshing = true;
        }
        

        anima.SetTrigger("Pressing");
        // At 4 per press and barNumMax 50, the 13th press ends the event with success.
        barNum += 4;

        GameManager.Instance.Player._melee.MeleeQte();

        if (barNum >= barNumMax)
        {
            // The win stops the timer, so it cannot also run out and report a loss.
            ifStarted = false;
            GameManager.Instance.EndQte();
            backScript.SendMessage("EndQte", true);
        }
    }

    public override void Update()
    {

        // Nothing runs, the timer included, until the StartQteFromAnima event arrives, nor after
        // a win.
        if (!ifStarted)
        {
            return;
        }

        // After the first press the distance stops mattering, so walking away no longer ends the
        // QTE.
        if (!ifStartedPusshing)
        {
            if (CheckDistance())
            {
                if (!ifInZone)
                {
                    ifInZone = true;
                    GameManager.Instance.StartQte(this);
                    
                }

            }
            else
            {
                if (ifInZone)
                {
                    ifInZone = false;
                    GameManager.Instance.EndQte();
                }
            }
        }

        //держим таймр и отрбатываем концовку если таймер выходит
        qteTimer -= Time.deltaTime;
        // The timer runs from the start event whether or not the player is in range. On expiry
        // backScript gets EndQte(false).
        if (qteTimer < 0)
        {
            GameManager.Instance.EndQte();
            backScript.SendMessage("EndQte", false);
        }
    }





    public bool CheckDistance()
    {
        float StartDistanceTrigger = 3;

        // The start point is 1.5 units toward -z from this object, and the player must be within 3
        // units of it.
        if ((transform.position - (Vector3.forward * 1.5f) - GameManager.Instance.Player.transform.position).magnitude < StartDistanceTrigger )
        {
            return true;
        }

        return false;
    }



    public void DoSomeAnimaEvent( string someStr)
    {
        if (someStr == "StartQteFromAnima")
        {
            ifStarted = true;
        }

        
    }

}
