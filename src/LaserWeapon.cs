/*
 * Implements the laser beam's hitbox. RotateBullet aims it along a horizontal direction, keeps
 * that direction normalized in velosity for knockback, and rolls one RandomNum that is passed with
 * every hit from this shot. It also shrinks the beam so it ends at the first wall. OnTriggerEnter
 * skips colliders outside CollisionMask and the Owner. It then damages and pushes the player,
 * pushes a MovingObject, or damages a usable HitObject.
 */
using UnityEngine;

public class LaserWeapon : MonoBehaviour {
	public LayerMask CollisionMask;
	public LayerMask CollisionWallMask;
	[Header("уровн и затраты")][Space(5)]
	public int Damage;
	public int attackNum;
	
	[Header("движение игрока при ударе")][Space(10)]
	public float RushFrontForce;

	[Header("дрожание камеры")][Space(5)]
	public float SlashPower;

	[Space(10)]
	public GameObject SlashEffect;
	public GameObject HitEffect;
	public GameObject DustEffect;
	public GameObject Owner;
	private float RandomNum;
	public float TargetAngle = 0;

	public int StaminaCost = 15;

	[Header("щокирует врага на время")]
    public float ShockTime = 0.1f;
	[Header("отталкивание врага ударом")]
    public float KnockBackForce = 10f;
	
	public Vector3 velosity = Vector3.zero;
	

	public void RotateBullet(Vector3 someVec){
		velosity = someVec.normalized;
		// The unsigned angle is negated when z is positive so the Y rotation follows the
		// direction. The same method is used for the warning effect.
		TargetAngle = Vector3.Angle(new Vector3(1, 0, 0), someVec);
		if (someVec.z > 0)
		{
			TargetAngle = -TargetAngle;
		}
		transform.rotation = new Quaternion(0f, 0f, 0f, 0f);
		transform.Rotate(0, TargetAngle, 0);
		SetRandomNum();
		transform.localScale = Vector3.one;
		Vector3 wallPos = CheckWall(velosity);
		if (wallPos != Vector3.zero)
		{
			// The X scale is the wall distance over the 10-unit ray range. For example, a wall 4
			// units away gives 0.4, and with no wall the scale stays 1.
			transform.localScale = new Vector3((wallPos-transform.position).magnitude/10, 1, 1);
		}
	}
	public virtual Vector3 CheckWall(Vector3 someVec)
	{
		Debug.DrawLine(transform.position + Vector3.up * 0.2f, transform.position + Vector3.up * 0.2f + someVec * 10);
		RaycastHit hit;
		// The ray starts 0.2 above the beam's origin and reaches 10 units.
		if (Physics.Raycast(transform.position + Vector3.up * 0.2f, someVec, out hit, 10, CollisionWallMask.value))
			return hit.point;
		// Vector3.zero serves as the "no wall" result.
		return Vector3.zero;
	}
	public void SetRandomNum()
	{
		RandomNum = Random.value;
    }

	public virtual void OnTriggerEnter(Collider collider)
	{
		// Shifting 1 by the layer number gives that layer's bit, and a collider whose bit is not
		// in CollisionMask is skipped.
		if ((CollisionMask.value & (1 << (collider.gameObject.layer))) == 0)
			return;
		bool compareOwner = collider.gameObject == Owner;
		if (compareOwner) return;
		HealthPlayer player = (HealthPlayer)collider.gameObject.GetComponent(typeof(HealthPlayer));
		if (player != null)
		{
			float _Forse = Mathf.Sign(gameObject.transform.parent.transform.localScale.x);
			// Knockback and the hit effect apply only when TakeDamage reports a hit. There is no
			// return here, so the player's collider is still checked for MovingObject and
			// HitObject.
			if (player.TakeDamage(Damage, RandomNum, ShockTime, -1, false))
			{
				PlayerCotroller playerController = collider.gameObject.GetComponent<PlayerCotroller>();
				playerController.addImpulseFromEnemy(velosity * KnockBackForce, RandomNum); 
				if (HitEffect != null)
				{
					Instantiate(HitEffect, collider.gameObject.transform.position + Vector3.up * 1, transform.rotation);
				}
			}
		}


		MovingObject _MovingObject = (MovingObject)collider.gameObject.GetComponent(typeof(MovingObject));
		if (_MovingObject != null)
		{
			// Movable objects get 0.02 of the push. For example, a KnockBackForce of 10 gives an
			// impulse of 0.2.
			_MovingObject.addImpulse(velosity * KnockBackForce*0.02f, RandomNum);
            if (HitEffect != null)
            {
                Instantiate(HitEffect, collider.gameObject.transform.position + Vector3.up * 1, transform.rotation);
            }

            return;
		}

		HitObject _HitObject = (HitObject)collider.gameObject.GetComponent(typeof(HitObject));
		
		if (_HitObject != null && _HitObject.ifUsable)
		{
			if (_HitObject.TakeDamage(Damage, RandomNum, ShockTime, 0, false))
			{
			}
			return;
		}
	}
}
