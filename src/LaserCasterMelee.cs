/*
 * Runs the laser enemy's attack cycle. Melee starts an attack only when no combo is running, and
 * StartAttack arms changeAttackSideTimer. When that timer runs out, Update re-aims the enemy and
 * spawns the warning effect. HitStartEvent then aims and shows the beam, and Update ends the
 * attack once LaserTime has passed. All attack flags are shared through _AIcontroller.State, and
 * Magic is the beam object that is shown and hidden.
 */
using UnityEngine;

public class LaserCasterMelee : EnemyMeleeBase
{
	public GameObject SpawnEffect;
	public GameObject Magic;
	public GameObject MagicPrepare;
	private int comboNum;

	public int staminaCost = 30;
	public float LaserTime = 2;
	private float LaserTimer;
	private bool ifLaser = false;
	private float PrepareToAttackTimer = 0;
	Animator _animator;
	private int laserRotateSide = 1;
	private bool canPressBut = true;
	private Vector3 _newPosition = Vector3.zero;
	// Use this for initialization
	public override void Awake()
	{
		base.Awake();
		_animator = GetComponent<Animator>();
		// The controller is looked up on the parent object, so this component must sit on a child
		// of the enemy.
		_AIcontroller = transform.parent.gameObject.GetComponent<EnemyControllerBase>();
	}

	public override void Start()
	{
		// Hides the beam so it is inactive until HitStartEvent shows it.
		disableAllZones();
	}
	public override void Melee()
	{
		// comboNum stays above zero until stopCombo, so repeated Melee calls cannot restart an
		// attack that is already running.
		if (comboNum == 0)
		{
			disableAllZones();
			StartAttack();
		}
	}
	private void AddShakeEvent()
	{

	}
	private void AddStep()
	{

	}
	private void HitStartEvent()
	{
		// A negative timer stops Update's countdown block, so the warning does not fire again
		// while the beam is on.
		changeAttackSideTimer = -1;
		LaserWeapon laser = Magic.GetComponent<LaserWeapon>();
		laser.RotateBullet(_AIcontroller._direction);
		Magic.SetActive(true);
		ifLaser = true;
		SoundManager.Instance.PlaySoundByName("snd_LaserHeadAttack", transform.position);
	}
	private void HitEndEvent()
	{
		disableAllZones();
	}
	private void endOfCut()
	{
		canPressBut = false;
		stopCombo();
		_AIcontroller.AfterAttack();
	}
	private void getUp()
	{
		// A frozen enemy keeps its stun and shock flags.
		if (_AIcontroller.State.IfFrost)
			return;
		_AIcontroller.State.IsStanned = false;
		_AIcontroller.State.IsShocked = false;
	}

	private void spawned()
	{
		if (SpawnEffect != null)
		{
			Instantiate(SpawnEffect, transform.parent.transform.position, new Quaternion(0f, 0f, 0f, 0f));

			// The spawn sound is skipped when AIStatus is "OnTerritory", and IsSpawned is set even
			// when there is no SpawnEffect.
			if (_AIcontroller.State.AIStatus != "OnTerritory")
			{
				SoundManager.Instance.PlaySoundByName("snd_Spawn", transform.position);
			}
		}
		_AIcontroller.State.IsSpawned = true;
	}

	public override void stopAttackTimer()
	{
		if (_AIcontroller.State.MeleeAttacking && !_AIcontroller.State.IsShocked)
		{
			return;
		}
	}
	public override void startAttackTimer()
	{
		if (_AIcontroller.State.MeleeAttacking)
		{
			return;
		}
		_AIcontroller.State.IsPreparingToAttack = true;
	}

	private void changeDirection()
	{
		_AIcontroller.GetDirection();
		_AIcontroller.flip();
	}
	public override void Update()
	{
		base.Update();

		// The countdown runs only while the timer is zero or above. For example, with
		// changeAttackSideAfter of 0.5, the first frame that takes it below zero re-aims once, and
		// after that the block stays idle.
		if (_AIcontroller.State.MeleeAttacking && changeAttackSideTimer >= 0)
		{
			changeAttackSideTimer -= Time.deltaTime;
			if (changeAttackSideTimer < 0)
			{
				changeDirection();
				GameObject MagicPrepareObj = Instantiate(MagicPrepare, transform.parent.transform.position, new Quaternion(0f, 0f, 0f, 0f));
				// Vector3.Angle returns an unsigned angle from 0 to 180, so it is negated when z
				// is positive. For example, a direction of (0,0,1) gives -90.
				float TargetAngle = Vector3.Angle(new Vector3(1, 0, 0), _AIcontroller._direction);
				if (_AIcontroller._direction.z > 0)
				{
					TargetAngle = -TargetAngle;
				}
				MagicPrepareObj.transform.Rotate(90, TargetAngle + 90, 0);
				SoundManager.Instance.PlaySoundByName("snd_LaserHeadPreAttack", transform.position);
			}
		}


		if (ifLaser)
		{
			// The comparison is strict, so the beam stays on for slightly longer than LaserTime.
			// The timer resets for the next shot.
			if (LaserTimer > LaserTime)
			{
				ifLaser = false;
				endOfCut();
				LaserTimer = 0;
			}
			else
			{
				LaserTimer += Time.deltaTime;
			}
		}
	}

	public override void LateUpdate()
	{

	}
	public override void StartAttack()
	{
		_AIcontroller.State.MeleeAttacking = true;
		_AIcontroller.checkIfHasStamina(staminaCost);
		comboNum++;
		_AIcontroller.State.ComboNum = comboNum;
		
		changeAttackSideTimer = changeAttackSideAfter;
	}
	public override void stopCombo()
	{
		_AIcontroller.State.IsPreparingToAttack = false;
		_AIcontroller.State.MeleeAttacking = false;
		comboNum = 0;
		_AIcontroller.State.ComboNum = 0;
		disableAllZones();
	}

	public override void resetAttackState()
	{
		stopCombo();
		canPressBut = true;
		_AIcontroller.State.IsPreparingToAttack = false;
		PrepareToAttackTimer = 0;
		ifLaser = false;
		LaserTimer = 0;
	}
	public override void disableAllZones()
	{
		Magic.SetActive(false);
	}
}
