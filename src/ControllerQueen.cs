/*
 * Drives the queen piece through a two-phase board turn. StartMove sends it dashing in a random
 * flat direction with the same accelerating movement as the king. After FireTime seconds,
 * StartAttack fires the laser through QueenMelee.Melee, and after twice that time EndMove hands
 * the turn back to the rules. State.AIStatus picks the phase in Update ("attack", then "laser",
 * then "stay"), and FireTimer is reset between phases. LateUpdate copies the shared AIState flags
 * into the animator every frame.
 */
using UnityEngine;

public class ControllerQueen : ShahmatController
{
    /// <summary>
    /// Shared by both phases: it counts the dash time first, and after StartAttack resets it, the
    /// laser time.
    /// </summary>
    private float FireTimer;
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
            // Animator updates stop while the agent is disabled.
            return;
        }

        UpdateAnimator();
    }

    public override void DoDeath()
    {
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
            // Same ramp as the king: from Speed/10, up 5% per frame, clamped at Speed.
            if (nowSpeed < Parameters.Speed)
            {
                nowSpeed *= 1.05f;

                if (nowSpeed > Parameters.Speed)
                {
                    nowSpeed = Parameters.Speed;
                }
            }

            agent.Move(_direction * nowSpeed * Time.deltaTime * 10);

            FireTimer += Time.deltaTime;
            if (FireTimer > FireTime)
            {
                // When the dash time runs out, the queen switches to the laser phase whether or
                // not it reached a wall.
                StartAttack();

                return;
            }

            Vector3 result = CheckWallInStep_normal(_direction * 1.2f);
            if (result != Vector3.zero)
            {
                // A wall stops the dash; a speed of 0 stays 0 under the 1.05 factor, so the queen
                // waits for the timer.
                State.ifRun = false;
                nowSpeed = 0;
                return;
            }
        }

        else if (State.AIStatus == "laser")
        {
            FireTimer += Time.deltaTime;
            // With FireTime 1 the turn lasts about 3 seconds: 1 s of dash plus 2 s of laser.
            if (FireTimer > FireTime * 2)
            {
                EndMove();

                return;
            }
        }

    }

    private void StartAttack()
    {
        // UpdateAnimator reads MeleeAttacking and ifRun, which switches the animation from running
        // to attacking.
        State.MeleeAttacking = true;
        State.AIStatus = "laser";
        State.ifRun = false;
        ((QueenMelee)_EnemyMelee).Melee();

        // Resetting the timer here restarts the count for the laser phase, which Update checks
        // against FireTime * 2.
        FireTimer = 0;
        nowSpeed = 0;
    }

    //Команда шашки "Начать ход"
    public override void StartMove()
    {
        if (isDead)
        {
            shahmatRules.EndMove();
            return;
        }

        agent.avoidancePriority = 30;
        FireTimer = 0;
        State.AIStatus = "attack";
        State.ifRun = true;
        // Clears the attack flag so the animator shows running during the dash.
        State.MeleeAttacking = false;
        nowSpeed = Parameters.Speed / 10;

        // Normalizing a random point of the square with x and z in [-1, 1] gives a flat direction
        // that falls near the diagonals more often than a uniform angle would; if both values are
        // 0, normalized yields a zero vector and the queen stays put this turn.
        _direction = new Vector3(Random.Range(-1f, 1f), 0, Random.Range(-1f, 1f)).normalized;
    }

    private void EndMove()
    {
        agent.avoidancePriority = 10;
        State.MeleeAttacking = false;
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
        // Copies the AIState flags into animator bools each frame, so the animation follows
        // whatever Update and StartAttack set.
        m_Animator.SetBool("MeleeAttacking", State.MeleeAttacking);
        m_Animator.SetBool("isDead", State.isDead);
        m_Animator.SetBool("isAfterAttack", State.isAfterAttack);
        m_Animator.SetBool("Running", State.ifRun);
        m_Animator.SetBool("isSpawned", State.IsSpawned);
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
