/*
 * Runs a boss that wanders between random NavMesh waypoints and, when BossCandles reports darkness
 * through TooDarkStartFall, plays a timed fall, cry, pre-scream and scream sequence before
 * wandering again. Status strings in the shared AIState pick Update's branch, and SwitchStatus
 * alone changes the status, arms that phase's timer and sets the one animator flag that LateUpdate
 * forwards. The scream relights all candles via BurnAll. Damage that reaches zero switches to
 * dead, which Update has no branch for.
 */
using System;
using UnityEngine;
using UnityEngine.AI;

public class BossBabyController : BossControllerBase {

    AIState State;

    float WaitingToStartTimer;
    float WaitingToStartTime;
    float PrepareToAttackTimer;

    public int CurrentHealth = 200;//__________________________
    public Animator m_Animator;

    public float fallingTime = 1;
    public float cryTime = 1;
    public float preScreamTime = 1;
    public float screamTime = 1;
    public GameObject screamObj;
    GameObject screamObj_temp;
    public GameObject screamBoomObj;
    public GameObject shieldObj;
    public BossCandles bossCandles;

    float fallingTimer = 0f;
    float cryTimer = 0f;
    float preScreamTimer = 0f;
    float screamTimer = 0f;
    public string someState;
    public bool ifBusy;

    public BossHealth bossHeath;

    //brain
    public float spawnTime = 0.6f;
    float spawnTimer = 0;

    bool ifFall = false;
    bool IfPreScream = false;
    bool ifScream = false;
    bool ifCry = false;

    public Transform[] Waypoints;//points for mlee
    NavMeshAgent agent;

    public float stayTimer = 1;
    float nowTimer = 0f;

    //anima_________________________
    public Animator anima;

    void Start () {
        agent = GetComponent<NavMeshAgent>();
        m_Animator.speed = 0f;
        // The AIState component must be on the same object, and Initialize runs before StartBoss
        // so the status writes that follow land on a reset state.
        State = GetComponent<AIState>();
        State.Initialize();
        StartBoss();
    }

    public override void StartBoss()
    {
        // SwitchStatus("idle") below calls StartMove again, so the waypoint the agent actually
        // follows is the second random pick.
        StartMove();
        //starting
        m_Animator.speed = 1f;
        ifBusy = false;
        SwitchStatus("idle");
    }

    // Update is called once per frame
    void Update () {

        // ifBusy halts all status logic; only SwitchStatus and StartBoss clear it.
        if (ifBusy)
            return;

        if (State.AIStatus == "idle")
        {
            float remainingDistance = agent.remainingDistance;
            // remainingDistance can be Infinity while still unknown, so arrival counts only for a
            // complete path with under 0.1 units left; each frame after arrival adds to the stay
            // time in DoStay.
            if ((remainingDistance != Mathf.Infinity && agent.pathStatus == NavMeshPathStatus.PathComplete && remainingDistance < 0.1f))
            {
                DoStay();
            }
        } else
        if (State.AIStatus == "fall")
        {
            // Each timed phase counts down from the duration SwitchStatus set; with fallingTime 1
            // at 60 frames per second, cry starts after about 60 frames.
            fallingTimer -= Time.deltaTime;
            if (fallingTimer <= 0)
                SwitchStatus("cry");
        } else
        if (State.AIStatus == "cry")
        {
            cryTimer -= Time.deltaTime;
            if (cryTimer <= 0)
                SwitchStatus("preScream");
        }
        else
        if (State.AIStatus == "preScream")
        {
            preScreamTimer -= Time.deltaTime;
            if (preScreamTimer <= 0)
                SwitchStatus("scream");
        }
        else
        if (State.AIStatus == "scream")
        {
            screamTimer -= Time.deltaTime;
            if (screamTimer <= 0)
                SwitchStatus("idle");
        }
    }

    public void SwitchStatus(string someStat)
    {
        WaitingToStartTime = 0f;
        ifBusy = false;
        someState = someStat;

        // Clearing every animator flag first leaves at most one of them true after the switch.
        ifFall = false;
        ifCry = false;
        IfPreScream = false;
        ifScream = false;

        switch (someStat)
        {
            case "intro":                
                State.AIStatus = "intro";
                break;

            case "spawn":
                State.AIStatus = "spawn";
                break;

            case "idle":
                StartMove();
                State.AIStatus = "idle";
                break;

            case "fall":
                // Clears the NavMesh path and the stay count so the boss stops where it is for the
                // fall.
                DoStay(true);
                ifFall = true;
                State.AIStatus = "fall";
                fallingTimer = fallingTime;
                break;

            case "cry":
                // The spawned pre-scream object is kept in screamObj_temp so the preScream case
                // can destroy it.
                AddPreScream();
                ifCry = true;
                State.AIStatus = "cry";
                cryTimer = cryTime;
                break;

            case "preScream":
                //screamObj
                Destroy(screamObj_temp);
                IfPreScream = true;
                State.AIStatus = "preScream";
                preScreamTimer = preScreamTime;
                break;

            case "scream":
                // Relighting every candle also re-enables the darkness check in BossCandles.
                AddScreamBoom();
                ifScream = true;
                State.AIStatus = "scream";
                screamTimer = screamTime;
                break;

            case "dead":
                // The candles no longer make it fall.
                bossCandles.enabled = false;
                // Update has no branch for dead, so the boss remains in this status.
                State.isDead = true;
                State.AIStatus = "dead";
                bossHeath.ifUsable = false;
                break;

            default:
                break;
        }
    }

    public void TooDarkStartFall()
    {
        SwitchStatus("fall");
    }

    void AddPreScream()
    {
        screamObj_temp = Instantiate(screamObj, transform.position + Vector3.forward * 0.15f , screamObj.transform.rotation);
    }
    void AddScreamBoom()
    {
        bossCandles.BurnAll();
        // The boom sits 0.88 units along world forward and takes screamObj's rotation, not
        // screamBoomObj's.
        Instantiate(screamBoomObj, transform.position + Vector3.forward * 0.88f, screamObj.transform.rotation);
    }

    //move________________________________
    void StartMove()
    {
        // Integer Random.Range excludes its upper bound, so any index from 0 to Length-1 can be
        // chosen.
        agent.SetDestination(Waypoints[UnityEngine.Random.Range(0, Waypoints.Length)].position);
    }

    void DoStay(bool stop = false)
    {
        // With stop true, the path and the stay count are cleared at once. Otherwise each call
        // adds one frame's time, and once stayTimer is reached a new random waypoint is chosen and
        // the count restarts.
        if (stop)
        {
            agent.ResetPath();
            nowTimer = 0f;
            return;
        }
        nowTimer += Time.deltaTime;
        if(nowTimer >= stayTimer)
        {
            nowTimer = 0f;
            agent.SetDestination(Waypoints[UnityEngine.Random.Range(0, Waypoints.Length)].position);
        }
    }

    //animator Update___________________________
    public void LateUpdate()
    {
        // Runs after every Update, so the Animator sees the flags set by this frame's status
        // changes.
        UpdateAnimator();
    }

    void UpdateAnimator()
    {
        m_Animator.SetBool("ifFall", ifFall);
        m_Animator.SetBool("ifPreScream", IfPreScream);
        m_Animator.SetBool("ifDead", State.isDead);
        m_Animator.SetBool("ifScream", ifScream);
        m_Animator.SetBool("ifCry", ifCry);
    }

    public override void GetDamage(int someDamage)
    {

        // Zero damage is ignored, and health is clamped so it never goes below 0; at 0 it dies.
        if (someDamage == 0)
            return;
        CurrentHealth -= someDamage;
        if (CurrentHealth < 0)
            CurrentHealth = 0;

        
        if (CurrentHealth <= 0)
        {
            CurrentHealth = 0;
            SwitchStatus("dead");
        }
    }
}
