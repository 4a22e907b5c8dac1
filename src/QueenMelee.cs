/*
 * A laser attack cycle for the Queen enemy. Melee starts a cycle only when no combo is running.
 * StartAttack arms changeAttackSideTimer, and when it expires in Update, the enemy faces its
 * target and creates an oriented warning effect. HitStartEvent then aims and enables the Magic
 * laser and stops the warning timer. Update sweeps the laser until LaserTime passes, then endOfCut
 * resets the combo and calls AfterAttack, which makes Melee accept the next cycle.
 */
using UnityEngine;

public class QueenMelee : EnemyMeleeBase
{
	private bool canPressBut=true;
	public GameObject SpawnEffect;
	public GameObject Magic;
	public GameObject MagicPrepare;
	public int staminaCost = 30;
	private int comboNum;
	public float LaserTime = 2;
	private float LaserTimer;
	private bool ifLaser;
	private int laserRotateSide = 1;

	private float PrepareToAttackTimer;
	private Animator _animator;
	private Vector3 _newPosition = Vector3.zero;
	// Use this for initialization

	
	public override void Awake()
	{
		base.Awake ();
		_animator = GetComponent<Animator>();
		_AIcontroller = transform.parent.gameObject.GetComponent<EnemyControllerBase>();
	}
	public override void Start()
	{
		// The laser object starts hidden, so it only appears after HitStartEvent.
		disableAllZones();
	}

	public override void Melee()
	{
		if (comboNum == 0)
		{
			disableAllZones();
			StartAttack();
			
		}
	}
	void AddShakeEvent()
	{}
	
	
	void AddStep()
	{
	}
	
	void HitStartEvent()
	{
		// Setting the timer to -1 keeps the warning effect in Update from firing again during the
		// laser.
		changeAttackSideTimer = -1;
		var laser = Magic.GetComponent<LaserWeapon>();
		laser.RotateBullet(_AIcontroller._direction);
		Magic.SetActive(true);
		ifLaser = true;
		SoundManager.Instance.PlaySoundByName("snd_LaserHeadAttack", transform.position );
		// The sweep direction alternates on each laser attack.
		laserRotateSide = -laserRotateSide;
	}
	
	void HitEndEvent()
	{
		disableAllZones();
	}
	
	
	void endOfCut()
	{
		canPressBut = false;
		
		stopComboAfterDeath();
		_AIcontroller.AfterAttack();
	}

	void getUp()
	{
		if (_AIcontroller.State.IfFrost)
			return;
		
		_AIcontroller.State.IsStanned = false;
		_AIcontroller.State.IsShocked = false;
	}
	
	void spawned()
	{
		if (SpawnEffect!=null)
		{
			Instantiate (SpawnEffect, 
			             _AIcontroller.transform.position ,
			             new Quaternion(0.0f, 0.0f, 0.0f, 0.0f)
			             );
			SoundManager.Instance.PlaySoundByName("snd_Spawn", transform.position);
		}
		_AIcontroller.State.IsSpawned = true;

	}

	public override void stopAttackTimer()
	{
		if (_AIcontroller.State.MeleeAttacking && !_AIcontroller.State.IsShocked)
			return;
	}
	
	public override void startAttackTimer()
	{
		if (_AIcontroller.State.MeleeAttacking)
			return;
		
		_AIcontroller.State.IsPreparingToAttack = true;
	}

	void changeDirection()
	{
		_AIcontroller.GetDirection();
		_AIcontroller.flip();
	}

	public override void Update () 
	{
		base.Update();
		// The timer only counts down while it is non-negative, so the warning runs once per
		// StartAttack.
		if (_AIcontroller.State.MeleeAttacking && changeAttackSideTimer>=0)
		{
			changeAttackSideTimer -=Time.deltaTime;
			if (changeAttackSideTimer < 0)
			{
				changeDirection();
				var magicPrepare = Instantiate (MagicPrepare, 
				         _AIcontroller.transform.position ,
				         new Quaternion(0.0f, 0.0f, 0.0f, 0.0f)
				         );

				// Vector3.Angle is unsigned, so the sign comes from z. For example, direction
				// (0,0,1) gives 90, negated to -90, for a Y rotation of 0. Direction (0,0,-1)
				// gives 90, for a Y rotation of 180.
				float angle = Vector3.Angle(new Vector3(1, 0, 0),_AIcontroller._direction);
				if (_AIcontroller._direction.z > 0)
					angle = -angle;
				magicPrepare.transform.Rotate(90, angle+90, 0);
				SoundManager.Instance.PlaySoundByName("snd_LaserHeadPreAttack", transform.position );
			}
		}
		if (ifLaser)
		{
			// The laser turns 10 degrees per second, so the default LaserTime of 2 sweeps about 20
			// degrees.
			Magic.transform.Rotate(0,laserRotateSide * Time.deltaTime*10, 0);
			if (LaserTimer>LaserTime)
			{
				// ifLaser is cleared before endOfCut, so the sweep ends exactly once. LaserTimer
				// is then reset for the next attack.
				ifLaser = false; 
				endOfCut();
				LaserTimer = 0;
			}
			else
			LaserTimer+=Time.deltaTime;
		}
	}

	public override void LateUpdate()
	{

	}
	
	
	public override void StartAttack()
	{
	
		// Starting doing something.
		_AIcontroller.State.MeleeAttacking = true;
		_AIcontroller.checkIfHasStamina(staminaCost);
		// comboNum only ever goes from 0 to 1 here, because Melee calls this only when it is 0.
		comboNum ++;
		
		_AIcontroller.State.ComboNum = comboNum;
		
      	changeAttackSideTimer = changeAttackSideAfter;
	}
	
	public override void stopCombo()
	{
		return;

	}
	
	public void stopComboAfterDeath()
	{	
		_AIcontroller.State.IsPreparingToAttack = false;
		_AIcontroller.State.MeleeAttacking = false;
		comboNum = 0;
		_AIcontroller.State.ComboNum = 0;
		disableAllZones();
	}
	
	public override void resetAttackState()
	{
		stopComboAfterDeath();
		canPressBut = true;
		_AIcontroller.State.IsPreparingToAttack = false;
		PrepareToAttackTimer = 0;
	}
	
	public override void disableAllZones()
	{
		Magic.SetActive(false);
	}

}
