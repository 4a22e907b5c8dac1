/*
 * Drives a shielded melee enemy on a NavMesh through a string-keyed state machine held in
 * State.AIStatus. Update picks the next status from the distance to the player, a per-frame random
 * roll and a stamina pool, SwitchStatus applies each transition, and LateUpdate moves the agent by
 * a decaying ImpulseForce and pushes State flags into the Animator. Stamina regenerates while the
 * crab is not dashing or attacking, checkIfHasStamina subtracts from it, and a value above 60
 * sends the crab towards the player. AfterJumpTimer holds the crab in place for a while after a
 * jump. Reboot restores a dead crab and parks it in IdleWait until EndIdleWait lets it attack, and
 * it destroys the objects ShieldRestore spawned under poolForEnemyes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;


public class ShieldCrabController : EnemyControllerBase
{
    /// <summary>
    /// Mirrors State.AIStatus and is refreshed on each Update that gets past the IdleWait check;
    /// nothing in this class reads it.
    /// </summary>
    public string NowState;

	#region Movement

	[Space(10)]
	public float Stamina;
	[Space(10)]
	public float _distanceX;
	public float _distanceZ;

	public float _distanceEnemy;
    /// <summary>
    /// Seconds spent with IsWaitingToStart set; reset to 0 when a wait ends or when Attack is
    /// entered from GoToAttack.
    /// </summary>
    float WaitingToStartTimer;
    /// <summary>
    /// Seconds spent in BackFromPlayer; SwitchStatus zeroes it, and DestBackFromPlayer compares it
    /// with GoAroundTimer to choose between circling and returning.
    /// </summary>
    float BackFromPlayerTimer;


    public GameObject jumpSpawnObj;
    public GameObject ShieldUpSpawnObj;
    /// <summary>
    /// Parent for ShieldRestore spawns; Reboot destroys every EnemyControllerBase found under it.
    /// </summary>
    public GameObject poolForEnemyes;


    #endregion


    #region Animation
	

    /// <summary>
    /// Varies each crab once, in Awake, so a group does not move in step. Speed is multiplied by 4,
    /// regen by 0.7 to 1.2, timers by 0.8 to 1.2, and MaxStamina is rounded up, e.g. 50 * 1.1 = 55.
    /// </summary>
    private void SetLittleRandomize()
    {
	    Parameters.Speed = Parameters.Speed * (4);
		Parameters.StaminaRegenSpeed = Parameters.StaminaRegenSpeed * (UnityEngine.Random.Range(0.7f, 1.2f));
		Parameters.PrepareTo_Go_AttackTimer = Parameters.PrepareTo_Go_AttackTimer * (UnityEngine.Random.Range(0.8f, 1.2f));
		Parameters.GoAroundTimer = Parameters.GoAroundTimer * (UnityEngine.Random.Range(0.8f, 1.2f));
		Parameters.MaxStamina = Mathf.CeilToInt(Parameters.MaxStamina * UnityEngine.Random.Range(0.8f, 1.2f));

		// Random.Range with int bounds excludes the upper one, so the start lies between 20 and 99
		// and some crabs begin above the attack threshold of 60.
		Stamina = UnityEngine.Random.Range(20, 100);
    }
	#endregion
    public override void Awake()
	{
	    base.Awake();
		
		ifShieldEnemy = true;
		agent = GetComponent<NavMeshAgent>();

		State.ifInShield = true;
	    shieldColor = 0;


        bodyColor = -1;
		
        // A status of IdleWait set before Awake is kept, so the crab stays parked; any other
        // status is reset to Stay.
        if(State.AIStatus!="IdleWait"){
            State.Initialize();
			State.AIStatus = "Stay";
		}


        // Runs before agent.speed is assigned, so the agent takes the scaled speed.
        SetLittleRandomize();

        agent.speed = Parameters.Speed;

	    // Until EndIdleWait sets this, Update clears the path and returns each frame.
	    State.IsSpawned = false;

	}

	public override void Start()
	{	
        base.Start();
	   
	
		// Facing comes from the sign of the authored X scale, read before the scale is reset to
		// one.
		_direction = new Vector2(-transform.localScale.x, 0);

		transform.localScale = Vector3.one;
		flip();
	}

    public void StartIdleWait()
    {
        // IdleWait makes Update return right after base.Update, so the crab does nothing until
        // EndIdleWait.
        State.Initialize();
        State.AIStatus = "IdleWait";

        State.ifInShield = true;
    }

    public void EndIdleWait()
    {
        State.AIStatus = "Attack";
        // A value of 1 holds the crab still for half a second through the Update check that zeroes
        // velocity while the timer is above 0.5.
        AfterJumpTimer = 1;

        State.IsSpawned = true;
    }
    

    public override void LateUpdate()
    {
       
        if(isPaused)
            return;
	    if(!agent.enabled) return;
        // frameScale is 1 when a frame lasts 0.01656635 s and grows linearly with frame time, so
        // decay stays tied to elapsed time; a frame of 0.0331327 s gives 2 and a stunned decay
        // factor of 1 - 0.2 = 0.8.
        var frameScale = Time.deltaTime / 0.01656635f;

        // ImpulseForce moves the body directly through agent.Move, independent of any path; this
        // class's own addImpulse and addImpulseFromEnemy are empty and do not add to it.
        agent.Move(ImpulseForce * frameScale);
        if (State.IsStanned) {
            ImpulseForce.x *= 1 - (0.1f * frameScale);
            ImpulseForce.z *= 1 - (0.1f * frameScale);
            flipIf((ImpulseForce.x < 0));
        }
        else {
            // Outside a stun the decay follows ImpulseForceKoef; a Koef of 0.9 at frameScale 1
            // keeps 90% of the push each frame.
            ImpulseForce.x *= 1 - (1 - ImpulseForceKoef) * frameScale;
            ImpulseForce.z *= 1 - (1 - ImpulseForceKoef) * frameScale;
        }
        // Below 0.1 the push counts as spent and ifKicked is cleared.
        if (Mathf.Abs(ImpulseForce.magnitude) < 0.1) ifKicked = false;

        UpdateAnimator();

	}

    public override void DoDeath()
	{
		// Stops the death sequence from running twice.
		if(isDead)
			return;
		
        if (Parameters.PartAfterDeath != null) {
            GameObject remains = UnityEngine.Object.Instantiate(Parameters.PartAfterDeath, transform.position, transform.rotation);

            remains.transform.parent = transform.parent;
            // The remains are pushed along the unit direction from the player to the crab.
            remains.GetComponent<EnemyPart>().addForce((transform.position - GameManager.Instance.Player.transform.position).normalized);
        }			
		RemoveBufs();
		
		_EnemyMelee.resetAttackState();
		
		agent.ResetPath();
		// With the agent disabled, LateUpdate returns early, so no further impulse movement is
		// applied.
		agent.enabled = false;

		isDead = true;
		State.isDead = true;
        GameManager.Instance.roomManager.RemoveEnemy(this);

        SoundManager.Instance.PlaySoundByName("snd_BigHeadDeath", transform.position);
        base.DoDeath();

        _EnemyMelee.EnableLayerSort(false);
		
	}

    public override void GetDemage(){
        // A hit during Attack drops the crab back to GoToAttack with its preparation pause, during
        // which it chases, as the other enemies do.
        if(State.AIStatus=="Attack"){
            State.AIStatus = "GoToAttack";
            State.IsWaitingToStart = true;
        }
        m_Animator.SetTrigger("IsGettingDemage");

        SoundManager.Instance.PlaySoundByName("snd_BigHeadGetHit", transform.position);
    }

	public override void Update()
	{		
        if(isPaused)
			return;
        
		if(isDead)
		{
			// While dead, Update only keeps the attack reset and the death flags applied, then
			// refreshes the Animator.
			_EnemyMelee.resetAttackState();
			State.ToDeathStates();
			
		    UpdateAnimator();

			return;
		}

        
		// ---- OnNonControlledStates ----


	    base.Update();
		// base.Update can kill the crab, so the check is repeated.
		if(isDead) return;

        if(State.AIStatus=="IdleWait"){
            return;
        }

        NowState = State.AIStatus;
		_distanceX = GameManager.Instance.Player.transform.position.x - transform.position.x; 		
		_distanceZ = GameManager.Instance.Player.transform.position.z - transform.position.z; 		

		// Stunned, shocked, being hit or not yet spawned: the path is cleared so the agent stops
		// steering, and no AI runs this frame.
		if(State.IsStanned || State.IsShocked || State.IsGettingDemage || !State.IsSpawned)
		{
			agent.ResetPath();
			return;
		}

		var frameScale = Time.deltaTime/0.01656635f;


		float roll; 		

        // One roll is drawn per frame and reused by every random branch below. Support enemies
        // roll in 0..2, which halves the chance of each roll < 0.3 outcome from 30% to 15%.
        if(Parameters.ifSupportEnemy){
            roll = UnityEngine.Random.value * 2;
        }else{
            roll = UnityEngine.Random.value;
        }


		// ----End Of OnNonControlledStates ----
		
		if (State.MeleeAttacking) {
            // A melee in progress freezes path following, and the checks below do not run until
            // MeleeAttacking is cleared.
            State.ifRun = false;
            agent.ResetPath();
            return;
        }

        // Above 0.5 the crab is held in place and the rest of the AI is skipped; between 0.5 and 0
        // the timer keeps counting down while the AI runs normally.
        if (AfterJumpTimer > 0.5f) {//время для того чтобы враг начал прыгать(если так можно назвать) то есть его не толкало

            AfterJumpTimer -= Time.deltaTime;
            agent.velocity = Vector3.zero;
            return;
        }

        if (AfterJumpTimer > 0f)
        {
            AfterJumpTimer -= Time.deltaTime;
        }
        // Cleared each frame and set again only while OnTerritory finds the player out of range;
        // it drives the onTerritory Animator flag.
        State.onTerritory = false;

        // The crab waits at basePos. A player inside distanceTar wakes it, with 30% to GoToAttack
        // and 70% to Stay for a non-support roll.
        if (State.AIStatus == "OnTerritory") {
			float distanceToPlayer = (GameManager.Instance.Player.transform.position - transform.position).magnitude;
			if(distanceToPlayer < distanceTar){
				if(roll < 0.3f){
					SwitchStatus("GoToAttack");
				}else{
					SwitchStatus("Stay");
				}			
				
			}else{
			    State.onTerritory = true;
            }

            return;
        }

		// On the way home the odds are reversed: a nearby player gives 30% Stay and 70%
		// GoToAttack.
		if (State.AIStatus == "ToTerritory") {
			float distanceToPlayer = (GameManager.Instance.Player.transform.position - transform.position).magnitude;
			if(distanceToPlayer < distanceTar){
				if(roll < 0.3f){
					SwitchStatus("Stay");
				}else{
					SwitchStatus("GoToAttack");
				}			
				
			}else{
				// Walks back to basePos; within 0.5 units it switches to OnTerritory and stops.
				agent.SetDestination(basePos);
		        State.ifRun = true;


		        if ((basePos - transform.position).magnitude < 0.5f)
		        {
			        SwitchStatus("OnTerritory");
			        agent.ResetPath();

		        }else{
					_direction = agent.velocity;
		            flip();
				}
            }
            
            return;
        }

		
		// While the player is beyond distanceBase, a territory crab counts followTimer down and
		// keeps fighting; below 0 the timer resets to 4 s and the crab heads home. The timer is
		// not reset when the player comes back, so time spent far away adds up.
		if(ifTerritoryEnemy)
		{
			
			float distanceToPlayer = (GameManager.Instance.Player.transform.position - transform.position).magnitude;
			if(distanceToPlayer > distanceBase){

				
				if(followTimer<0){
					followTimer = 4f;
					SwitchStatus("ToTerritory");
					return;
				}else{
					followTimer -= Time.deltaTime;
				}
				

					
			}							
		}

		if(!State.Dashing && !State.MeleeAttacking)
		{
			//some stamina
			Stamina += Parameters.StaminaRegenSpeed * frameScale;
		    Stamina = Mathf.Clamp(Stamina, 0, Parameters.MaxStamina);
		    
		    
		    //go attack if stamina full!
		    if (State.AIStatus != "Attack" & State.AIStatus != "GoToAttack" & State.AIStatus != "BackFromPlayer" &
		        Stamina > 60) {
		        State.IsWaitingToStart = true;
		        
		        if(roll < 0.3f){
					SwitchStatus("Stay");
				}else{
					SwitchStatus("GoToAttack");
				}	
            }
		}

		//Waiting
		if(State.IsWaitingToStart)
		{
			WaitingToStartTimer += Time.deltaTime;
			if(State.AIStatus == "GoToAttack")
			{
				// The random factor is drawn anew each frame, so the wait ends somewhere between
				// 0.8 and 1.2 times PrepareTo_Go_AttackTimer.
				if(WaitingToStartTimer > Parameters.PrepareTo_Go_AttackTimer * (UnityEngine.Random.Range(0.8f, 1.2f)))
				{
					State.IsWaitingToStart = false;
					WaitingToStartTimer = 0;
					
					// The status is already GoToAttack here, so choosing it again only resets
					// AfterJumpTimer to 0.
					if(Stamina > 60 && !State.IsWaitingToStart)
						SwitchStatus("GoToAttack");
							
                    State.isAfterAttack = false;
				}
			}
			else if(State.AIStatus == "Attack")
			{
				// Attack waits PrepareToAttackTimer and returns every frame until then, so Melee
				// below is not called before the wait ends.
				if(WaitingToStartTimer>Parameters.PrepareToAttackTimer)
				{
					State.IsWaitingToStart = false;
					WaitingToStartTimer = 0;
                }
                return;
			}
			else if(State.AIStatus == "Stay")
			{
				// Stay ends its wait at once and stops.
				State.IsWaitingToStart = false;
				WaitingToStartTimer = 0;
				agent.ResetPath();
				return;
			}
		}
		
			
		// --------------- Main AI Pattern -----------------
		State.IsStanned = false;
	    State.ifRun = false;


        if (State.AIStatus == "GoToAttack") {
			// Chases the player's current position. The range check is a box per axis: with
			// DistanceToAttack 2, a player 1.5 away on both X and Z (about 2.12 in a straight
			// line) counts as in range.
			agent.SetDestination(GameManager.Instance.Player.transform.position);
	        State.ifRun = true;

            if (Mathf.Abs(_distanceX) < Parameters.DistanceToAttack &&
                Mathf.Abs(_distanceZ) < Parameters.DistanceToAttack) {
		        SwitchStatus("Attack");
		        State.IsWaitingToStart = true;
		        WaitingToStartTimer = 0;
	            
		        agent.ResetPath();
	        }else{
				_direction = agent.velocity;
	            flip();
			}
        } else if (State.AIStatus == "Attack") {
            // From the next frame on, the MeleeAttacking check near the top holds the crab until
            // that flag is cleared.
            State.MeleeAttacking = true;
            _EnemyMelee.Melee();
        } else if (State.AIStatus == "IdleWait") {

        }else if (State.AIStatus == "Stay") {
            // Stay needs Stamina above 60 to chase, but only above 55 to attack when the player is
            // already in range.
            if (Stamina > 60 && !State.IsWaitingToStart) {
                SwitchStatus("GoToAttack");
                State.isAfterAttack = false;
                return;

            } else if (Mathf.Abs(_distanceX) < Parameters.DistanceToAttack &&
                       Mathf.Abs(_distanceZ) < Parameters.DistanceToAttack && Stamina > 55) {
                SwitchStatus("Attack");
                State.IsWaitingToStart = true;
                agent.ResetPath();
            }
        } else if (State.AIStatus == "BackFromPlayer") {
            if (Stamina > 60) {
                // Non-support crabs past half of GoAroundTimer have a 10% chance per frame to turn
                // back on the player.
                if (UnityEngine.Random.value < 0.1f & BackFromPlayerTimer > Parameters.GoAroundTimer * 0.5f & !Parameters.ifSupportEnemy) {
                    //может идти обратно (но вряд ли)
                    SwitchStatus("GoToAttack");
                    return;
                }

                if (Mathf.Abs(_distanceX) < Parameters.DistanceToAttack &&
                    Mathf.Abs(_distanceZ) < Parameters.DistanceToAttack) {
                    // The multiplier is applied to the current value, so repeated attacks from
                    // here compound it instead of re-rolling around the value set in Awake.
                    Parameters.StaminaRegenSpeed = Parameters.StaminaRegenSpeed * (UnityEngine.Random.Range(0.7f, 1.2f));
                    SwitchStatus("Attack");
                    State.IsWaitingToStart = true;
                    agent.ResetPath();
                    return;
                }
            }

            State.ifRun = true;
            // agetDestTimer counts down here and limits how often DestBackFromPlayer recomputes a
            // path.
            agetDestTimer -= Time.deltaTime;
            BackFromPlayerTimer += Time.deltaTime;
        }
        
    }

	

	public override void AfterAttack(){

		State.isAfterAttack = false;
		
		// After a melee the crab waits, then with even odds retreats to a random point or stays.
		State.IsWaitingToStart = true;
		if(UnityEngine.Random.value < 0.5f){
			
	    	SwitchStatus("BackFromPlayer");
		}else{
			SwitchStatus("Stay");
		}
    }

    
	public override void SwitchStatus(string someStat)
	{
		// Applies a named transition; names with no case are ignored. Of these cases, GoToAttack,
		// BackFromPlayer and ToTerritory set AfterJumpTimer to 0, so a pending jump hold does not
		// delay those moves.
		switch (someStat) {
			case "Stay":
				State.AIStatus = "Stay";
				State.IsWaitingToStart = true;
				break;
			case "OutOfPlayer":
				State.AIStatus = "OutOfPlayer";
				break;
			case "GoToAttack":
				State.AIStatus = "GoToAttack";
				AfterJumpTimer = 0;

				break;
			case "Attack":			
				// The direction is read at the moment the attack is chosen, before the status
				// changes.
				GetDirection();
				State.AIStatus = "Attack";
				break;
			case "BackFromPlayer":
				State.AIStatus = "BackFromPlayer";
				BackFromPlayerTimer = 0;
				// The retreat starts towards a random point at the RandomPoint range of 6 units.
				GoToRandom();
				AfterJumpTimer = 0;
				break;
			case "ToTerritory":
				
				State.AIStatus = "ToTerritory";

				AfterJumpTimer = 0;
				
				break;
			case "OnTerritory":
				
				// All state flags go back to their defaults before the shield and idle flags are
				// restored.
				State.ToDefaultStates();
				State.ifInShield = true;
				State.onTerritory = true;
				State.ifRun = false;

				State.AIStatus = "OnTerritory";
				break;
			default:
				break;
		}

	}
	

	public void GoToRandom(){
		Vector3 randomTarget;
		// When no point is found, the agent keeps its previous destination.
		if(RandomPoint(transform.position,6f,out randomTarget)){
				agent.SetDestination(randomTarget);
	    }
	}
		
	//After getDemage set velocity
	public override void DestOutOfPlayer()
	{

	    // Starts from the first escape point so a value exists even when none qualifies; the array
	    // needs at least one element. The loop takes the first point 3 to 6 units from the player
	    // and falls back to the last point otherwise.
	    var escapePoint = GameManager.Instance.roomManager.AI_escapePoints[0].position;
	    float distanceToPlayer = 0f;

        for(int i =0;i< GameManager.Instance.roomManager.AI_escapePoints.Length;i++){
            escapePoint = GameManager.Instance.roomManager.AI_escapePoints[i].position;
            distanceToPlayer = Vector3.Distance(GameManager.Instance.Player.transform.position,escapePoint);
			if(distanceToPlayer > 3 && distanceToPlayer < 6)
	        break;
	    }
        
	    
	    // The final target is a point 3 units around the chosen escape point.
	    if ( RandomPoint(escapePoint,3, out var result) ) {
			print("DestOutOfPlayer");

		    agent.SetDestination(result);
		}
	}
	
	


	public override void DestBackFromPlayer()
	{
		// Both vectors start as the crab's direction away from the player, each with its own
		// length of 0.8 to 1.2 times DistanceForFollow.
		Vector3 awayFromPlayer = (-GameManager.Instance.Player.transform.position + transform.position).normalized * (Parameters.DistanceForFollow * UnityEngine.Random.Range(0.8f, 1.2f));
		Vector3 aroundStep = (-GameManager.Instance.Player.transform.position + transform.position).normalized * (Parameters.DistanceForFollow * UnityEngine.Random.Range(0.8f, 1.2f));

		awayFromPlayer.y = 0;

		// Until GoAroundTimer runs out the crab circles the player. After that the timer is zeroed
		// and the target is the player plus the unrotated away offset.
		if(BackFromPlayerTimer < Parameters.GoAroundTimer) // GO AROUND
		{
			// The support attack chance is rolled on each call while circling.
			if(Parameters.supportAttackChance > 0 && UnityEngine.Random.value< Parameters.supportAttackChance){
				SwitchStatus("Attack");
				State.IsWaitingToStart = true;
		        
		        agent.ResetPath();

				return;
			}

		    if (agetDestTimer > 0) //зачем тут это, чтобы просчитывало путь не каждый фрейм
				return;

			
			// A path is computed at most every 0.5 s; Update counts the timer down during
			// BackFromPlayer.
			agetDestTimer = 0.5f;

            // Rotates the away vector by 20 to 45 degrees towards GoAroundSide; a random value of
            // 0.4 gives 0.4 * 25 + 20 = 30 degrees.
            aroundStep = Quaternion.Euler(0, (UnityEngine.Random.value* 25 + 20) * State.GoAroundSide, 0) * awayFromPlayer;

		    // When CheckWall reports true for the step, one new angle is drawn, and the result is
		    // used without a further check.
		    if (CheckWall(aroundStep))
		        aroundStep = Quaternion.Euler(0, (UnityEngine.Random.value* 25 + 20) * State.GoAroundSide, 0) * awayFromPlayer;

		    //как там, есть стена?
		    var wallPoint = CheckWallInStep(aroundStep);

		    // A non-zero result is treated as a wall hit, as in RandomPoint, and the crab then
		    // stops one unit short of that wall.
		    if (wallPoint!=Vector3.zero && agent.enabled)
		    {
				print("DestBackFromPlayer");
				agent.SetDestination(wallPoint-aroundStep.normalized);
				return;
			}
                

        } else if (BackFromPlayerTimer > Parameters.GoAroundTimer)
			BackFromPlayerTimer	= 0;


		// Without a wall, the target is the player's position plus the offset, so the crab circles
		// at about DistanceForFollow.
		var destination = GameManager.Instance.Player.transform.position + aroundStep;
        print("DestBackFromPlayer22222");
		if(agent.enabled)
		    agent.SetDestination(destination);

	}

		

    public override bool RandomPoint(Vector3 center, float range, out Vector3 result)
    {
        // Up to 30 attempts.
        for (int i = 0; i < 30; i++)
        {
            // A normalized unit-circle sample is only a direction, so candidates lie on the circle
            // of radius range around center, not inside it.
            Vector2 randomPoint = UnityEngine.Random.insideUnitCircle.normalized;
            
            var randomPoint3d = center + new Vector3(randomPoint.x, 0, randomPoint.y) * range;

            var toPoint = randomPoint3d - transform.position;
            // The wall is searched along the straight step from the crab itself, not from center.
            var wallPoint = CheckWallInStep(toPoint);
        
            if (wallPoint == Vector3.zero) {
                result = randomPoint3d;

                // A result is written, but false is returned when the agent is disabled, so
                // callers skip SetDestination.
                return agent.enabled;
            } else if ((wallPoint - toPoint.normalized).magnitude > 5) {
                
                result = wallPoint - toPoint.normalized;

                return agent.enabled;
            }
        }

        // When no candidate works out, the result is Vector3.zero and false.
        result = Vector3.zero;
        return false;
    }
	

	public override bool checkIfHasStamina(int some){

		// Lowers stamina and clamps it at 0, and the method returns true in every case.
		Stamina -= some;
	    Stamina = Mathf.Clamp(Stamina, 0, Parameters.MaxStamina);
		return true;
	}
	
	/// <summary>
	/// Empty override: staying inside a trigger has no effect on this crab.
	/// </summary>
	public override void OnTriggerStay(Collider collider)
	{
	}

    private void UpdateAnimator()
    {
        // Pushes the State flags into the Animator; called from LateUpdate and, after death, from
        // Update.
        m_Animator.SetBool("IsShocked",State.IsShocked );
        m_Animator.SetBool("IfFrost",State.IfFrost );
        m_Animator.SetBool("MeleeAttacking",State.MeleeAttacking );
        m_Animator.SetBool("isDead",State.isDead );
        m_Animator.SetBool("onTerritory",State.onTerritory );
        m_Animator.SetBool("isAfterAttack",State.isAfterAttack );
        m_Animator.SetInteger("ComboNum",State.ComboNum );

        m_Animator.SetBool("IsStanned",State.IsStanned);
        m_Animator.SetBool("Running",State.ifRun );
    }


    void OnEnable()
    {
        
        if (State.isDead) {
            // Advances the Animator by one second, so a re-enabled dead crab jumps ahead to its
            // death state.
            m_Animator.Update(1);

            return;
        }
    }
    

    public override void Reboot()
    {
        
        // Runs before the null check, so pooled spawns are cleared even when State is missing.
        var _enemyes = poolForEnemyes.GetComponentsInChildren<EnemyControllerBase>();
        foreach (var _enemy in _enemyes) {
            Destroy(_enemy.gameObject);
        }

        if (State == null) {
            return;
        }
        
        base.Reboot();
	    State.ifInShield = true;
        _EnemyMelee.EnableLayerSort(true);


        agent.enabled = true;
		isDead = false;
		State.isDead = false;
		
		ImpulseForce = Vector3.zero;
		
		agent.ResetPath();
		State.Initialize();
        
		State.ifInShield = true;
	    shieldColor = 0;

        bodyColor = -1;

        
       
        

		agent.speed = Parameters.Speed;

	    // The jump hold is set first, then StartIdleWait parks the crab; EndIdleWait later
	    // replaces the timer with 1.
	    DoAfterJumpTimer();
	    StartIdleWait();

	    RemoveBufs();
	}

	public void DoAfterJumpTimer() {
		AfterJumpTimer = AfterJumpTime;
	}

	public override void spawnSomeOnJump() {
		
		DoAfterJumpTimer();
		// Zeroing the velocity together with the hold timer keeps the landing from carrying
		// momentum.
		agent.velocity = Vector3.zero;
		
		var groundPos = transform.position;

		// The effect spawns at ground level below the crab.
		groundPos.y = 0;
		Instantiate(jumpSpawnObj, groundPos, new Quaternion(0,0,0,0));
		
		SoundManager.Instance.PlaySoundByName("snd_BombGrounded", transform.position);

		// Half the landings during a retreat pick a new random target.
		if(State.AIStatus == "BackFromPlayer" && UnityEngine.Random.value<0.5f){
			GoToRandom();
		}

	}


	public override void ShieldRestore()
	{
		var groundPos = transform.position;
		groundPos.y = 0;
        // Spawned under poolForEnemyes so that Reboot can destroy it, and counted by the room as
        // an enemy.
        Instantiate(ShieldUpSpawnObj, groundPos, new Quaternion(0, 0, 0, 0),poolForEnemyes.transform);
        GameManager.Instance.roomManager.AddEnemy();
    }


    public override bool CheckReactionOnHit()
    {
        // Every hit gets a reaction.
        return true;
    }

    /// <summary>
    /// addImpulse, addImpulseFromEnemy, flipIf and flip are empty here, so knockback (including
    /// TimerBomb's) and sprite flipping do nothing for this crab, and the flip calls in Start and
    /// Update have no effect.
    /// </summary>
    public override void addImpulse(Vector3 someVec) {
        
    }
    
    public override void addImpulseFromEnemy(Vector3 someVec, float attackNum, float someKickPower = 0)
    {

    }
    public override void flipIf(bool some)
    {
    }
    public override void flip()
    {
    }


    public override IEnumerator ChangeDeathColor()
    {
        float time = 0;
        // Over 2.2 s the sprite eases toward light grey, each frame closing deltaTime * 2 of the
        // remaining gap, about 3% at 60 fps.
        while (2.2f>time)
        {
            time += Time.deltaTime;
            spriteRenderer.color = Color.Lerp(spriteRenderer.color, new Color(0.8f,0.8f,0.8f), Time.deltaTime * 2);
            yield return 0;
        }
    }
}
