/*
 * Controls the boss head: idle drift, animation-only strikes alongside the hands, and a laser
 * attack along its own path. FireLineHit accelerates the head to one of two line markers.
 * DoLineHitHorisontal then sweeps it 11 units across with its hit box active. GoToAfterLaser
 * leaves it open to damage for 3 seconds, and GoToIdle brings it home. Update halts while the
 * animator is frozen, and in phase 2 each return home asks BossController for the next attack.
 */
using UnityEngine;

public class Head : MonoBehaviour
{
    public BossController baseBoss;
    public bool isDead { get; set; }

    private Vector3 idlePos;
    private Vector3 startPos;
    public Animator anima;

    private Vector3 basePos;
    private Vector3 posToHit;
    private Vector3 baseDistanse;
    private Vector3 stepVec;
    public float stepsAll = 200;
    public float steps = 1;
    private bool ifToIdle;
    private bool ifFireLine;
    private bool ifFireLineHorisontal;
    private bool ifNowIdle;

    public HitBox hitBox;
    private BoxCollider hpCollider;

    private Vector3 newPos;

    public Transform lineMovePos;
    public Transform lineMovePos2;

    private float smoothTime = 1f;
    private float maxSpeed = 30f;
    private Vector3 velocity = Vector3.zero;

    /// <summary>
    /// Sweep direction along x, chosen in FireLineHit to match the marker picked.
    /// </summary>
    private int toRight = 1;

    private bool ifAfterLaser;
    /// <summary>
    /// Seconds the head stays open after a sweep before returning home.
    /// </summary>
    private float afterLaserTimer = 3;

    void Start()
    {
        isDead = false;
        idlePos = transform.position;
        hpCollider = GetComponent<BoxCollider>();
        hpCollider.enabled = false;
        hitBox.gameObject.SetActive(false);
        startPos = transform.localPosition;
        SetNewDriftPosition();
        // With stepVec still zero, this starts a return that moves nothing. After 200 frames of
        // spending 1 per frame it ends, calling EndOfIdle only in phase 2.
        ifToIdle = true;
        ifNowIdle = true;
    }

    /// <summary>
    /// Plays the strike animation only; the head does not move toward the player.
    /// </summary>
    public void DoOneHit()
    {
        if (isDead)
            return;
        ifNowIdle = false;
        anima.SetTrigger("HandOneHit");
    }

    public void DoLineHit()
    {
        if (isDead)
            return;
        ifNowIdle = false;
        anima.SetTrigger("HandHorHit");
    }

    public void GoToIdle()
    {
        if (isDead)
            return;
        steps = 2;
        // A budget of 300 at 2 per frame gives a 150-frame return.
        stepsAll = 300;
        statesToFalse();
        ifToIdle = true;
        ifNowIdle = true;
        basePos = transform.position;
        posToHit = idlePos;
        baseDistanse = posToHit - basePos;
        stepVec = new Vector3(baseDistanse.x / stepsAll, 0, baseDistanse.z / stepsAll);
    }

    public void GoToAfterLaser()
    {
        if (isDead)
            return;
        afterLaserTimer = 3;
        statesToFalse();
        // Opens the head to damage once the sweep is over.
        hpCollider.enabled = true;
        ifAfterLaser = true;
    }

    public void GoToOnGround()
    {
        if (isDead)
            return;
        ifNowIdle = false;
        anima.SetTrigger("HandHorHit");
    }

    public void FireLineHit()
    {
        if (isDead)
            return;
        statesToFalse();
        ifFireLine = true;
        ifNowIdle = false;
        steps = 1;
        stepsAll = 300;
        basePos = transform.position;
        // Picks either marker with equal odds and sets the sweep direction to match.
        if(Random.value<0.5f)
        {
            toRight = -1;
            posToHit = new Vector3(lineMovePos2.position.x, 0, lineMovePos2.position.z);
        }
        else
        {
            toRight = 1;
            posToHit = new Vector3(lineMovePos.position.x, 0, lineMovePos.position.z);
        }
        baseDistanse = posToHit - basePos;
        stepVec = new Vector3(baseDistanse.x / stepsAll, 0, baseDistanse.z / stepsAll);
    }

    private void DoLineHitHorisontal()
    {
        if (isDead)
            return;
        // The sweep keeps steps at 1, so a budget of 250 means 250 frames to cover 11 units.
        anima.SetTrigger("FireLineHit");
        hitBox.gameObject.SetActive(true);
        hitBox.StartHit();
        steps = 1;
        stepsAll = 250;
        statesToFalse();
        ifFireLine = true;
        ifFireLineHorisontal = true;
        basePos = transform.position;
        posToHit = basePos+Vector3.right*11*toRight;
        baseDistanse = posToHit - basePos;
        stepVec = new Vector3(baseDistanse.x / stepsAll, 0, baseDistanse.z / stepsAll);
    }

    void statesToFalse()
    {
        ifFireLine = false;
        ifFireLineHorisontal = false;
        ifToIdle = false;
        ifAfterLaser = false;
    }

    public void DoDeath()
    {
        hpCollider.enabled = false;
        isDead = true;
        anima.SetBool("DoDeath", true);
    }

	void Update ()
    {
        if (isDead)
            return;
        // A frozen animator, as set by BossController during a QTE, halts every move and timer
        // here.
        if (anima.speed == 0)
            return;

        if (ifNowIdle)
        {
            if ((transform.localPosition - newPos).magnitude < 0.2f)
                SetNewDriftPosition();
            transform.localPosition = Vector3.SmoothDamp(transform.localPosition, newPos, ref velocity, smoothTime, maxSpeed);
        }

        if (ifToIdle)
        {
            if (steps <= 1)
                steps = 1;
            transform.position += stepVec * steps;
            stepsAll -= steps;
            if (stepsAll <= 0)
            {
                statesToFalse();
                // Only phase 2 chains the next attack from the head; in earlier phases the hands'
                // returns do that.
                if(baseBoss.fazaNum==2)
                baseBoss.EndOfIdle();
            }
        }
        else
        if (ifFireLine)
        {
            // Trims the final step so the move ends exactly on the remaining budget.
            if ((stepsAll - steps) < 0)
                    steps = steps + (stepsAll - steps);

                if (ifFireLineHorisontal)
            {
                if (stepsAll > 0)
                {
                    transform.position += stepVec * steps;
                    stepsAll -= steps;
                }
                else
                {
                    // Sweep finished: the hit box is switched off and the after-laser window
                    // begins.
                    hitBox.gameObject.SetActive(false);
                    hitBox.EndHit();
                    GoToAfterLaser();
                }
            }
            else
            {
                // The approach accelerates ×1.1 per frame; once the budget is spent, the sweep
                // starts from that spot.
                if (stepsAll > 0)
                {
                    transform.position += stepVec * steps;
                    stepsAll -= steps;
                    steps *= 1.1f;
                }
                else
                    DoLineHitHorisontal();
            }
        }
        else
        if (ifAfterLaser)
        {
            // Counts real time with deltaTime, unlike the frame-based moves.
            afterLaserTimer -= Time.deltaTime;
            if (afterLaserTimer < 0)
            {
                afterLaserTimer = 3;
                GoToIdle();
            }
        }
	}

    private void SetNewDriftPosition()
    {
        // Drift target lies 0.1 to 1 unit from startPos, wider and faster than a hand's.
        smoothTime = Random.Range(0.2f, 0.5f);
        maxSpeed = Random.Range(2f, 3f);
        float randDir = Random.Range(0, 360);
        newPos = (Quaternion.Euler(0, randDir, 0) * new Vector3(Random.Range(0.1f, 1f), 0, 0));
        newPos += startPos;
    }

    public void DoSomeAnimaEvent(string someAnimaEvent)
    {
        switch (someAnimaEvent)
        {
            // The end of the death animation opens the exit door and hides the head.
            case "AfterDeath":
                baseBoss.DoGlichFinal();
                gameObject.SetActive(false);
                break;
        }
    }
}
