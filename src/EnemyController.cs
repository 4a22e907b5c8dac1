/*
 * Runs the per-frame state machine of a melee enemy on a NavMeshAgent, keyed by the string
 * State.AIStatus. OnTerritory and ToTerritory idle at basePos or walk back to it, GoToAttack
 * chases, Attack hands the swing to _EnemyMelee, and BackFromPlayer and OutOfPlayer retreat or
 * circle. Update picks the status and destination, regenerates Stamina and runs the
 * IsWaitingToStart pauses. LateUpdate applies and decays ImpulseForce and pushes State flags to
 * the animator. The melee component calls back through AfterAttack and checkIfHasStamina, so every
 * swing ends in BackFromPlayer with a short pause, and SwitchStatus is the one place that sets
 * statuses together with their side effects.
 */
using UnityEngine;
using UnityEngine.AI;

public class EnemyController : EnemyControllerBase
{
    /// <summary>
    /// Written from State.AIStatus on each Update and never read, so editing it has no effect on
    /// behaviour.
    /// </summary>
    public string NowState;

    [Space(10)]
    public float Stamina;

    /// <summary>
    /// Player position minus own position on x and z, refreshed each Update. Their signs give the
    /// player's side and their absolute values drive the attack-range checks.
    /// </summary>
    [Space(10)]
    public float _distanceX;
    public float _distanceZ;
    public float _distanceEnemy;

    /// <summary>
    /// Seconds spent in the current IsWaitingToStart pause, zeroed when a pause ends.
    /// </summary>
    protected float WaitingToStartTimer = 0;
    /// <summary>
    /// Seconds spent in BackFromPlayer since SwitchStatus last entered it, compared with
    /// GoAroundTimer to decide when to charge or head straight out.
    /// </summary>
    protected float BackFromPlayerTimer = 0;
    /// <summary>
    /// Optional prefab, spawned on death with a 5% chance.
    /// </summary>
    public GameObject HeadAfterDeath;

    /// <summary>
    /// Speed is copied to the agent only after SetLittleRandomize, so the randomized value is the
    /// one used. IsSpawned stays false until EnemyMelee's spawned sets it, and Update makes no
    /// decisions until then.
    /// </summary>
    public override void Awake()
    {
        base.Awake();
        agent = GetComponent<NavMeshAgent>();

        State.Initialize();

        State.AIStatus = "BackFromPlayer";

        SetLittleRandomize();

        agent.speed = Parameters.Speed;

        State.IsSpawned = false;
    }

    /// <summary>
    /// Scales tuning values per instance. For example, a MaxStamina of 100 becomes an integer from
    /// 80 to 120. Stamina starts as an integer from 20 to 99, because integer Random.Range excludes
    /// its maximum, so some enemies start above the 50 they need to act.
    /// </summary>
    protected virtual void SetLittleRandomize()
    {
        Parameters.Speed = Parameters.Speed * Random.Range(1f, 1.15f);

        Parameters.StaminaRegenSpeed = Parameters.StaminaRegenSpeed * Random.Range(0.7f, 1.2f);
        Parameters.PrepareTo_Go_AttackTimer = Parameters.PrepareTo_Go_AttackTimer * Random.Range(0.8f, 1.2f);
        Parameters.GoAroundTimer = Parameters.GoAroundTimer * Random.Range(0.8f, 1.2f);
        Parameters.MaxStamina = Mathf.CeilToInt(Parameters.MaxStamina * Random.Range(0.8f, 1.2f));

        Stamina = Random.Range(20, 100);
    }

    public override void Start()
    {
        base.Start();

        // The sign of the authored x scale sets the first facing: a localScale.x of -1 gives
        // _direction (1, 0). The scale is then reset to one and flip applies that facing.
        _direction = new Vector2(-transform.localScale.x, 0);
        transform.localScale = Vector3.one;
        flip();

        // The enemy's capsule and the player's capsule never collide with each other.
        Physics.IgnoreCollision(GameManager.Instance.Player.m_Capsule, GetComponent<CapsuleCollider>());
    }

    #region CoreMethods
    public override void LateUpdate()
    {
        if (isPaused || agent.enabled == false) return;

        // Koef is 1 when a frame lasts exactly the constant and 2 when it lasts twice as long, so
        // per-frame movement and decay scale with frame time.
        float Koef = Time.deltaTime / 0.01656635f;
        // Knockback is added on top of path following through agent.Move, so it stays on the
        // NavMesh.
        agent.Move(ImpulseForce * Koef);

        // While stunned, the impulse loses 10% per unit of Koef and the body turns with the push:
        // an x of 2 becomes 1.8 after one frame at Koef 1. Otherwise ImpulseForceKoef is the share
        // kept per unit of Koef.
        if (State.IsStanned == true)
        {
            ImpulseForce.x *= (1 - .1f * Koef);
            ImpulseForce.z *= (1 - .1f * Koef);
            flipIf(ImpulseForce.x < 0);
        }
        else
        {
            ImpulseForce.x *= (1 - (1 - ImpulseForceKoef) * Koef);
            ImpulseForce.z *= (1 - (1 - ImpulseForceKoef) * Koef);
        }

        // The enemy stops counting as kicked once the impulse falls under 0.1.
        if (Mathf.Abs(ImpulseForce.magnitude) < .1f) ifKicked = false;

        UpdateAnimator();
    }

    public override void DoDeath()
    {
        // This guard makes the drops, sound and removal run only once per death.
        if (isDead) return;

        if (Parameters.PartAfterDeath != null)
        {
            var part = Instantiate(Parameters.PartAfterDeath, transform.position, transform.rotation);
            part.transform.parent = transform.parent;
            // The dropped part is pushed along the direction from the player to the enemy.
            part.GetComponent<MoveGarpunBase>().addForce((transform.position - GameManager.Instance.Player.transform.position).normalized);
        }
        // The attack state and the path are cleared while the agent is still enabled.
        _EnemyMelee.resetAttackState();
        agent.ResetPath();

        RemoveBufs();
        this.agent.enabled = false;
        isDead = true;
        State.isDead = true;
        GameManager.Instance.roomManager.RemoveEnemy(this);
        GetComponent<CapsuleCollider>().enabled = false;

        SoundManager.Instance.PlaySoundByName("snd_BigHeadDeath", transform.position);

        base.DoDeath();

        _EnemyMelee.EnableLayerSort(false);

        if (HeadAfterDeath != null)
        {
            // 5% chance on each death.
            if (Random.value < .05f)
            {
                var part = Instantiate(HeadAfterDeath, transform.position, transform.rotation);
                part.transform.parent = transform.parent;
            }
        }
    }

    public override void GetDemage()
    {
        // A hit interrupts a pending Attack and drops back to GoToAttack with a preparation pause,
        // so the enemy has to approach again. Other statuses are kept.
        if (State.AIStatus == "Attack")
        {
            State.AIStatus = "GoToAttack";
            State.IsWaitingToStart = true;
        }

        m_Animator.SetTrigger("IsGettingDemage");
        SoundManager.Instance.PlaySoundByName("snd_BigHeadGetHit", transform.position);
    }

    public override void Update()
    {
        if (isPaused) return;

        // While dead, Update only keeps clearing the attack state and pushes death flags to the
        // animator each frame.
        if (isDead)
        {
            _EnemyMelee.resetAttackState();
            State.ToDeathStates();
            UpdateAnimator();
            return;
        }

        base.Update();

        if (isDead) return;

        // This block is just because of if the state have seted from UI or from inspector
        NowState = State.AIStatus;
        _distanceX = (GameManager.Instance.Player.transform.position - transform.position).x;
        _distanceZ = (GameManager.Instance.Player.transform.position - transform.position).z;

        // A stunned, shocked, hit or not yet spawned enemy stands still and makes no decisions,
        // but the distances above are still updated.
        if (State.IsStanned || State.IsShocked || State.IsGettingDemage || !State.IsSpawned)
        {
            agent.ResetPath();
            return;
        }
        // ---

        float Koef = Time.deltaTime / 0.01656635f;

        // Support enemies roll in [0, 1.5), so rand < .3 has a 20% chance instead of 30% and they
        // choose GoToAttack less often than BackFromPlayer.
        float rand = 0;
        if (Parameters.ifSupportEnemy) rand = Random.value * 1.5f;
        else rand = Random.value;

        // To attack, just locate to attack
        if (State.MeleeAttacking)
        {
            // While a swing runs, movement stops and Update ends here until EnemyMelee ends the
            // cut and AfterAttack changes the status.
            State.ifRun = false;
            agent.ResetPath();
            return;
        }

        // Cleared every frame and set again only while idling on territory, so the animator flag
        // drops as soon as the enemy leaves.
        State.onTerritory = false;
        if (State.AIStatus == "OnTerritory")
        {
            float dis = (GameManager.Instance.Player.transform.position - transform.position).magnitude;

            // The player coming within distanceTar wakes the enemy with the same 30/70 split
            // between attacking and backing off.
            if (dis < distanceTar)
            {
                if (rand < .3f) SwitchStatus("GoToAttack");
                else SwitchStatus("BackFromPlayer");
            }
            else State.onTerritory = true;
            return;
        }

        if (State.AIStatus == "ToTerritory")
        {
            float dis = (GameManager.Instance.Player.transform.position - transform.position).magnitude;

            if (dis < distanceTar)
            {
                if (rand < .3f) SwitchStatus("GoToAttack");
                else SwitchStatus("BackFromPlayer");
            }
            else
            {
                agent.SetDestination(basePos);
                State.ifRun = true;

                if ((basePos - transform.position).magnitude < 0.5f)
                {
                    SwitchStatus("OnTerritory");
                    agent.ResetPath();
                }
                else
                {
                    _direction = agent.velocity;
                    flip();
                }
            }
            return;
        }

        // Territory enemies head home once followTimer runs out while the player is farther than
        // distanceBase from them. The timer counts down only in those frames, is not reset when
        // the player comes closer, and restarts at 4 seconds when it fires.
        if (ifTerritoryEnemy == true)
        {
            float distance = (GameManager.Instance.Player.transform.position - transform.position).magnitude;

            if (distance > distanceBase)
            {
                if (followTimer < 0)
                {
                    followTimer = 4;
                    SwitchStatus("ToTerritory");
                    return;
                }
                else
                {
                    followTimer -= Time.deltaTime;
                }
            }
        }

        // To ChangeStatus
        if (State.Dashing == false && State.MeleeAttacking == false)
        {
            // Stamina fills only outside dashing and attacking and is clamped to 0..MaxStamina.
            // For example, a StaminaRegenSpeed of 0.5 adds 0.5 per frame at Koef 1.
            Stamina += Parameters.StaminaRegenSpeed * Koef;
            Stamina = Mathf.Clamp(Stamina, 0, Parameters.MaxStamina);

            // Among the statuses handled here, only OutOfPlayer reaches this check, because the
            // territory statuses returned earlier. It re-enters the cycle once Stamina passes 50,
            // starting with a pause.
            if (State.AIStatus != "Attack" && State.AIStatus != "GoToAttack" && State.AIStatus != "BackFromPlayer"
                  && Stamina > 50f)
            {
                State.IsWaitingToStart = true;

                if (rand < .3f) SwitchStatus("GoToAttack");
                else SwitchStatus("BackFromPlayer");
            }
        }
        // ---

        // If need to wait
        if (State.IsWaitingToStart)
        {
            WaitingToStartTimer += Time.deltaTime;

            // A GoToAttack pause does not return, so the chase below keeps running during it. The
            // threshold is re-rolled every frame, so the pause ends somewhere near 0.8 to 1.2
            // times PrepareTo_Go_AttackTimer.
            if (State.AIStatus == "GoToAttack")
            {
                if (WaitingToStartTimer > Parameters.PrepareTo_Go_AttackTimer * Random.Range(0.8f, 1.2f))
                {
                    State.IsWaitingToStart = false;
                    WaitingToStartTimer = 0f;

                    if (Stamina > 50 && !State.IsWaitingToStart) SwitchStatus("GoToAttack");
                    State.isAfterAttack = false;
                }
            }
            else if (State.AIStatus == "Attack")
            {
                // An Attack pause returns every frame, including the frame it ends, so the enemy
                // holds still for PrepareToAttackTimer and starts the swing on a later frame.
                if (WaitingToStartTimer > Parameters.PrepareToAttackTimer)
                {
                    State.IsWaitingToStart = false;
                    WaitingToStartTimer = 0f;
                }
                return;
            }
            else if (State.AIStatus == "OutOfPlayer" || State.AIStatus == "BackFromPlayer")
            {
                // isAfterAttack is held for 0.4 seconds. SwitchStatus then re-enters
                // BackFromPlayer, which picks a side, resets BackFromPlayerTimer and sets a
                // destination.
                State.isAfterAttack = true;
                if (WaitingToStartTimer > 0.4f)
                {
                    State.isAfterAttack = false;
                    State.IsWaitingToStart = false;
                    WaitingToStartTimer = 0f;
                    SwitchStatus("BackFromPlayer");
                }
                return;
            }

        }
        // ---

        State.IsStanned = false;
        State.ifRun = false;

        if (State.AIStatus == "OutOfPlayer")
        {
            float reach = agent.remainingDistance;

            // A new escape point is chosen only once the agent has a complete path and is within
            // 0.1 of its end. An Infinity remainingDistance is excluded.
            if (reach != Mathf.Infinity && agent.pathStatus == NavMeshPathStatus.PathComplete && reach < (0.1f))
                DestOutOfPlayer();
            State.ifRun = true;
            _direction = agent.velocity;
            flip();
        }
        else if (State.AIStatus == "GoToAttack")
        {
            // The target is 0.3 units beside the player on the enemy's side along x. With the
            // player to the right (_distanceX > 0), it aims at player.x - 0.3.
            Vector3 Offset = new Vector3(0.3f, 0, 0);
            if (_distanceX > 0) Offset = new Vector3(-0.3f, 0, 0);

            agent.SetDestination(GameManager.Instance.Player.transform.position + Offset);
            State.ifRun = true;

            // The attack range is a box stretched along x: with a DistanceToAttack of 1, the
            // player must be within 1 on x and within 0.5 on z.
            if (Mathf.Abs(_distanceX) < Parameters.DistanceToAttack && Mathf.Abs(_distanceZ) < Parameters.DistanceToAttack * .5f)
            {
                SwitchStatus("Attack");
                State.IsWaitingToStart = true;
                WaitingToStartTimer = 0f;
                agent.ResetPath();
            }
            else
            {
                _direction = agent.velocity;
                flip();
            }

            return;
        }
        else if (State.AIStatus == "Attack")
        {
            // MeleeAttacking is set before Melee, so the early return above holds the enemy still
            // on the following frames.
            State.MeleeAttacking = true;
            _EnemyMelee.Melee();
            return;
        }
        else if (State.AIStatus == "BackFromPlayer")
        {
            if (Stamina > 50)
            {
                // With stamina above 50, a non-support enemy that has circled for more than half
                // of GoAroundTimer has a 10% chance per frame to charge.
                if (Random.value < 0.1f & BackFromPlayerTimer > Parameters.GoAroundTimer * .5f & !Parameters.ifSupportEnemy)
                {
                    SwitchStatus("GoToAttack");
                    return;
                }

                if (Mathf.Abs(_distanceX) < Parameters.DistanceToAttack & Mathf.Abs(_distanceZ) < Parameters.DistanceToAttack * .5f)
                {
                    // Starting an attack from BackFromPlayer also scales StaminaRegenSpeed by 0.7
                    // to 1.2, and these factors multiply over successive attacks.
                    Parameters.StaminaRegenSpeed = Parameters.StaminaRegenSpeed * Random.Range(0.7f, 1.2f);
                    SwitchStatus("Attack");
                    State.IsWaitingToStart = true;
                    agent.ResetPath();
                    return;
                }
            }

            State.ifRun = true;

            float reach = agent.remainingDistance;

            // DestBackFromPlayer is called every frame. agetDestTimer, decremented after the call,
            // limits how often it picks a new orbit point.
            DestBackFromPlayer();

            agetDestTimer -= Time.deltaTime;

            BackFromPlayerTimer += Time.deltaTime;

            // With canMoveBack, facing follows the player's side rather than the movement, so the
            // enemy can walk backwards. Otherwise it faces along its velocity.
            if (Parameters.canMoveBack == true) flipIf(_distanceX > 0);
            else
            {
                _direction = agent.velocity;
                flip();
            }
        }
        // ---
    }

    public override void AfterAttack()
    {
        // EnemyMelee calls this when a cut ends. Update then runs the 0.4 second isAfterAttack
        // pause.
        SwitchStatus("BackFromPlayer");
        State.isAfterAttack = false;
        State.IsWaitingToStart = true;
    }

    public override void SwitchStatus(string someStat)
    {
        // Status names not listed here are ignored and leave AIStatus unchanged.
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
            case "BackFromPlayer":
                State.AIStatus = "BackFromPlayer";
                State.RandomSide();
                BackFromPlayerTimer = 0;
                // Each entry into BackFromPlayer picks a fresh circling side, restarts
                // BackFromPlayerTimer and sets a destination at once.
                DestBackFromPlayer();
                break;
            case "ToTerritory":
                State.AIStatus = "ToTerritory";
                break;
            case "OnTerritory":
                State.ToDefaultStates();
                State.onTerritory = true;
                State.ifRun = false;
                State.AIStatus = "OnTerritory";
                // Advancing the animator by up to one second puts idling enemies out of phase with
                // each other.
                m_Animator.Update(Random.value);
                break;
        }
    }

    // Destination Methods
    public override void DestOutOfPlayer()
    {
        // At least one escape point is required. The first point 3 to 6 units from the player is
        // chosen, and if none qualifies the loop leaves the last one. If NavMesh sampling near it
        // fails, the current path is kept.
        Vector3 point = GameManager.Instance.roomManager.AI_escapePoints[0].position;
        float distance = 0;

        for (int i = 0; i < GameManager.Instance.roomManager.AI_escapePoints.Length; i++)
        {
            point = GameManager.Instance.roomManager.AI_escapePoints[i].position;
            distance = Vector3.Distance(GameManager.Instance.Player.transform.position, point);
            if (distance > 3 && distance < 6) break;
        }

        Vector3 navPoint;
        if (RandomPoint(point, 3, out navPoint))
        {
            agent.SetDestination(navPoint);
        }
    }

    public override void DestBackFromPlayer()
    {
        // pos points from the player toward the enemy with length DistanceForFollow times 0.8 to
        // 1.2, which is 2.4 to 3.6 for a DistanceForFollow of 3. pos2 is a second roll of the same
        // vector and is used unrotated once the circling time is up.
        Vector3 pos = (-GameManager.Instance.Player.transform.position + transform.position).normalized * (Parameters.DistanceForFollow * Random.Range(0.8f, 1.2f));
        Vector3 pos2 = (-GameManager.Instance.Player.transform.position + transform.position).normalized * (Parameters.DistanceForFollow * Random.Range(0.8f, 1.2f));

        pos.y = 0f;

        if (BackFromPlayerTimer < Parameters.GoAroundTimer)
        {
            // This roll happens on every call while circling, so over many frames an attack
            // becomes likely even for a small supportAttackChance.
            if (Parameters.supportAttackChance > 0 && Random.value < Parameters.supportAttackChance)
            {
                SwitchStatus("Attack");
                State.IsWaitingToStart = true;
                agent.ResetPath();
                return;
            }

            // The target changes at most every 0.5 seconds, and in between the current path is
            // kept.
            if (agetDestTimer > 0f) return;

            agetDestTimer = .5f;
            // The offset is rotated 20 to 45 degrees around y, in the direction set by
            // GoAroundSide, so the target slides around the player. When CheckWall reports a hit,
            // the rotation is re-rolled once.
            pos2 = Quaternion.Euler(0, (Random.value * 25 + 20) * State.GoAroundSide, 0) * pos;
            if (CheckWall(pos2)) pos2 = Quaternion.Euler(0, (Random.value * 25 + 20) * State.GoAroundSide, 0) * pos;

            // If the step toward the new point meets a wall, the agent aims one unit back from the
            // returned wall vector along the offset instead.
            var wallVec = CheckWallInStep(pos2);
            if (wallVec != Vector3.zero)
            {
                if (agent.enabled) agent.SetDestination(wallVec - pos2.normalized);
                return;
            }
        }
        else if (BackFromPlayerTimer > Parameters.GoAroundTimer)
        {
            // Once the circling time is exceeded, the timer restarts and the unrotated pos2 sends
            // the enemy straight out along the player-enemy line.
            BackFromPlayerTimer = 0;
        }

        if (agent.enabled) agent.SetDestination(GameManager.Instance.Player.transform.position + pos2);
    }

    public override bool RandomPoint(Vector3 center, float range, out Vector3 result)
    {
        // Up to 30 random points inside a sphere of the given radius are snapped to the NavMesh
        // within 1 unit. The first success wins; otherwise result is zero and the method returns
        // false.
        for (int i = 0; i < 30; i++)
        {
            Vector3 randomPoint = center + Random.insideUnitSphere * range;
            NavMeshHit hit;
            if (NavMesh.SamplePosition(randomPoint, out hit, 1.0f, NavMesh.AllAreas))
            {
                result = hit.position;
                return true;
            }
        }
        result = Vector3.zero;
        return false;
    }

    public override bool checkIfHasStamina(int some)
    {
        // This always spends the cost and returns true. Stamina is clamped at 0, so attacks are
        // never refused here.
        Stamina -= some;
        Stamina = Mathf.Clamp(Stamina, 0, Parameters.MaxStamina);
        return true;
    }
    #endregion

    #region AnimeMethods
    public override void OnTriggerStay(Collider collider)
    {
    }

    private void UpdateAnimator()
    {
        m_Animator.SetBool("IsShocked", State.IsShocked);
        m_Animator.SetBool("IfFrost", State.IfFrost);
        m_Animator.SetBool("MeleeAttacking", State.MeleeAttacking);
        m_Animator.SetBool("isDead", State.isDead);
        m_Animator.SetBool("onTerritory", State.onTerritory);
        m_Animator.SetBool("isAfterAttack", State.isAfterAttack);

        m_Animator.SetInteger("ComboNum", State.ComboNum);

        m_Animator.SetBool("IsStanned", State.IsStanned);
        m_Animator.SetBool("Running", State.ifRun);
    }
    #endregion

    protected virtual void OnEnable()
    {
        if (State.isDead)
        {
            m_Animator.Update(1f);
            return;
        }
    }

    public override void Reboot()
    {
        // Only a spawned enemy is restored. This undoes DoDeath by re-enabling the agent, collider
        // and layer sorting and clearing both isDead flags.
        if (State == null) return;
        if (State.IsSpawned == false) return;

        base.Reboot();

        _EnemyMelee.EnableLayerSort(true);

        agent.enabled = true;
        isDead = false;
        State.isDead = false;
        GetComponent<CapsuleCollider>().enabled = true;

        RemoveBufs();
    }

    public override bool CheckReactionOnHit()
    {
        return true;
    }
}
