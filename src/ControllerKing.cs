/*
 * Drives the king piece during a board turn. When the rules call StartMove, it charges along a
 * fixed line toward where the player stood, speeding up every frame. After FireTime seconds,
 * EndMove spawns helpers through KingMelee and hands the turn back to the rules. Update runs the
 * charge while State.AIStatus is "attack". DoDeath and Reboot switch the dead flags, collider and
 * agent that are shared with AIState and the base controller.
 */
using UnityEngine;

public class ControllerKing : ShahmatController
{
    /// <summary>
    /// Seconds since the current charge began; StartMove resets it and Update compares it with
    /// FireTime.
    /// </summary>
    private float FireTimer;

    /// <summary>
    /// Current charge speed; it is still 0 when Awake copies it into agent.speed, and Update moves
    /// the agent by hand with agent.Move instead.
    /// </summary>
    private float nowSpeed;

    [Space(10)]
    public float FireTime = 1;

    public override void Awake()
    {
        base.Awake();

        State = GetComponent<AIState>();

        //Стейт
        agent = GetComponent<UnityEngine.AI.NavMeshAgent>();

        //Инициализируем
        State.Initialize();

        State.AIStatus = "none";
        State.IsSpawned = false;

        agent.speed = nowSpeed;
    }

    public override void Start()
    {
        // Keeps the player's capsule and the king's capsule from pushing each other.
        Physics.IgnoreCollision(GameManager.Instance.Player.GetComponent<CapsuleCollider>(), GetComponent<CapsuleCollider>());

        target = GameManager.Instance.Player.transform;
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

    public override void DoDeath()
    {
        // The guard turns repeated death calls into no-ops, so the piece is removed from the rules
        // and the room only once.
        if (isDead)
        {
            return;
        }

        _EnemyMelee.resetAttackState();

        isDead = true;
        State.isDead = true;
        State.AIStatus = "none";

        //Команда нашей шашке,чтобы удалили нас из списка
        shahmatRules.RemoveEnemy(enemyNumInRules);
        GameManager.Instance.roomManager.RemoveEnemy(this);

        GetComponent<CapsuleCollider>().enabled = false;

        base.DoDeath();
    }

    public override void GetDemage()
    {
        m_Animator.SetTrigger("IsGettingDemage");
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

        if (State.AIStatus == "attack")
        {
            // Speed starts at Speed/10, grows 5% per frame and is clamped at Speed; with Speed 10
            // it starts at 1 and passes 10 after 48 frames (1.05^48 ≈ 10.4), which the clamp cuts
            // back to 10.
            if (nowSpeed < Parameters.Speed)
            {
                nowSpeed *= 1.05f;

                if (nowSpeed > Parameters.Speed)
                {
                    nowSpeed = Parameters.Speed;
                }
            }

            // The direction is fixed at the start of the turn, so the charge does not follow the
            // player.
            agent.Move(_direction * nowSpeed * Time.deltaTime * 10);

            FireTimer += Time.deltaTime;
            // The turn ends on time, not on distance, even if the wall check has already stopped
            // the king.
            if (FireTimer > FireTime)
            {
                EndMove();

                return;
            }

            Vector3 result = CheckWallInStep_normal(_direction * 1.2f);
            // A wall sets speed to 0, and 0 × 1.05 stays 0, so the king stands still until
            // FireTimer runs out and EndMove is called.
            if (result != Vector3.zero)
            {
                State.ifRun = false;
                nowSpeed = 0;
                return;
            }
        }

        else if (State.AIStatus == "stay")
        {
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

        // For NavMesh avoidance a lower number means more important; the king uses 30 while
        // charging and 10 once it stops.
        agent.avoidancePriority = 30;
        FireTimer = 0;
        State.AIStatus = "attack";
        State.ifRun = true;
        nowSpeed = Parameters.Speed / 10;

        _direction = (GameManager.Instance.Player.transform.position - transform.position).normalized;
    }

    private void EndMove()
    {
        agent.avoidancePriority = 10;
        ((KingMelee)_EnemyMelee).spawnSomeOnJump();

        State.AIStatus = "stay";
        State.ifRun = false;
        nowSpeed = 0;

        shahmatRules.EndMove();
    }

    private void SetRandomDirection()
    {
        _direction = Quaternion.Euler(0, Random.Range(0, 360), 0) * Vector3.right;
    }

    public override void addImpulse(Vector3 someVec)
    {
    }

    public override void addImpulseFromEnemy(Vector3 someVec, float attackNum, float someKickPower = 0)
    {
    }

    private void UpdateAnimator()
    {
    }

    public override void Reboot()
    {
        if (State == null)
        {
            return;
        }

        // Awake sets IsSpawned to false, so Reboot does nothing until the piece has been spawned.
        if (!State.IsSpawned)
        {
            return;
        }

        base.Reboot();

        _EnemyMelee.EnableLayerSort(true);
        agent.enabled = true;
        isDead = false;
        State.isDead = false;

        GetComponent<CapsuleCollider>().enabled = true;
        nowSpeed = 0;

        State.AIStatus = "none";
    }
}
