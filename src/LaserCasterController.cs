/*
 * Drives a melee enemy through a string-keyed state machine held in State.AIStatus. OutOfPlayer
 * roams to escape points, GoToAttack closes in once stamina passes 50, Attack hands off to
 * _EnemyMelee, BackFromPlayer circles away, and ToTerritory/OnTerritory bring a territory enemy
 * back to basePos. Update chooses each state's movement and sets NavMeshAgent destinations, while
 * LateUpdate applies and decays knockback and pushes State flags to the Animator. SwitchStatus is
 * the one place where states change, and it may also set facing or a destination. IsWaitingToStart
 * together with WaitingToStartTimer inserts pauses between states.
 */
using UnityEngine;
using UnityEngine.AI;

public class LaserCasterController : EnemyControllerBase
{
	/// <summary>
	/// Copied from State.AIStatus on each Update and not read anywhere else in this class.
	/// </summary>
	public string NowState;

	/// <summary>
	/// Stamina fills over time up to Parameters.MaxStamina and never drops below 0. Once it is
	/// above 50 an approach starts, and checkIfHasStamina spends it.
	/// </summary>
	[Space(10)]

	public float Stamina;

	/// <summary>
	/// distanceVec is the flat offset to the player as of the last Update, and DoManualAttack reads
	/// it.
	/// </summary>
	[Space(10)]

	Vector3 distanceVec;

	/// <summary>
	/// Player position minus enemy position, so a positive _distanceX means the player is on the +x
	/// side.
	/// </summary>
	public float _distanceX;
	public float _distanceZ;
	public float _distanceEnemy;

	/// <summary>
	/// WaitingToStartTimer counts seconds while IsWaitingToStart is set and is zeroed when a pause
	/// ends. BackFromPlayerTimer counts time spent backing off and is compared with
	/// Parameters.GoAroundTimer.
	/// </summary>
	float WaitingToStartTimer;
	float BackFromPlayerTimer;

	/// <summary>
	/// Initializes State before anything reads it and starts out roaming. While IsSpawned is false,
	/// Update only clears the path.
	/// </summary>
	public override void Awake()
	{
		base.Awake();

		agent = GetComponent<NavMeshAgent>();

		State.Initialize();

		State.AIStatus = "OutOfPlayer";

		agent.speed = Parameters.Speed;

		State.IsSpawned = false;
	}

	public override void Start()
	{
		base.Start();

		// The placed x scale sets the first facing, with a positive scale giving a negative
		// _direction.x. Scale is then reset to one before flip applies the facing.
		_direction = new Vector2(-transform.localScale.x, 0);
		transform.localScale = Vector3.one;

		flip();

		// The player's and the enemy's capsules never collide with each other.
		UnityEngine.Physics.IgnoreCollision(GameManager.Instance.Player.GetComponent<CapsuleCollider>(), GetComponent<CapsuleCollider>());
	}

	public override void LateUpdate()
	{
		if (isPaused)
			return;

		if (!agent.enabled)
			return;

		// frameScale is frame time divided by a fixed reference step, so per-frame factors scale with frame
		// length. For a frame exactly that long, frameScale is 1.
		float frameScale = Time.deltaTime / 0.01656635f;

		// Knockback is applied through the agent rather than the transform.
		agent.Move(ImpulseForce * frameScale);
		// While stunned the impulse keeps 90% per reference step, and the enemy turns to face
		// along the sideways slide.
		if (State.IsStanned)
		{
			ImpulseForce.x *= 1 - 0.1f * frameScale;
			ImpulseForce.z *= 1 - 0.1f * frameScale;
			flipIf(ImpulseForce.x < 0);
		}
		else
		{
			// Otherwise ImpulseForceKoef is the fraction kept per reference step. For example, 0.8
			// with frameScale = 1 multiplies the force by 0.8 each frame.
			ImpulseForce.x *= 1 - (1 - ImpulseForceKoef) * frameScale;
			ImpulseForce.z *= 1 - (1 - ImpulseForceKoef) * frameScale;
		}

		// Once the push falls under 0.1, the kick counts as finished.
		if (Mathf.Abs(ImpulseForce.magnitude) < 0.1f) ifKicked = false;

		UpdateAnimator();
	}

	public override void DoDeath()
	{
		// A second call returns here, so the part spawn, room removal and sound happen once.
		if (isDead) return;



		// The leftover part is pushed directly away from the player.
		if (Parameters.PartAfterDeath != null)
		{
			GameObject nowPart = Instantiate(Parameters.PartAfterDeath, transform.position, transform.rotation);
			nowPart.transform.parent = transform.parent;

			nowPart.GetComponent<EnemyPart>().addForce((transform.position - GameManager.Instance.Player.transform.position).normalized);
		}

		RemoveBufs();
		_EnemyMelee.resetAttackState();

		// The path is cleared while the agent is still enabled. Disabling the agent then makes
		// LateUpdate return early.
		agent.ResetPath();
		agent.enabled = false;

		isDead = true;
		State.isDead = true;

		GameManager.Instance.roomManager.RemoveEnemy(this);

		GetComponent<CapsuleCollider>().enabled = false;

		SoundManager.Instance.PlaySoundByName("snd_LaserHeadDeath", transform.position);

		base.DoDeath();

		_EnemyMelee.EnableLayerSort(false);
	}

	public override void GetDemage()
	{
		// A hit taken mid-attack cancels the attack by dropping to OutOfPlayer with the pause flag
		// set, which the waiting block turns into a 0.4 s recovery.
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

		// A dead enemy skips all AI but keeps forcing death states and animator flags every frame.
		if (isDead)
		{
			_EnemyMelee.resetAttackState();
			State.ToDeathStates();
			UpdateAnimator();
			return;
		}

		base.Update();
		// base.Update can kill the enemy, so death is checked again.
		if (isDead)
			return;

		NowState = this.State.AIStatus;

		_distanceX = (GameManager.Instance.Player.transform.position - this.transform.position).x;
		_distanceZ = (GameManager.Instance.Player.transform.position - this.transform.position).z;
		distanceVec = new Vector3(_distanceX, 0, _distanceZ);

		// Any disabling condition, including an attack in progress, stops the path and skips the
		// AI for this frame.
		if (State.IsStanned || State.IsShocked || State.IsGettingDemage || !State.IsSpawned || State.MeleeAttacking)
		{
			agent.ResetPath();
			return;
		}

		if (State.MeleeAttacking)
		{
			State.ifRun = false;
			agent.ResetPath();
			return;
		}

		// onTerritory stays true only while idling at home, where the animator reads it.
		State.onTerritory = false;

		if (State.AIStatus == "OnTerritory")
		{
			float preDist = (GameManager.Instance.Player.transform.position - transform.position).magnitude;
			if (preDist < distanceTar)
			{
				SwitchStatus("OutOfPlayer");
				return;
			}
			State.onTerritory = true;

			return;
		}

		// Walks back to basePos and switches to idle within 1 unit. A player coming within
		// distanceTar interrupts the walk.
		if (State.AIStatus == "ToTerritory")
		{
			float preDist = (GameManager.Instance.Player.transform.position - transform.position).magnitude;
			if (preDist < distanceTar)
			{
				SwitchStatus("OutOfPlayer");
				return;
			}

			agent.SetDestination(basePos);

			State.ifRun = true;
			if ((basePos - transform.position).magnitude < 1.0f)
			{
				SwitchStatus("OnTerritory");
				agent.ResetPath();
				return;
			}


			_direction = agent.velocity;
			flip();

			return;
		}

		// followTimer counts down while the player is beyond distanceBase. Once it passes zero, it
		// is reset to 4 s and the enemy heads home. Coming back closer does not reset it.
		if (ifTerritoryEnemy)
		{
			float preDist = (GameManager.Instance.Player.transform.position - transform.position).magnitude;
			if (preDist > distanceBase)
			{
				if (followTimer < 0.0f)
				{
					followTimer = 4.0f;
					SwitchStatus("ToTerritory");
					return;
				}
				else followTimer -= Time.deltaTime; 	//отсчет на уход в базу
			}
		}

		float frameScale = Time.deltaTime / 0.01656635f;

		// Stamina regenerates only outside dashes and attacks. For example, StaminaRegenSpeed 0.5
		// with frameScale = 1 adds 0.5 per frame, so starting from 0 it passes 50 after 101 frames.
		if (!State.Dashing && !State.MeleeAttacking)
		{
			Stamina += Parameters.StaminaRegenSpeed * frameScale;
			Stamina = Mathf.Clamp(Stamina, 0.0f, Parameters.MaxStamina);

			if (State.AIStatus != "Attack" && State.AIStatus != "GoToAttack")
			{
				if (Stamina > 50)
				{
					State.IsWaitingToStart = true;
					SwitchStatus("GoToAttack");
				}
			}
		}

		// In GoToAttack this pause does not return early, so the enemy keeps approaching while it
		// waits. The limit is rerolled each frame at 0.8 to 1.2 times PrepareTo_Go_AttackTimer.
		if (State.IsWaitingToStart)
		{
			WaitingToStartTimer += Time.deltaTime;
			if (State.AIStatus == "GoToAttack")
			{
				if (WaitingToStartTimer > Parameters.PrepareTo_Go_AttackTimer * Random.Range(0.8f, 1.2f))
				{
					State.IsWaitingToStart = false;
					WaitingToStartTimer = 0;
					if (Stamina > 50 && !State.IsWaitingToStart)
					{
						SwitchStatus("GoToAttack");
					}

					State.isAfterAttack = false;
				}
			}
			else if (State.AIStatus == "Attack")
			{
				// The swing is held back until PrepareToAttackTimer has passed, and returning here
				// skips the Attack branch below.
				if (WaitingToStartTimer > Parameters.PrepareToAttackTimer)
				{
					State.IsWaitingToStart = false;
					WaitingToStartTimer = 0;
				}
				return;
			}
			else if (State.AIStatus == "OutOfPlayer" || State.AIStatus == "BackFromPlayer")
			{
				State.isAfterAttack = true;
				if (WaitingToStartTimer > 0.4f)
				{
					State.isAfterAttack = false;
					State.IsWaitingToStart = false;
					WaitingToStartTimer = 0;
					SwitchStatus("OutOfPlayer");
				}
				return;
			}
		}

		State.IsStanned = false;

		// The run flag is cleared here, and each moving branch sets it again.
		State.ifRun = false;

		// When the path is complete and within 0.1 of its end, DestOutOfPlayer picks a new escape
		// point or starts backing off.
		if (State.AIStatus == "OutOfPlayer")
		{
			float distanceToTarget = agent.remainingDistance;
			if (distanceToTarget != Mathf.Infinity && agent.pathStatus == NavMeshPathStatus.PathComplete && distanceToTarget < 0.1f)
			{
				DestOutOfPlayer(); // way is over
			}

			State.ifRun = true;
			_direction = agent.velocity;
			flip();
		}
		else if (State.AIStatus == "GoToAttack")
		{
			// Aims 0.30 to the near side of the player on x. With _distanceX > 0 the target is the
			// player's x minus 0.30.
			Vector3 optimalPoint = new Vector3(0.30f, 0, 0f);
			if (_distanceX > 0) optimalPoint = new Vector3(-0.30f, 0, 0f);
			agent.SetDestination(GameManager.Instance.Player.transform.position + optimalPoint);

			State.ifRun = true;

			// The attack range is a box half as deep in z. For example, DistanceToAttack 2 needs
			// |x| < 2 and |z| < 1.
			if (Mathf.Abs(_distanceX) < Parameters.DistanceToAttack && Mathf.Abs(_distanceZ) < Parameters.DistanceToAttack * 0.5f)
			{
				SwitchStatus("Attack");
				State.IsWaitingToStart = true;
				WaitingToStartTimer = 0;

				agent.ResetPath();

				return;
			}

			_direction = agent.velocity;
			flip();
		}
		else if (State.AIStatus == "Attack")
		{
			// Setting MeleeAttacking makes later frames return early at the disabling check until
			// the flag is cleared.
			State.MeleeAttacking = true;
			_EnemyMelee.Melee();
		}
		else if (State.AIStatus == "BackFromPlayer")
		{
			// While backing off, stamina above 50 and the same range box turn the enemy straight
			// back into an attack.
			if (Stamina > 50 && Mathf.Abs(_distanceX) < Parameters.DistanceToAttack & Mathf.Abs(_distanceZ) < Parameters.DistanceToAttack * 0.5f)
			{
				// Rescales the regen speed stored on Parameters by 0.7 to 1.2, and the result
				// carries over to later attacks.
				Parameters.StaminaRegenSpeed = Parameters.StaminaRegenSpeed * Random.Range(0.7f, 1.2f);

				SwitchStatus("Attack");
				State.IsWaitingToStart = true;

				agent.ResetPath();

				return;
			}

			State.ifRun = true;

			float distanceToTarget = agent.remainingDistance;
			// Called every frame, but a new circling point is chosen only once agetDestTimer,
			// counted down below, has run out.
			DestBackFromPlayer();

			BackFromPlayerTimer += Time.deltaTime;

			agetDestTimer -= Time.deltaTime;

			// With canMoveBack the enemy keeps facing the player while moving away. Otherwise it
			// faces the way it moves.
			if (Parameters.canMoveBack)
			{
				flipIf(_distanceX > 0);
			}
			else
			{
				_direction = agent.velocity;
				flip();
			}
		}
	}

	/// <summary>
	/// Forces an attack from outside the AI loop. It applies only to a spawned, living,
	/// non-territory enemy within DistanceToAttack of the player, using the flat distance from the
	/// last Update.
	/// </summary>
	public void DoManualAttack()
	{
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

	/// <summary>
	/// Returns to roaming with IsWaitingToStart set, which Update turns into the 0.4 s after-attack
	/// pause.
	/// </summary>
	public override void AfterAttack()
	{
		SwitchStatus("OutOfPlayer");
		State.isAfterAttack = false;
		State.IsWaitingToStart = true;
	}

	/// <summary>
	/// Unknown names fall through to default and leave the state unchanged.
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
				// On entering Attack the enemy faces the player, flattened to the ground plane.
				_direction = (GameManager.Instance.Player.transform.position - transform.position).normalized;
				_direction.y = 0;
				State.AIStatus = "Attack";
				break;
			case "BackFromPlayer":
				State.AIStatus = "BackFromPlayer";
				// Picks a circling side, restarts the go-around window and sets a destination at
				// once.
				State.RandomSide();
				//установление времени
				BackFromPlayerTimer = 0f;
				DestBackFromPlayer();
				break;
			case "ToTerritory":
				State.AIStatus = "ToTerritory";
				break;
			case "OnTerritory":
				// Resets the state flags and advances the animator by a random 0 to 1 s.
				State.ToDefaultStates();
				State.onTerritory = true;
				State.ifRun = false;
				State.AIStatus = "OnTerritory";
				m_Animator.Update(Random.value);
				break;
			default:
				break;
		}
	}

	/// <summary>
	/// With fewer than two escape points the enemy backs off instead. Otherwise a randomly chosen
	/// escape point becomes the destination.
	/// </summary>
	public override void DestOutOfPlayer()
	{
		if (GameManager.Instance.roomManager.AI_escapePoints.Length <= 1)
		{
			SwitchStatus("BackFromPlayer");
			return;
		}

		agent.SetDestination(GameManager.Instance.roomManager.AI_escapePoints[Random.Range(0,
		GameManager.Instance.roomManager.AI_escapePoints.Length)].position);
	}
	/// <summary>
	/// Builds an offset pointing away from the player, about DistanceForFollow long (0.8 to 1.2
	/// times). Inside the GoAroundTimer window it may switch to a support attack and, at most every
	/// 0.5 s, rotates the offset. If CheckWallInStep returns a point, the destination is one unit
	/// back from that point along the offset. Past the window the timer restarts.
	/// </summary>
	public override void DestBackFromPlayer()
	{
		Vector3 fleeDirection = ((-GameManager.Instance.Player.transform.position + transform.position).normalized) * (Parameters.DistanceForFollow * Random.Range(0.8f, 1.2f));
		Vector3 desiredTargetPosition = ((-GameManager.Instance.Player.transform.position + transform.position).normalized) * (Parameters.DistanceForFollow * Random.Range(0.8f, 1.2f));

		fleeDirection.y = 0;

		if (BackFromPlayerTimer < Parameters.GoAroundTimer)
		{
			// The chance is rolled on every call inside the window, including calls that the 0.5 s
			// throttle then stops.
			if (Parameters.supportAttackChance > 0 && Random.value < Parameters.supportAttackChance)
			{
				SwitchStatus("Attack");
				State.IsWaitingToStart = true;

				agent.ResetPath();

				return;
			}

			if (agetDestTimer > 0.0f)  //при агентеТаймере идет короткое время после вызова !!! //вынужденная остановка
			{
				return;
			}

			agetDestTimer = 0.5f ;



			// For example, Random.value 0.4 gives 30 degrees, multiplied by State.GoAroundSide.
			desiredTargetPosition = Quaternion.Euler(0, (Random.value * 25 + 20) * State.GoAroundSide, 0) * fleeDirection;

			if (CheckWall(desiredTargetPosition)) // else if shoot to wall
			{
				desiredTargetPosition = Quaternion.Euler(0, (Random.value * 25 + 20) * State.GoAroundSide, 0) * fleeDirection;
			}

			Vector3 pointJumpOut = CheckWallInStep(desiredTargetPosition);
			if (pointJumpOut != Vector3.zero && this.agent.enabled == true)
			{
				agent.SetDestination(pointJumpOut - desiredTargetPosition.normalized);

				return;
			}
		}
		else if (BackFromPlayerTimer > Parameters.GoAroundTimer)
		{
			BackFromPlayerTimer = 0;
		}

		// The offset is measured from the player, so the destination lies that far from the
		// player.
		Vector3 bestPosition = GameManager.Instance.Player.transform.position + desiredTargetPosition;
		if (this.agent.enabled == true) agent.SetDestination(bestPosition);
	}

	/// <summary>
	/// Tries up to 30 random points within range of center, each snapped to the NavMesh within 1
	/// unit. If all fail it returns false with Vector3.zero.
	/// </summary>
	public override bool RandomPoint(Vector3 center, float range, out Vector3 result)
	{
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

	/// <summary>
	/// Spends stamina, clamping at 0, and returns true regardless of how much is left.
	/// </summary>
	public override bool checkIfHasStamina(int some)
	{
		Stamina -= some;
		Stamina = Mathf.Clamp(Stamina, 0.0f, Parameters.MaxStamina);

		return true;
	}

	/// <summary>
	/// Replaces the base trigger handling with nothing.
	/// </summary>
	public override void OnTriggerStay(Collider collider)
	{
	}

	private void UpdateAnimator()
	{
		m_Animator.SetBool("IsShocked", State.IsShocked);
		m_Animator.SetBool("MeleeAttacking", State.MeleeAttacking);
		m_Animator.SetBool("isDead", State.isDead);
		m_Animator.SetBool("onTerritory", State.onTerritory);
		m_Animator.SetBool("isAfterAttack", State.isAfterAttack);
		m_Animator.SetInteger("ComboNum", State.ComboNum);

		m_Animator.SetBool("IsStanned", State.IsStanned);

		// An enemy with zero speed never shows the running animation.
		if (Parameters.Speed == 0)
			m_Animator.SetBool("Running", false);
		else
			m_Animator.SetBool("Running", State.ifRun);

		m_Animator.SetBool("IfFrost", State.IfFrost);
	}

	/// <summary>
	/// A dead enemy that is re-enabled has its animator advanced by one second, which moves the
	/// death animation on.
	/// </summary>
	private void OnEnable()
	{
		if (State.isDead)
		{
			m_Animator.Update(1);
			return;
		}
	}

	/// <summary>
	/// Revives only a spawned enemy. It reverses DoDeath's sorting, agent, flag and collider
	/// changes and clears buffs.
	/// </summary>
	public override void Reboot()
	{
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

	/// <summary>
	/// Always reacts to hits.
	/// </summary>
	public override bool CheckReactionOnHit()
	{
		return true;
	}
}
