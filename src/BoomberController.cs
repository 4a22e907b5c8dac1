/*
 * Drives an enemy on the NavMesh that keeps away from the player, builds stamina, walks up to
 * throw attacks, and jumps away when the player gets within 4 units. Update runs a string-keyed
 * state machine over State.AIStatus, and most status changes go through SwitchStatus, which also
 * does each state's entry work. The actual attacks belong to the _EnemyMelee child, which calls
 * back EndCombo and AfterAttack and drains stamina through checkIfHasStamina. LateUpdate
 * separately applies and decays knockback through agent.Move, then pushes the State flags to the
 * animator.
 */
using UnityEngine;
using UnityEngine.AI;

public class BoomberController : EnemyControllerBase
{
    /// <summary>
    /// Copy of State.AIStatus taken each Update so the current state shows in the inspector.
    /// </summary>
    public string NowState;
    [Space(10)]
    public float Stamina;
    [Space(10)]
    Vector3 distanceVec;
    /// <summary>
    /// Horizontal offsets from this enemy to the player, recomputed each Update; the sign of the X
    /// offset picks which side of the player to stand on.
    /// </summary>
    public float _distanceX;
    public float _distanceZ;
    public float _distanceEnemy;

    /// <summary>
    /// Accumulates only while State.IsWaitingToStart is set, and is zeroed when a wait ends or an
    /// Attack begins.
    /// </summary>
    float WaitingToStartTimer = 0f;

    /// <summary>
    /// Countdown for the teleport-in phase, during which Update runs no AI; each jump resets it to
    /// 0.3 seconds.
    /// </summary>
    private float TeleportTimer = 0.3f;
    /// <summary>
    /// Cooldown before another jump is allowed: 1 second at start, 2 seconds after each jump,
    /// counted down only while not yet negative.
    /// </summary>
    private float noTeleportTimer = 1.0f;
    /// <summary>
    /// Zeroed on entering BackFromPlayer and compared against Parameters.GoAroundTimer in
    /// DestBackFromPlayer.
    /// </summary>
    float BackFromPlayerTimer = 0f;

    public override void Awake()
    {
        base.Awake();
        agent = GetComponent<NavMeshAgent>();

        State.Initialize();
        State.AIStatus = "OutOfPlayer";
        agent.speed = Parameters.Speed;
        // IsSpawned becomes true only when the melee child's spawned handler runs; until then
        // Update clears the path every frame.
        State.IsSpawned = false;

        Stamina = 100f;
    }
    public override void Start()
    {
        base.Start();
        // Facing comes from the sign of the scene scale: an X scale of -1 gives a direction of +1.
        // The scale is then reset to one, and flip applies the facing to the melee child instead.
        _direction = new Vector2(-transform.localScale.x, 0);
        transform.localScale = Vector3.one;
        flip();

        // The two capsules never collide, so the enemy's body cannot shove or block the player.
        Physics.IgnoreCollision(GameManager.Instance.Player.GetComponent<CapsuleCollider>(), GetComponent<CapsuleCollider>());
    }
    public override void LateUpdate()
    {
        if (isPaused)
            return;

        // A dead enemy has its agent disabled, so knockback stops here and the death branch of
        // Update keeps the animator current.
        if (!agent.enabled)
            return;

        // передвижение по навмешу на импульс
        float timeKoef = Time.deltaTime / 0.01656635f;

        // timeKoef is deltaTime divided by a fixed constant, so it equals 1 for a frame of exactly
        // that length. Move shifts the agent directly along the impulse, independent of any path.
        agent.Move(ImpulseForce * timeKoef);

        if (State.IsStanned)
        {
            // While stunned, the impulse loses 10% per reference frame, e.g. 2.0 becomes 1.8 at
            // timeKoef 1, and the body faces the push.
            ImpulseForce.x = ImpulseForce.x * (1f - 0.1f * timeKoef);
            ImpulseForce.z = ImpulseForce.z * (1f - 0.1f * timeKoef);

            flipIf(ImpulseForce.x < 0f);
        }
        else
        {
            // Otherwise the share lost per reference frame is 1 minus ImpulseForceKoef, e.g. 0.9
            // at timeKoef 2 gives a factor of 0.8.
            ImpulseForce.x = ImpulseForce.x * (1f - (1f - ImpulseForceKoef) * timeKoef);
            ImpulseForce.z = ImpulseForce.z * (1f - (1f - ImpulseForceKoef) * timeKoef);
        }

        // Once the impulse is nearly spent, the kick counts as over.
        if (Mathf.Abs(ImpulseForce.magnitude) < 0.1f)
        {
            ifKicked = false;
        }

        UpdateAnimator();
    }
    public override void DoDeath()
    {
        // Repeated calls do nothing once the enemy is dead.
        if (isDead)
            return;

        if (Parameters.PartAfterDeath != null)
        {
            GameObject tomb = Instantiate(Parameters.PartAfterDeath, transform.position, transform.rotation);
            tomb.transform.parent = transform.parent;
            // The remains piece is placed under the same parent and pushed in the direction from
            // the player to the enemy.
            tomb.GetComponent<EnemyPart>().addForce((transform.position - GameManager.Instance.Player.transform.position).normalized);
        }

        RemoveBufs();

        _EnemyMelee.resetAttackState();
        // The path is cleared while the agent is still enabled; the enemy then leaves the room's
        // enemy list and stops colliding.
        agent.ResetPath();
        this.agent.enabled = false;
        isDead = true;
        State.isDead = true;
        GameManager.Instance.roomManager.RemoveEnemy(this);
        GetComponent<CapsuleCollider>().enabled = false;
        SoundManager.Instance.PlaySoundByName("snd_LaserHeadDeath", transform.position);

        // The local death flags are set before base.DoDeath runs; layer sorting is switched off
        // afterwards.
        base.DoDeath();
        _EnemyMelee.EnableLayerSort(false);
    }

    public override void GetDemage()
    {
        // A hit during Attack cancels it: OutOfPlayer plus waiting holds the enemy in the waiting
        // branch of Update until stamina passes 80.
        if (State.AIStatus == "Attack")
        {
            State.AIStatus = "OutOfPlayer";
            State.IsWaitingToStart = true;
        }
        m_Animator.SetTrigger("IsGettingDemage");

        SoundManager.Instance.PlaySoundByName("snd_LaserHeadGetHit", transform.position);
    }
    public override void Update()
    {
        if (isPaused)
            return;

        //обработка смерти
        if (isDead)
        {
            // While dead, the attack state and death flags are reasserted every frame so the
            // animator stays in death.
            _EnemyMelee.resetAttackState();
            State.ToDeathStates();
            UpdateAnimator();
            return;
        }
        base.Update();

        // isDead is checked again after base.Update, so nothing below runs for a dead enemy.
        if (isDead)
            return;


        NowState = State.AIStatus;
        _distanceX = (GameManager.Instance.Player.transform.position - transform.position).x;
        _distanceZ = (GameManager.Instance.Player.transform.position - transform.position).z;
        // Height is dropped, so every distance test below is on the ground plane.
        distanceVec = new Vector3(_distanceX, 0, _distanceZ);

        //обработка кручения на месте (не ломать следующий иф)
        if (State.IsStanned || State.IsShocked || State.IsGettingDemage || !State.IsSpawned || State.MeleeAttacking)
        {

            // In any of these states the path is cleared every frame, so the only movement comes
            // from the impulse in LateUpdate.
            agent.ResetPath();
            return;
        }

        if (State.MeleeAttacking)
        {
            State.ifRun = false;
            agent.ResetPath();
            return;
        }


        // While teleporting in, the AI stays frozen until TeleportTimer drops below zero.
        if (State.ifTeleportIn)
        {
            TeleportTimer -= Time.deltaTime;
            if (TeleportTimer < 0f)
                State.ifTeleportIn = false;

            return;
        }


        if (noTeleportTimer >= 0f)
            noTeleportTimer -= Time.deltaTime;

        // Reset every frame and set again only while the enemy idles on its territory with the
        // player out of range.
        State.onTerritory = false;
        if (State.AIStatus == "OnTerritory")
        {
            // Idle at home until the player comes within distanceTar, then flee as usual.
            float _distance = (GameManager.Instance.Player.transform.position - transform.position).magnitude;

            if (_distance < distanceTar)
            {
                SwitchStatus("OutOfPlayer");
                return;
            }

            State.onTerritory = true;
            return;
        }
        else if (State.AIStatus == "ToTerritory")
        {
            // Walk back to basePos; within 1 unit of it the enemy switches to idling there and
            // stops.
            float _distance = (GameManager.Instance.Player.transform.position - transform.position).magnitude;

            if (_distance < distanceTar)
            {
                SwitchStatus("OutOfPlayer");
                return;
            }
            else
            {
                agent.SetDestination(basePos);
                State.ifRun = true;

                if ((basePos - transform.position).magnitude < 1f)
                {
                    SwitchStatus("OnTerritory");
                    agent.ResetPath();
                    return;
                }

                _direction = agent.velocity;
                flip();
                return;
            }
        }
        else if (ifTerritoryEnemy)
        {
            // A territory enemy gives chase for a while. Once the player is beyond distanceBase,
            // followTimer runs down, and when it goes negative it resets to 4 and the enemy heads
            // home.
            float _distance = (GameManager.Instance.Player.transform.position - transform.position).magnitude;

            if (_distance > distanceBase)
            {
                if (followTimer < 0f)
                {
                    followTimer = 4f;
                    SwitchStatus("ToTerritory");
                    return;
                }
                else
                    followTimer -= Time.deltaTime;
            }
        }



        //обод игрока
        if (distanceVec.magnitude < 4f && !State.ifTeleportIn && noTeleportTimer < 0f)
        {
            // Player within 4 units and cooldown over: the combo is dropped, the status returns to
            // OutOfPlayer and the enemy jumps. The jump also clears MeleeAttacking.
            _EnemyMelee.stopCombo();
            EndCombo();
            RandomPointForTeleport();
            return;
        }

        // НАКОПЛЕНИЕ СТАМИНЫ
        float timeKoef = Time.deltaTime / 0.01656635f;
        // Regeneration pauses while dashing or attacking. At a regen speed of 0.5 and timeKoef 1,
        // going from 0 to above 80 takes 161 frames. The test uses the clamped value, so a
        // MaxStamina of 80 or less never triggers an approach.
        if (!State.Dashing && !State.MeleeAttacking)
        {
            Stamina += Parameters.StaminaRegenSpeed * timeKoef;
            Stamina = Mathf.Clamp(Stamina, 0, Parameters.MaxStamina);
            if (State.AIStatus != "Attack" && State.AIStatus != "GoToAttack" && Stamina > 80)
            {
                State.IsWaitingToStart = true;
                SwitchStatus("GoToAttack");
            }
        }

        //обработка ожидания и подготовки
        if (State.IsWaitingToStart)
        {
            // During a GoToAttack wait this branch does not return, so the enemy keeps walking
            // toward the player while the timer runs.
            WaitingToStartTimer += Time.deltaTime;
            if (State.AIStatus == "GoToAttack")
            {
                // The limit is re-rolled every frame, e.g. a base of 1 second gives 0.8 to 1.2
                // seconds.
                if (WaitingToStartTimer > Parameters.PrepareTo_Go_AttackTimer * UnityEngine.Random.Range(0.8f, 1.2f))
                {
                    State.IsWaitingToStart = false;
                    WaitingToStartTimer = 0f;
                    if (Stamina > 50 && !State.IsWaitingToStart)
                        SwitchStatus("GoToAttack");

                    State.isAfterAttack = false;
                }
            }
            else if (State.AIStatus == "Attack")
            {
                // In Attack, the enemy holds without calling Melee until PrepareToAttackTimer has
                // passed.
                if (WaitingToStartTimer > Parameters.PrepareToAttackTimer)
                {
                    State.IsWaitingToStart = false;
                    WaitingToStartTimer = 0f;
                }
                return;
            }
            else if (State.AIStatus == "OutOfPlayer" || State.AIStatus == "BackFromPlayer")
            {
                // Waiting while fleeing collapses to OutOfPlayer and returns, leaving the agent on
                // its current path.
                SwitchStatus("OutOfPlayer");
                return;
            }
        }
        // Cleared every frame; only the moving states set ifRun again below.
        State.IsStanned = false;
        State.ifRun = false;

        if (State.AIStatus == "OutOfPlayer")
        {
            // state: out of player
            float reminDist = agent.remainingDistance;
            // remainingDistance is Infinity when unknown, so a new escape point is chosen only
            // after a complete path is nearly finished.
            if (reminDist != Mathf.Infinity && agent.pathStatus == NavMeshPathStatus.PathComplete && reminDist < 0.1f)
                DestOutOfPlayer();

            State.ifRun = true;
            _direction = agent.velocity;
            flip();
        }
        else if (State.AIStatus == "GoToAttack")
        {
            // state: go to attack
            Vector3 offset = new Vector3(0.3f, 0f, 0f);
            // The enemy aims 0.3 units short of the player on its own side: with the player to the
            // right, it aims at the player's x minus 0.3.
            if (_distanceX > 0)
                offset = new Vector3(-0.3f, 0f, 0f);
            agent.SetDestination(GameManager.Instance.Player.transform.position + offset);
            State.ifRun = true;

            // если подошёл
            if (Mathf.Abs(_distanceX) < Parameters.DistanceToAttack && Mathf.Abs(_distanceZ) < Parameters.DistanceToAttack * 0.5f)
            {
                // Arrival needs the X gap under DistanceToAttack and the Z gap under half of it,
                // e.g. 2 and 1; the attack wait then starts from zero.
                SwitchStatus("Attack");
                State.IsWaitingToStart = true;
                WaitingToStartTimer = 0f;
                agent.ResetPath();
                return;
            }
            _direction = agent.velocity;
            flip();
        }
        else if (State.AIStatus == "Attack")
        {
            // state: attack
            State.MeleeAttacking = true;
            // Melee starts a combo only when none is running. On later frames the attacking guard
            // above returns early, so Melee is not reached again until MeleeAttacking clears.
            _EnemyMelee.Melee();

        }
        else if (State.AIStatus == "BackFromPlayer")
        {
            // state: back from player
            if (Stamina > 80 && distanceVec.magnitude < Parameters.DistanceToAttack)
            {
                // Counterattack from retreat when stamina is high and the player is close; the
                // shared regen speed is rescaled in place by 0.7 to 1.2.
                Parameters.StaminaRegenSpeed *= UnityEngine.Random.Range(0.7f, 1.2f);
                SwitchStatus("Attack");
                State.IsWaitingToStart = true;
                agent.ResetPath();
                return;
            }

            // ToBack
            State.ifRun = true;
            // Otherwise the enemy keeps running along the path chosen by DestBackFromPlayer on
            // entering this state.
            _direction = agent.velocity;
            flip();
        }
    }
    public void DoManualAttack()
    {
        // Ignored for territory enemies, without State, before spawning or after death; uses the
        // distance from the last Update.
        if (ifTerritoryEnemy)
            return;

        if (State == null)
            return;

        if (!State.IsSpawned)
            return;

        if (isDead)
            return;

        if (distanceVec.magnitude < Parameters.DistanceToAttack)
        {
            SwitchStatus("Attack");
            State.IsWaitingToStart = true;
            agent.ResetPath();
        }
    }

    public void EndCombo()
    {
        // Called by the melee after its third attack and by Update before a jump.
        SwitchStatus("OutOfPlayer");
        State.isAfterAttack = false;
        State.IsWaitingToStart = false;
    }

    public override void AfterAttack()
    {
        // Called from the melee's endOfCut. No Update branch handles AfterAttack, so the enemy
        // stands while stamina refills unless the melee restarts an attack.
        SwitchStatus("AfterAttack");
        State.isAfterAttack = true;
        State.IsWaitingToStart = false;
    }
    public override void SwitchStatus(string someStat)
    {
        // Only Attack, BackFromPlayer and OnTerritory do entry work; unknown names are ignored.
        switch (someStat)
        {
            case "AfterAttack":
                State.AIStatus = "AfterAttack";
                break;
            case "OutOfPlayer":
                // state: out of player
                State.AIStatus = "OutOfPlayer";
                break;
            case "GoToAttack":
                // state: go to attack
                State.AIStatus = "GoToAttack";
                break;
            case "Attack":
                // state: attack
                _direction = (GameManager.Instance.Player.transform.position - transform.position).normalized;
                _direction.y = 0;
                State.AIStatus = "Attack";
                break;
            case "BackFromPlayer":
                // state: back from player
                State.AIStatus = "BackFromPlayer";
                State.RandomSide();
                BackFromPlayerTimer = 0f;
                DestBackFromPlayer();
                break;
            case "ToTerritory":
                // state: back to territory
                State.AIStatus = "ToTerritory";
                break;
            case "OnTerritory":
                // state: on territory
                State.ToDefaultStates();
                State.onTerritory = true;
                State.ifRun = false;
                State.AIStatus = "OnTerritory";
                break;
            default:
                break;
        }
    }
    public override void DestOutOfPlayer()
    {
        // With fewer than two escape points the enemy retreats around the player instead.
        if (GameManager.Instance.roomManager.AI_escapePoints.Length <= 1)
        {
            SwitchStatus("BackFromPlayer");
            return;
        }

        agent.SetDestination(GameManager.Instance.roomManager.AI_escapePoints[UnityEngine.Random.Range(0, GameManager.Instance.roomManager.AI_escapePoints.Length)].position);
    }
    public void RandomPointForTeleport()
    {
        // Jump target lies DistanceForFollow away from the player. Up to 8 directions are tried;
        // if all fail, noTeleportTimer stays negative and the jump is retried next frame.
        Vector3 direct = (-GameManager.Instance.Player.transform.position + transform.position).normalized * Parameters.DistanceForFollow;
        direct.y = 0;

        Vector3 targetPos;
        float rotateCoefficient = Random.value * 360f;
        for (int i = 0; i < 8; i++)
        {
            targetPos = CheckWallInStep(direct);

            // A zero result is taken as a clear path and the full offset is applied.
            if (targetPos == Vector3.zero)
            {
                transform.position += direct;
                State.ifTeleportIn = true;


                TeleportTimer = 0.3f;
                noTeleportTimer = 2f;
                State.MeleeAttacking = false;
                return;
            }

            // Otherwise the jump is accepted only if the hit point lies past 80% of the distance,
            // e.g. beyond 4 for a distance of 5, landing 0.3 units short of it.
            if (Vector3.Distance(targetPos, transform.position) > Parameters.DistanceForFollow * 0.8f)
            {
                transform.position = targetPos - direct.normalized * 0.3f;
                State.ifTeleportIn = true;

                TeleportTimer = 0.3f;
                noTeleportTimer = 2f;
                State.MeleeAttacking = false;
                return;
            }

            // Rotations add up on the already-turned vector, with the same random base plus 45
            // more degrees on each try.
            direct = Quaternion.Euler(0, rotateCoefficient + 45 * (i+1), 0) * direct;
        }
    }
    public override void DestBackFromPlayer()
    {
        // Both offsets point away from the player, each with its own random length of 0.8 to 1.2
        // times DistanceForFollow.
        Vector3 direct = (-GameManager.Instance.Player.transform.position + transform.position).normalized * (Parameters.DistanceForFollow * UnityEngine.Random.Range(0.8f, 1.2f));
        Vector3 targetPos;

        targetPos = (-GameManager.Instance.Player.transform.position + transform.position).normalized * (Parameters.DistanceForFollow * UnityEngine.Random.Range(0.8f, 1.2f));
        direct.y = 0;
        if (BackFromPlayerTimer < Parameters.GoAroundTimer)
        {

            // Within GoAroundTimer, the enemy may first turn a retreat into a support attack at
            // supportAttackChance.
            if (Parameters.supportAttackChance > 0f && UnityEngine.Random.value < Parameters.supportAttackChance)
            {
                SwitchStatus("Attack");
                State.IsWaitingToStart = true;
                agent.ResetPath();
                return;
            }

            // New destinations are picked at most every 0.5 seconds through agetDestTimer.
            if (agetDestTimer > 0)
                return;
            agetDestTimer = 0.5f;

            // Circle 20 to 45 degrees toward State.GoAroundSide, re-rolling once if CheckWall
            // reports a wall.
            targetPos = Quaternion.Euler(0, (UnityEngine.Random.value * 25f + 20f) * State.GoAroundSide, 0) * direct;

            if (CheckWall(targetPos))
            {
                targetPos = Quaternion.Euler(0, (UnityEngine.Random.value * 25f + 20f) * State.GoAroundSide, 0) * direct;
            }

            Vector3 resultDest = CheckWallInStep(targetPos);
            if (resultDest != Vector3.zero && agent.enabled)
            {
                // Stop one unit short of the point CheckWallInStep returned.
                agent.SetDestination(resultDest - targetPos.normalized);
                return;
            }
        }
        else if (BackFromPlayerTimer > Parameters.GoAroundTimer)
        {
            BackFromPlayerTimer = 0f;
        }

        // The fallback destination is the player's position plus the away offset.
        targetPos = GameManager.Instance.Player.transform.position + targetPos;
        if (agent.enabled)
        {
            agent.SetDestination(targetPos);
        }
    }
    public override bool RandomPoint(Vector3 center, float range, out Vector3 result)
    {
        // Up to 30 random points in a sphere are tried, each snapped to the NavMesh within 1 unit;
        // on failure the result is zero and false.
        for (int i = 0; i < 30; i++)
        {
            Vector3 randomPoint = center + UnityEngine.Random.insideUnitSphere * range;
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
        // Always succeeds: the cost is subtracted and clamped, so the melee's cost of 100 leaves 0
        // when MaxStamina is 100.
        Stamina -= some;
        Stamina = Mathf.Clamp(Stamina, 0f, Parameters.MaxStamina);
        return true;
    }

    public override void OnTriggerStay(Collider collider)
    {

    }

    void UpdateAnimator()
    {
        m_Animator.SetBool("IsShocked", State.IsShocked);
        m_Animator.SetBool("MeleeAttacking", State.MeleeAttacking);
        m_Animator.SetBool("isDead", State.isDead);
        m_Animator.SetBool("onTerritory", State.onTerritory);
        m_Animator.SetBool("isAfterAttack", State.isAfterAttack);
        m_Animator.SetInteger("ComboNum", State.ComboNum);
        m_Animator.SetBool("IsStanned", State.IsStanned);
        m_Animator.SetBool("ifTeleportIn", State.ifTeleportIn);

        // A speed of zero never shows running.
        if (Parameters.Speed == 0f)
            m_Animator.SetBool("Running", false);
        else
            m_Animator.SetBool("Running", State.ifRun);

        m_Animator.SetBool("IfFrost", State.IfFrost);

    }
    void OnEnable()
    {
        if (State.isDead)
        {
            // A dead enemy that is enabled again has its animator advanced a full second at once.
            m_Animator.Update(1f);
        }
    }
    public override void Reboot()
    {
        // Only a spawned enemy is rebooted; this undoes DoDeath's layer sort, agent, collider and
        // death flags.
        if (State == null)
            return;

        if (!State.IsSpawned)
            return;

        base.Reboot();
        _EnemyMelee.EnableLayerSort(true);
        agent.enabled = true;

        isDead = false;
        State.isDead = false;
        GetComponent<CapsuleCollider>().enabled = true;
        RemoveBufs();
    }

    /// <summary>Может ли моб реактироать на попадания</summary>
    public override bool CheckReactionOnHit()
    {
        // Always allows a reaction.
        return true;
    }

    public override void flip()
    {
        // Mirrors the melee child's X scale by the sign of _direction.x; a zero direction keeps
        // the current facing.
        Vector3 scale = _EnemyMelee.gameObject.transform.localScale;
        if (_direction.x > 0)
        {
            _EnemyMelee.gameObject.transform.localScale = new Vector3(Mathf.Abs(scale.x), scale.y, scale.z);
        }
        else if (_direction.x < 0)
        {
            _EnemyMelee.gameObject.transform.localScale = new Vector3(-Mathf.Abs(scale.x), scale.y, scale.z);
        }
    }
}
