/*
 * A flying enemy that moves by direct NavMeshAgent.Move calls rather than pathfinding, and drops
 * an attack through its melee component on a fixed timer. Update does nothing until the player is
 * within 20 units and the spawn has finished. The state machine is blocked while stunned, shocked
 * or taking damage. Movement either curves by a turning heading or goes straight with wall
 * deflection. LateUpdate separately applies and decays ImpulseForce knockback and pushes the state
 * flags to the Animator.
 */
using UnityEngine;
public class RandomFlyEnemy : EnemyControllerBase 
{
	[Space(10)]
	public float _distanceX;
	public float _distanceZ;
	
	public float FireTime = 1;
	
	private float FireTimer;
	
	public bool ifCurveMove;
	public float changeDirectTime = 2;
	private float changeDirectTimer;
	private float _rot;
	private int side = 1;
	private float speed = 1;
	private float randomCount;
	public bool ifInView {get;set;}
	
	// Use this for initialization
	public override void Awake () 
	{
		ifInView = false;
		base.Awake();
		// The AIState component must be on the same object, and it is initialized here before
		// Start runs. IsSpawned stays false until the melee component's spawned callback sets it.
		State = GetComponent<AIState>();
		agent = GetComponent<UnityEngine.AI.NavMeshAgent>();
		State.Initialize();
		State.AIStatus = "GoToAttack";
		
		State.IsSpawned = false;
		// With zero agent speed, the agent never follows a path on its own. All motion comes from
		// agent.Move.
		agent.speed = 0;
		
	}
	public override void Start()
	{
		base.Start();
		Physics.IgnoreCollision(GameManager.Instance.Player.GetComponent<CapsuleCollider>(), this.GetComponent<CapsuleCollider>());

		target = GameManager.Instance.Player.transform;
		if (ifCurveMove)
		{   
			if (Random.value<0.5f)
				side = -side;
			// Curve mode picks a random turning side, a speed of 0.9 to 1.2 times Parameters.Speed
			// and a turn rate of 48 to 78 degrees per second.
			speed = Parameters.Speed * Random.Range(0.9f, 1.2f);
			_rot = 60* Random.Range(0.8f, 1.3f);
			_direction = Quaternion.Euler(0, UnityEngine.Random.Range(0,360),0) * Vector3.right;
			changeDirectTimer= changeDirectTime;
		}
		else
		{
			SetRandomDirection();
			flip();
			DoFireTimer();
		}
	}
	
	private void SetRandomDirection()
	{
		_direction = Quaternion.Euler(0, UnityEngine.Random.Range(0,360),0) * Vector3.right;
	}
	
	// Update is called once per frame
	public override void LateUpdate () 
	{
		if (isPaused)
			return;
		
		if (!agent.enabled)
		return;
		if (!ifInView)
			return;
		 
		//старый двиг.копирка, без оного растут ноги и от удара вылетает кверху
		var frameScale = Time.deltaTime/0.01656635f;
		agent.Move(ImpulseForce*frameScale);
		if (State.IsStanned)
		{
			// While stunned, knockback loses 10% per reference step. Otherwise it keeps
			// ImpulseForceKoef of itself per step; for example, a value of 0.9 shrinks (10,0,0) to
			// (9,0,0) after one step.
			ImpulseForce.x*=1-0.1f*frameScale;
			ImpulseForce.z*=1-0.1f*frameScale;
			flipIf(ImpulseForce.x<0);
		}
		else
		{
			ImpulseForce.x*=1-(1-ImpulseForceKoef)*frameScale;
			ImpulseForce.z*=1-(1-ImpulseForceKoef)*frameScale;
		}
		UpdateAnimator();
	}
	
	public override void DoDeath()
	{
		if (isDead)
			return;
		
		_EnemyMelee.resetAttackState();
		State.ToDeathStates();
		isDead = true;
		State.isDead = true;
		RemoveBufs();
		
		GameManager.Instance.roomManager.RemoveEnemy(this);
		GetComponent<CapsuleCollider>().enabled=false;
		RemoveColor();
	}
	
	public override void GetDemage()
	{
		m_Animator.SetTrigger("IsGettingDemage");
		
	}
	
	
	public void DoFireTimer()
	{
		FireTimer = FireTime;
	}
	
	
	// Update is called once per frame
	public override void Update () 
	{
		if (isPaused)
			return;
		
		if (isDead)
				return;
		
		randomCount-=Time.deltaTime;
		// randomCount starts at 0, so the first Update checks distance at once. After that the
		// check repeats every 2 seconds while far away and every 0.3 seconds while near.
		if (randomCount<0)
		{
			if ((GameManager.Instance.Player.transform.position - this.transform.position).magnitude>20)
			{
				ifInView = false;
				randomCount = 2;
				return;
			}
			else
			{
				ifInView = true;
				randomCount = 0.3f;
			}
		}
		else if (!ifInView)
			return;
		
		State.ifRun = false;
		base.Update();
		if (isDead)
			return;
		if (State.IsStanned || State.IsShocked || State.IsGettingDemage || !State.IsSpawned)
		{
			agent.ResetPath();
			return;
		}
			
		_distanceX = (target.position- transform.position).x;
		_distanceZ = (target.position- transform.position).z;
		
		// Every FireTime seconds the melee component's Melee is called. For RandomFlyMelee, that
		// drops a bomb.
		if (FireTimer>0)
		{
			FireTimer-=Time.deltaTime;
		}
		else
		{
			FireTimer = FireTime;
			_EnemyMelee.Melee();
		}
		if (State.AIStatus=="GoToAttack")
		{
			State.ifRun = true;
			//тут мы выбираем в какую сторону пойдет враг. 
			if (ifCurveMove)
			{
				
				changeDirectTimer-=Time.deltaTime;
				if (changeDirectTimer<0)
				{
					changeDirectTimer = changeDirectTime * Random.Range(1,1.5f);
					side = -side;
					if (Random.value<0.3f)
						side = -side;
					_rot = 60 * Random.Range(0.5f,1.3f);
				}
				
				// The heading turns _rot degrees per second toward side. When a wall is 0.3 ahead,
				// it turns three times as fast that frame instead of reflecting.
				_direction = Quaternion.Euler(0,_rot*side*Time.deltaTime,0) * _direction;
				var wallNormal = CheckWallInStep_normal(_direction*0.3f);
				if (wallNormal != Vector3.zero)
					_direction = Quaternion.Euler(0, _rot*side*Time.deltaTime*3, 0) * _direction;
				agent.Move (_direction * speed*Time.deltaTime);
				flip();
				// This return skips the IsStanned reset at the end of the method. That reset runs
				// only on the straight path or when AIStatus is not GoToAttack.
				return;
			}
			else
			{
				var wallNormal = CheckWallInStep_normal(_direction*0.3f);
				if (wallNormal!=Vector3.zero)
					_direction =  (_direction+wallNormal+wallNormal).normalized;
				agent.Move (_direction * Parameters.Speed*Time.deltaTime);
				flip();
			}
		}
		State.IsStanned = false;
	}
	
	
	public override bool RandomPoint(Vector3 center, float range, out Vector3 result) {

		//вычисляем рандомную точку на расстоянии range с центром center. 
		// +-- пробуем несколько раз. если плохо найдет - вернет Vector3.zero
		for (int i = 0; i < 30; i++) 
		{
			// There are up to 30 tries. Each sample must land within 1 unit of the NavMesh. If all
			// tries fail, the method returns false with Vector3.zero.
			Vector3 randomPoint = center + Random.insideUnitSphere * range; //рандомный вектор от центра с длиной range
			UnityEngine.AI.NavMeshHit hit;
			if (UnityEngine.AI.NavMesh.SamplePosition(randomPoint, out hit, 1.0f, UnityEngine.AI.NavMesh.AllAreas)) 
			{
				result = hit.position;
				return true;
			}
		}
		
		result = Vector3.zero;
		return false;
	}
	
	void UpdateAnimator()         
	{
		m_Animator.SetBool("IsShocked", State.IsShocked);
		m_Animator.SetBool("MeleeAttacking", State.MeleeAttacking);
		m_Animator.SetBool("isDead", State.isDead);
		m_Animator.SetBool("isAfterAttack", State.isAfterAttack);
		m_Animator.SetInteger("ComboNum", State.ComboNum);
		m_Animator.SetBool("IsStanned", State.IsStanned);
		m_Animator.SetBool("Running", State.ifRun);
		m_Animator.SetBool("isSpawned", State.IsSpawned);

	}
	
	public override void Reboot()
	{
		// Nothing is reset for an enemy whose state is missing or that has not finished spawning.
		if (State == null)
			return;
		if (!State.IsSpawned)
			return;
		
		
		base.Reboot();
		isDead = false;
		State.isDead = false;
		GetComponent<CapsuleCollider>().enabled = true;
		((RandomFlyMelee)_EnemyMelee).Reboot();
		ImpulseForce = Vector3.zero;
		DoFireTimer();
		State.AIStatus = "GoToAttack";
		RemoveBufs();
	}
}
