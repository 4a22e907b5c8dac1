/*
 * A mine cart that rides wayPoints one segment at a time. Start snaps it to the first point. Each
 * accepted hit either resumes a paused run or launches the next segment at speedMax. Update moves
 * it along the segment, counting down the distance left, and slows it within the last 3 units. It
 * snaps onto the next point when the distance runs out. SetFull swaps the empty and full track
 * objects.
 */
using UnityEngine;

public class MineTrack : HitObject
{
    public float LastHitObject { get; set; }
    public GameObject trackEmpty;
    public GameObject trackFull;
    public bool ifFull = false;
    protected bool ifMove;
    protected bool ifPause;
    protected bool ifTargeting;
    protected Vector3 TargetVector;
    public Transform[] wayPoints;
    int nowWayPoint = 0;
    private float wayLeft = 0;

    private Vector3 basePos;

    private float speed = 3;
    public float speedMax = 3;
    public float speedMin = 3;


    Vector3 prevPos = Vector3.zero;


    public void Start()
    {
        // Assumes at least one waypoint. A cart at the last point can't be launched.
        transform.position = wayPoints[nowWayPoint].position;
        prevPos = transform.position;
        CalcWay();
        trackEmpty.SetActive(!ifFull);
        trackFull.SetActive(ifFull);
    }

    public void SetFull()
    {
        ifFull = true;
        trackEmpty.SetActive(!ifFull);
        trackFull.SetActive(ifFull);
    }

    bool CalcWay()
    {
        // At the last waypoint there's no next segment, so a hit launches nothing, though
        // TakeDamage still reports success.
        if (nowWayPoint == wayPoints.Length - 1)
        {
            ifMove = false;
            return false;
        }
        //рассчитать путь и пройденный путь
        TargetVector = wayPoints[nowWayPoint + 1].position - wayPoints[nowWayPoint].position;
        wayLeft = TargetVector.magnitude;

        return true;
    }

    public virtual void Update()
    {
        if (!ifMove)
            return;
        if (ifPause)
            return;
        Vector3 MoveVec = TargetVector.normalized * speed * Time.deltaTime;
        transform.position += MoveVec;

        // Subtracts the distance actually moved since prevPos. A 5-unit segment at a steady 3
        // units per second runs out after about 1.7 s.
        wayLeft -= (prevPos - transform.position).magnitude;

        if (wayLeft < 0)
        {
            wayLeft = 0;
            nowWayPoint++;
            // Snapping to the waypoint absorbs the final frame's overshoot. The cart then waits
            // for the next hit.
            transform.position = wayPoints[nowWayPoint].position;
            ifMove = false;

            return;
        }

        if (wayLeft < 3)
        {
            if (speed > speedMin)
            {
                // Slows by 0.8% per frame. With the default speedMax and speedMin both 3 it never
                // slows. With speedMax 10 it takes about 150 frames to reach 3.
                speed *= 0.992f;
            }
            else
            {
                speed = speedMin;
            }
        }

        prevPos = transform.position;
    }

    public override bool TakeDamage(int damage, float attackNum, float _stanTime, int someIntColor, bool ifFrost = false)
    {
        //если он валится заносим его, если он накаянтировал удар.
        if (ifMove & !ifPause)
            return false;

        // Only colour 1 moves the cart, and a repeated attackNum is dropped so one swing counts
        // once.
        if (someIntColor != 1)
            return false;

        if (LastHitObject != attackNum)
            LastHitObject = attackNum;
        else
            return false;

        DoSomeWhenHit();

        return true;
    }

    /// <summary>
    /// Pausing freezes Update without clearing ifMove. The next accepted hit resumes the run
    /// instead of starting a new segment.
    /// </summary>
    public void PauseMove(bool someBool = true)
    {
        ifPause = someBool;
    }

    public virtual void DoSomeWhenHit()
    {
        //если был в паузе то делаем его движущмся
        if (ifPause)
        {
            // A resumed cart keeps its current speed rather than resetting to speedMax.
            ifPause = false;
            ifMove = true;
            return;
        }
        //иначе ищем следующую точку пути
        if (CalcWay())
        {
            speed = speedMax;
            ifMove = true;
        }
    }

    public virtual void StartMove()
    { }
}
