/*
 * A wandering hazard that damages the player on contact and dies when its health runs out. Update
 * first gates itself on distance to the player, then deals contact damage on a timer, then steers.
 * Steering swings the heading back and forth, is pulled back inside a radius of 3 around the spawn
 * point, and deflects off walls found by CheckWallInStep_normal. Both damage entry points share
 * one hit-id check, and DoDeath runs every ActionAfter component before the object is destroyed.
 */
using UnityEngine;

public class PopCorn : HitObject, CanTakeDamage {
	public LayerMask CollisionWallMask;
	private float LastHitObject;
	public int CurrentHealth;
	private Vector3 _direction;
	public int MaxHealth{get;set;}

	private bool isDead;
	private bool isPaused;
	private float changeDirectTimer;
	public float changeDirectTime = 2;
	private int side = 1;
	private float speed = 1;
	private float _rot;
	private bool ifInView;
	private float randomCount = 2;
	private float RandomNum;
	public int Damage;
	private float fireTime = 0.5f;
	private float fireTimer = 0.5f;
	private Vector3 basePoint;
	// Use this for initialization
	void Start () {
		// A random start between 0 and 2 seconds staggers the first distance check across many
		// instances.
		randomCount = Random.value*2;
		ifUsable = true;
		// MaxHealth is taken from the inspector value of CurrentHealth, so CurrentHealth must be
		// set before play.
		MaxHealth = CurrentHealth;
		Physics.IgnoreCollision(GameManager.Instance.Player.GetComponent<CapsuleCollider>(), this.GetComponent<CapsuleCollider>());
		_direction = Quaternion.Euler(0, Random.Range(0,360),0) * Vector3.right;
		changeDirectTimer= changeDirectTime;
		basePoint = this.transform.position;
		anima.Update(Random.value);
	}
	void Update () {
	if (isPaused)
			return;
		if (isDead)
			return;

		randomCount-=Time.deltaTime;
		// The distance check is throttled: every 2 seconds while farther than 20 units, and every
		// 0.3 seconds while near. Between checks, an out-of-view instance skips all work.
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
		else
			if (!ifInView)
				return;
		fireTimer-=Time.deltaTime;
		// Every fireTime (0.5) seconds, a player closer than 0.5 units takes Damage. Each hit gets
		// a fresh random value as its attack id.
		if (fireTimer<0)
		{
			if (Vector3.Distance(GameManager.Instance.Player.transform.position, transform.position)<0.5f)
			{
				RandomNum = Random.value;
				GameManager.Instance.Player._HealthPlayer.TakeDamageBg(Damage, RandomNum);
			}
			fireTimer=fireTime;
		}
		changeDirectTimer-=Time.deltaTime;
		if (changeDirectTimer<0)
		{
			changeDirectTimer = changeDirectTime * Random.Range(1,1.3f);
			side = -side;
			_rot = 1 * Random.Range(1, 1.4f);
			speed = 1 * Random.Range(0.9f, 1.3f);
		}
		
		// The turn is _rot*side degrees per frame and is not scaled by deltaTime, so the turn rate
		// depends on frame rate.
		_direction = Quaternion.Euler(0, _rot*side,0) * _direction;
		var toHome = basePoint-this.transform.position;
		// This is a leash. Once the object is more than 3 units from basePoint, it heads straight
		// back and gets new turn and speed values.
		if (toHome.magnitude>3)
		{
			_direction = toHome.normalized;
			side = -side;
			_rot = 1 * Random.Range(1, 1.4f);
			speed = 1 * Random.Range(0.9f, 1.3f);
			changeDirectTimer = changeDirectTime * Random.Range(1,1.3f);
		}
		var wallNormal = CheckWallInStep_normal(_direction*0.3f);
		if (wallNormal!=Vector3.zero)
		{
			// Adding the wall normal twice bends the heading away from the wall. For example,
			// heading (1,0,0) into a wall with normal (0,0,-1) gives (1,0,-2), which normalizes to
			// about (0.45,0,-0.89). A head-on normal (-1,0,0) reverses the heading.
			_direction =  (_direction+wallNormal+wallNormal).normalized;
			_rot = 1 * Random.Range(1, 1.4f);
			speed = 1 * Random.Range(0.9f, 1.3f);
		}
		transform.position += _direction*speed*Time.deltaTime;
	}
	
	
	public override bool TakeDamage(int damage, float attackNum, float _stanTime, int someIntColor, bool ifFrost = false)
	{   
		// A hit with the same attackNum as the previous one is ignored and returns false, so one
		// attack landing on several frames counts only once.
		if (LastHitObject!=attackNum)
			LastHitObject=attackNum;
		else
			return false;

		CurrentHealth-=damage;
		
		if (CurrentHealth<=0)
		{
			CurrentHealth=0;
			DoDeath();
			return true;
		}
		return true;
	}

	public override bool TakeDamageBg(int damage, float attackNum, bool ifShowNumber = false)
	{
			if (LastHitObject!=attackNum)
			LastHitObject=attackNum;
		else
			return false;

		CurrentHealth-=damage;
		
		if (CurrentHealth<=0)
		{
			CurrentHealth=0;
			DoDeath();
			return true;
		}
		return true;
	}
	void DoDeath()
	{
		if (isDead)
			return;
		isDead = true;
		ActionAfterDeath();
		Destroy(this.gameObject);
	}
	
	public void ActionAfterDeath()
	{
		var actions = this.GetComponents<ActionAfter>();
		foreach (var action in actions)
			action.DoIt();
	}
	
	public virtual Vector3 CheckWallInStep_normal(Vector3 someVec)
	{
		// The ray starts 0.2 above the pivot and is only as long as someVec. A return of
		// Vector3.zero means no wall was hit.
		Debug.DrawLine(transform.position + Vector3.up*0.2f, transform.position + Vector3.up*0.2f + someVec);
		RaycastHit hit;
		if (Physics.Raycast(this.transform.position+Vector3.up * 0.2f, someVec, out hit, someVec.magnitude, CollisionWallMask.value))	
		{
			return hit.normal;
		}
		return Vector3.zero;
	}
	
	
}
