/*
 * Drives a bomb enemy that chases the player across the nav mesh and blows itself up once its
 * status becomes "Attack". Awake sets the status to "GoToAttack" with IsSpawned false, and until
 * something else marks it spawned, Update only clears the agent path. After DoAfterJumpTimer the
 * enemy rests in place for about 0.85 s, then turns immortal and leaps toward the player.
 * LateUpdate applies and damps hit pushes and mirrors the AI flags into the animator. Territory
 * enemies walk home when the player gets too far and attack again when the player comes close;
 * Reboot undoes death for reuse.
 */
using UnityEngine;
using UnityEngine.AI;

public class FollovingBombJump : EnemyControllerBase
{
    /// <summary>
    /// Signed offsets from the enemy to the target on x and z, refreshed in Update before the jump
    /// timer; CheckDistanceToBoom compares their absolute values.
    /// </summary>
    [Space(10f)]
    public float _distanceX;
    public float _distanceZ;

    /// <summary>
    /// base.Awake must run first because it finds State, which is initialised right after.
    /// </summary>
    public override void Awake()
    {
        base.Awake();
        agent = GetComponent<NavMeshAgent>();
        State.Initialize();
        State.AIStatus = "GoToAttack";
        State.IsSpawned = false;
        agent.speed = Parameters.Speed;
    }

    /// <summary>
    /// Starts facing left (negative x gives a positive melee scale), stops collisions with the
    /// player's capsule, targets the player and starts the rest timer, so the first leap comes
    /// about 0.9 s in.
    /// </summary>
    public override void Start()
    {
        base.Start();
         _direction  = Vector2.left;
        flip();
        Physics.IgnoreCollision(GameManager.Instance.Player.GetComponent<CapsuleCollider>(), GetComponent<CapsuleCollider>());
        target = GameManager.Instance.Player.transform;
        DoAfterJumpTimer();
    }

    public override void LateUpdate()
    {
        if (isPaused)
            return;

        // The animator is refreshed even when the agent is disabled, so the death flags still
        // reach it.
        UpdateAnimator();

        if (!agent.enabled)
            return;
        // Scales per-frame factors to a reference frame of 0.01656635 s; a deltaTime of 0.0331
        // gives koef about 2, so the push moves twice as far and is damped twice as much.
        float koef = Time.deltaTime / 0.01656635f;

        agent.Move(ImpulseForce * koef);
        // A stunned enemy loses 10% of its push per reference frame only while the push is above
        // 0.03, faces along the push and skips the normal damping and radius change.
        if (State.IsStanned)
        {
            if (ImpulseForce.magnitude > 0.03f)
            {
                ImpulseForce.x *= 1f - 0.1f * koef;
                ImpulseForce.z *= 1f - 0.1f * koef;
            }
            flipIf(ImpulseForce.x < 0);
            return;
        }

        // With ImpulseForceKoef 0.75 and koef 1, x and z shrink by a quarter each frame, so a push
        // of 1 falls below 0.05 after 11 frames.
        ImpulseForce.x *= 1f - (1f - ImpulseForceKoef) * koef;
        ImpulseForce.z *= 1f - (1f - ImpulseForceKoef) * koef;

        // A dead enemy keeps sliding, but its radius and ifKicked are no longer changed.
        if (State.isDead)
            return ;


        // While pushed harder than 0.05, the agent radius is nearly zero; below that, the kick
        // flag clears and the radius returns to 0.4.
        if (Mathf.Abs(ImpulseForce.magnitude) < 0.05f)
        {
            ifKicked = false;
            agent.radius = 0.4f;
        }
        else
            agent.radius = 0.001f;
    }

    /// <summary>
    /// The isDead guard makes this run once until Reboot. base.DoDeath is not called, so there is
    /// no grey fade, shadow hiding or spawner report; instead the agent stops, both death flags are
    /// set, the melee object fires, and the enemy leaves the room and loses its capsule collision.
    /// </summary>
    public override void DoDeath()
    {
        if (isDead)
            return;

        RemoveBufs();
        _EnemyMelee.resetAttackState();
        agent.ResetPath();
        agent.enabled = false;
        isDead = true;
        State.isDead = true;
        _EnemyMelee.Melee();
        GameManager.Instance.roomManager.RemoveEnemy(this);
        GetComponent<CapsuleCollider >().enabled = false;
        RemoveColor();
    }

    /// <summary>
    /// Plays the hit sound and animation only; no health is changed here.
    /// </summary>
    public override void GetDemage()
    {
        SoundManager.Instance.PlaySoundByName("snd_BomHited", transform.position);
        m_Animator.SetTrigger("IsGettingDemage");
    }

    public void DoAfterJumpTimer()
    {
        AfterJumpTimer = AfterJumpTime;
    }

    public override void Update()
    {
        if (isPaused)
            return;

        // ifRun is cleared every frame and set again only by the movement branches, so the Running
        // animation stays on only while the enemy is moving.
        State.ifRun = false;
        if (isDead)
        {
            _EnemyMelee.resetAttackState();
            return;
        }

        // Runs the frost and poison timers; isDead is read again afterwards because poison can
        // deal damage there.
        base.Update();

        if (isDead)
            return;

        // A kicked, stunned, shocked, hurt or not yet spawned enemy drops its path and is moved
        // only by its push.
        if (ifKicked)
        {
            agent.ResetPath();
            return;
        }
        if (State.IsStanned || State.IsShocked || State.IsGettingDemage || !State.IsSpawned)
        {
            agent.ResetPath();
            return;
        }

        _distanceX = (target.position - transform.position).x;
        _distanceZ = (target.position - transform.position).z;

        // Rest phase: from 0.9 the enemy holds still and mortal for about 0.85 s, with the
        // animator refreshed only in the last 0.45 s.
        if(AfterJumpTimer > 0.05f)
        {
            AfterJumpTimer -= Time.deltaTime;
            agent.ResetPath();
            agent.velocity = Vector3.zero;
            State.ifImmortal = false;
            if (AfterJumpTimer <= 0.5f)
                UpdateAnimator();
            return;
        }
        else if(AfterJumpTimer > 0)
        {
            AfterJumpTimer -= Time.deltaTime;
            if (AfterJumpTimer < 0)
            {
                State.ifImmortal = true;
                if (State.AIStatus == "GoToAttack")
                    agent.SetDestination(target.transform.position);

                SoundManager.Instance.PlaySoundByName("snd_BombJump", transform.position);
            }
        }


        // Idle at home: the enemy does not move and is hit normally, and it starts chasing once
        // the player is within distanceTar.
        if (State.AIStatus == "OnTerritory")
        {
            State.ifImmortal = false;
            float distanceToPlayer = (GameManager.Instance.Player.transform.position - transform.position).magnitude;

            if (distanceToPlayer < distanceTar)

                SwitchStatus("GoToAttack");

            return;
        }

        // Walks back to basePos, facing its velocity, unless the player comes within distanceTar;
        // within 0.5 of home it becomes "OnTerritory" and waits.
        if (State.AIStatus == "ToTerritory")
        {

            float distanceToPlayer = (GameManager.Instance.Player.transform.position - transform.position).magnitude;

            if (distanceToPlayer < distanceTar)
            {
                SwitchStatus("GoToAttack");
                return;
            }

            agent.SetDestination(basePos);
            State.ifRun = true;
            if ((basePos - transform.position).magnitude < 0.5f)
            {
                State.AIStatus = "OnTerritory";
                State.IsWaitingToStart = true;

                agent.ResetPath();

            }
            else
            {
                _direction = agent.velocity;
                flip();
            }
            return;

        }
        else if (ifTerritoryEnemy)
        {
            float distanceToPlayer = (GameManager.Instance.Player.transform.position - transform.position).magnitude;
            if (distanceToPlayer > distanceBase)
            {
                SwitchStatus("ToTerritory");
                 return;
            }
        }

        if (State.AIStatus == "GoToAttack" )
        {
             Vector3 step = new Vector3(0.3f, 0, 0);
            if (_distanceX > 0)
            {
                step = new Vector3(-0.3f, 0, 0);
            }
           

            State.ifRun = true;
            // Re-aims at the player's current position every frame and faces along the agent
            // velocity.
            agent.SetDestination(target.transform.position);
            _direction = agent.velocity;
            flip();
           
        }
        else if (State.AIStatus == "ToTerritory")
        {
            Vector3 step = new Vector3(0.3f, 0, 0);
            if (_distanceX > 0)
            {
                step = new Vector3(-0.3f, 0, 0);
            }
           
            State.ifRun = true;
            agent.SetDestination(basePos);
             _direction = agent.velocity;
            flip();
           
        }
        else if (State.AIStatus == "Attack" )
        {
            // MeleeAttacking is set before DoDeath, so a later frame cannot start the explosion
            // twice.
            if (State.IsGettingDemage || State.MeleeAttacking || State.IsShocked)
                return;
            State.MeleeAttacking = true;
            DoDeath();
        }

        else if (State.AIStatus == "StayTime")
        {

        }
    }

    /// <summary>
    /// "OutOfPlayer" and "GoToAttack" only set the status; "Attack" first points _direction at the
    /// player; the territory statuses also send the agent to basePos, and "OnTerritory" advances
    /// the animator by a random 0 to 1 s. Unknown strings are ignored.
    /// </summary>
    public override void SwitchStatus(string someStat)
    {
        switch (someStat)
        {
            case "OutOfPlayer":
                State.AIStatus = "OutOfPlayer";
                break;
            case "GoToAttack":
           
                State.AIStatus = "GoToAttack";

                break;
            case "Attack":
                GetDirection();
                State.AIStatus = "Attack";
                break;
            case "ToTerritory":
                State.AIStatus = "ToTerritory";
                agent.SetDestination(basePos);
                break;
            case "OnTerritory":
                State.AIStatus = "OnTerritory";
                agent.SetDestination(basePos);
                m_Animator.Update(Random.value);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Box check, not a radius: with DistanceToAttack 2 the player must be within 2 on x and within
    /// 1 on z. On success it sets "Attack", marks the enemy as waiting and clears the path.
    /// </summary>
    private bool CheckDistanceToBoom()
    {
        if (Mathf.Abs(_distanceX) < Parameters.DistanceToAttack 
            && Mathf.Abs(_distanceZ) < Parameters.DistanceToAttack * 0.5f )
        {
            State.AIStatus = "Attack";
            State.IsWaitingToStart = true;
            agent.ResetPath();
            return true;
        }
        return false;
    }

    //get random navmesh point near center
    public override bool RandomPoint(Vector3 center, float range, out Vector3 result)
    {

        // Up to 30 random points in a sphere of radius range are tried, each snapped to the nav
        // mesh within 1 unit; the first that snaps is returned, and if none do, the result is zero
        // and false.
        for (int i = 0; i < 30; i++)
        {
            Vector3 randomPoint = center + Random.insideUnitSphere * range; //random point in a sphere 
            NavMeshHit hit = new NavMeshHit();

            if (NavMesh.SamplePosition(randomPoint, out hit, 1.0f, NavMesh.AllAreas))
            {
                result = hit.position;
                return true;
            }
        }
        result = Vector3.zero;
        return false;
    }

    /// <summary>
    /// Immortal enemies ignore hits. A normal enemy is pushed at one fifth strength. A shocked or
    /// dead one takes the full push, and if it is also stunned and kicked, the push is redirected
    /// at kick power toward the first room enemy within 20 degrees of the hit direction; this needs
    /// the room manager to be a DreamRoomManager, or the cast throws.
    /// </summary>
    public override void addImpulseFromEnemy(Vector3 someVec, float attackNum, float someKickPower = 0)
    {
        if (State.ifImmortal)
            return;

        if (!State.IsShocked && !State.isDead)
        {
            base.addImpulseFromEnemy(someVec / 5, attackNum, someKickPower);
            return;
        }

        if (someKickPower != 0 && State.IsStanned)
        {
            EnemyControllerBase[] myEnemyes = ((DreamRoomManager)GameManager.Instance.roomManager).enemyes;
            Vector3 hitDirection = someVec.normalized;

            for (int i = 0; i < myEnemyes.Length; i++)
            {
                Vector3 toEnemy = myEnemyes[i].transform.position - transform.position;
                toEnemy = toEnemy.normalized;
                float angle = Vector3.Angle(toEnemy, hitDirection);
                if (Mathf.Abs(angle) < 20f)
                {
                    someVec = toEnemy * someKickPower;
                    break;
                }
            }
        }

        base.addImpulseFromEnemy(someVec, attackNum, someKickPower);
    }

    /// <summary>
    /// Copies the AI flags into animator parameters of the same names, plus the controller's own
    /// ifKicked.
    /// </summary>
    private void UpdateAnimator()
    {
        m_Animator.SetBool("IsShocked", State.IsShocked);
        m_Animator.SetBool("MeleeAttacking", State.MeleeAttacking);
        m_Animator.SetBool("isDead", State.isDead);
        m_Animator.SetBool("IfFrost", State.IfFrost);
        m_Animator.SetBool("isAfterAttack", State.isAfterAttack);
        m_Animator.SetInteger("ComboNum", State.ComboNum);
        m_Animator.SetBool("IsStanned", State.IsStanned);
        m_Animator.SetBool("Running", State.ifRun);
        m_Animator.SetBool("isSpawned", State.IsSpawned);

        m_Animator.SetBool("ifKicked", ifKicked);
    }

    /// <summary>
    /// Only an enemy that has a state and has spawned is rebooted. After the base reset, death is
    /// undone, the melee object and push are reset, the rest timer restarts, the status set by
    /// Initialize is replaced with "GoToAttack", and buffs are cleared.
    /// </summary>
    public override void Reboot( )
    {
        if (State == null) return;
        if (!State.IsSpawned)
            return;
        base.Reboot();
        agent.enabled = true;
        isDead = false;
        State.isDead = false;
        GetComponent<CapsuleCollider>().enabled = true;

        ((FollovingBombMeleeJump )_EnemyMelee).Reboot();
        ImpulseForce = Vector3.zero;

        DoAfterJumpTimer();
        State.AIStatus = "GoToAttack";

        RemoveBufs();

        
    }
}
