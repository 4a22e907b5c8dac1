/*
 * A steering mini-game: each frame the marker (begunok) moves by the player's stick input plus a
 * random drift whose direction changes at random intervals. Pressing Fire1 logs the marker's
 * distance from its parent's origin and then calls EndGame.
 */
using UnityEngine;
using PixelCrushers.DialogueSystem;

using UnityStandardAssets.CrossPlatformInput;
using UnityEngine.UI;

public class MiniGameDarts : MiniGameBase
{

    float xMin;
    float xMax;
    float xMinRed;
    float xMaxRed;


    Vector3 m_MoveRandom = Vector3.zero;
    float driftTimer = 0.5f;

    public float speed = 2f;

    void Start()
    {
        xMin = SafeZone.GetComponent<RectTransform>().rect.xMin;
        xMax = SafeZone.GetComponent<RectTransform>().rect.xMax;
        //make a little chaos with Begunok
        driftTimer = Random.Range(0.1f, 0.7f);
        // Random.Range with ints excludes the upper bound, so each component is -2 to 1. If both
        // come out 0, normalizing leaves a zero vector and the marker does not drift until the
        // next draw.
        m_MoveRandom = new Vector3(Random.Range(-2, 2), Random.Range(-2, 2), 0).normalized;

    }

    public void CalcSafeZone()
    {
        float FinalResult = 0f;
        if (begunok.transform.localPosition.magnitude < 33f)
        {
            FinalResult = 1f;
        }
        print(begunok.transform.localPosition.magnitude);
        EndGame();
    }

    // Update is called once per frame
    void Update()
    {
        float hAxis = CrossPlatformInputManager.GetAxis("Horizontal");
        float vAxis = CrossPlatformInputManager.GetAxis("Vertical");

        Vector3 m_Move = vAxis * Vector3.up + hAxis * Vector3.right;
        m_Move = m_Move.normalized * speed;
        begunok.transform.position += m_Move;

        begunok.transform.position += m_MoveRandom;

        // Counts real time down; when it expires a new drift direction is drawn and held for
        // another 0.1 to 0.7 seconds.
        driftTimer -= Time.deltaTime;
        if (driftTimer < 0)
        {
            driftTimer = Random.Range(0.1f, 0.7f);
            m_MoveRandom = new Vector3(Random.Range(-2, 2), Random.Range(-2, 2), 0).normalized;
        }

        if (CrossPlatformInputManager.GetButtonDown("Fire1"))
        {
            CalcSafeZone();
        }
    }
}
