/*
 * Drives a rook piece of the Tura boss. Each StartMove from the rules sends the rook along its
 * pattern to the next of its waypoints, with the NavMeshAgent, while TuraMelee holds its hit zone
 * on; on arrival the zone goes off and EndMove hands the turn back to the rules. Hits come through
 * DoPeakHit, from spikes (PeakForBoss) and armed traps (Gargulya), and the damage goes to the boss
 * HP that ShahmatRulesBossTura keeps for both rooks. When the rules answer that the hit rook is
 * finished, it dies; while the boss still lives, its death ends DeathTime seconds later in
 * DeathEnd, which makes the other rook, paused since then, go mad: faster moves.
 */
using System.Collections;
using UnityEngine;

public class ControllerTuraPattern : ShahmatController
{
    public Transform[] waypoints;

    /// <summary>
    /// Index of the waypoint the next StartMove walks to; it wraps to 0 after the last one, as the
    /// rules wrap their turn count at the waypoint count.
    /// </summary>
    private int nowWaypoint;

    private bool ifMadness;

    [Space(10)]
    public float madnessSpeedKoef = 2;

    /// <summary>
    /// Seconds from the death of the first rook to DeathEnd; the base death fade takes 2.2 s.
    /// </summary>
    public float DeathTime = 2.2f;

    public override void Awake()
    {
        base.Awake();

        //Стейт
        agent = GetComponent<UnityEngine.AI.NavMeshAgent>();

        //Инициализируем
        State.Initialize();

        State.AIStatus = "none";
        State.IsSpawned = false;
    }

    public override void Start()
    {
        // Keeps the player's capsule and the rook's capsule from pushing each other; the rook's
        // hit zone is a trigger and still hits.
        Physics.IgnoreCollision(GameManager.Instance.Player.GetComponent<CapsuleCollider>(), GetComponent<CapsuleCollider>());
    }

    public override void LateUpdate()
    {
        if (isPaused)
        {
            return;
        }

        if (!agent.enabled)
        {
            return;
        }

        UpdateAnimator();
    }

    public override void Update()
    {
        if (isPaused)
        {
            return;
        }

        if (isDead)
        {
            return;
        }

        if (State.AIStatus == "move")
        {
            float remainingDistance = agent.remainingDistance;
            // remainingDistance reads Infinity while a path is still being computed, so the move
            // ends only once the agent has really reached the waypoint.
            if (remainingDistance != Mathf.Infinity && agent.pathStatus == UnityEngine.AI.NavMeshPathStatus.PathComplete && remainingDistance < 0.1f)
            {
                EndMove();
            }
        }
    }

    //Команда шашки "Начать ход"
    public override void StartMove()
    {
        if (isDead)
        {
            // A dead piece still hands the turn straight back so the rules can move on.
            shahmatRules.EndMove();
            return;
        }

        Vector3 point = waypoints[nowWaypoint].position;
        nowWaypoint++;
        if (nowWaypoint == waypoints.Length)
        {
            nowWaypoint = 0;
        }

        agent.avoidancePriority = 30;
        agent.speed = ifMadness ? Parameters.Speed * madnessSpeedKoef : Parameters.Speed;
        agent.SetDestination(point);

        _direction = (point - transform.position).normalized;
        flip();

        State.AIStatus = "move";
        State.ifRun = true;

        // The hit zone stays on for the whole move.
        _EnemyMelee.Melee();
    }

    private void EndMove()
    {
        agent.avoidancePriority = 10;
        _EnemyMelee.disableAllZones();

        State.AIStatus = "stay";
        State.ifRun = false;

        shahmatRules.EndMove();
    }

    /// <summary>
    /// The other rook has just been removed: this one stops where it is, and its move never ends,
    /// so the rules wait for DeathEnd.
    /// </summary>
    public override void PauseBeforeMadness()
    {
        agent.ResetPath();
        _EnemyMelee.disableAllZones();

        State.AIStatus = "stay";
        State.ifRun = false;
    }

    public override void StartMadness()
    {
        ifMadness = true;
    }

    //урон от шипов и ловушек идет в общее хп босса
    public override void DoPeakHit(int damage)
    {
        if (isDead)
        {
            return;
        }

        // true: the boss is dead, or this rook was the one removed at half HP.
        if (((ShahmatRulesBossTura)shahmatRules).GetDamage(damage, enemyNumInRules))
        {
            DoDeath();
            return;
        }

        GetDemage();
    }

    public override void GetDemage()
    {
        m_Animator.SetTrigger("IsGettingDemage");
    }

    public override void DoDeath()
    {
        if (isDead)
        {
            return;
        }

        _EnemyMelee.disableAllZones();
        agent.ResetPath();

        isDead = true;
        State.isDead = true;
        State.AIStatus = "none";
        State.ifRun = false;

        //Команда нашей шашке,чтобы удалили нас из списка
        // After GetDamage has removed this rook the rules ignore the second call.
        shahmatRules.RemoveEnemy(enemyNumInRules);
        GameManager.Instance.roomManager.RemoveEnemy(this);

        GetComponent<CapsuleCollider>().enabled = false;

        base.DoDeath();

        // With boss HP left, the other rook waits in PauseBeforeMadness for the end of this death.
        if (((ShahmatRulesBossTura)shahmatRules).bossHP > 0)
        {
            StartCoroutine(EndDeath());
        }
    }

    private IEnumerator EndDeath()
    {
        yield return new WaitForSeconds(DeathTime);
        shahmatRules.DeathEnd();
    }

    private void UpdateAnimator()
    {
        m_Animator.SetBool("isDead", State.isDead);
        m_Animator.SetBool("Running", State.ifRun);
        m_Animator.SetBool("isSpawned", State.IsSpawned);
    }

    public override void Reboot()
    {
        if (State == null)
        {
            return;
        }

        // A death not yet ended must not start the other rook's madness after the restart.
        StopAllCoroutines();

        base.Reboot();

        agent.enabled = true;
        agent.ResetPath();
        _EnemyMelee.disableAllZones();
        isDead = false;
        State.isDead = false;

        GetComponent<CapsuleCollider>().enabled = true;

        nowWaypoint = 0;
        ifMadness = false;

        State.AIStatus = "none";
        State.ifRun = false;
    }
}
