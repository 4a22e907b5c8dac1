/*
 * Moves a grid-snapped stone that is launched by green (colour 1) attacks. A hit starts a short
 * slow-motion aiming phase in which GameManager's free target vector picks one of four axis
 * directions, shown by a cursor. The stone then slides that way until a wall raycast stops it, and
 * it snaps back to the 2.56-unit grid. While sliding it can hurt and push a player collider once.
 * The flags go from ifTargeting to ifMove and ifHurt and back to ifUsable.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class StoneGarpun : HitObject
{
    private Vector3 basePos;

	private bool ifMove = false;
	private bool ifTargeting = false;
	private bool ifHurt = false;
    private float speedBase;

	public LayerMask CollisionWallMask;
	public LayerMask CollisionMask;
	private Vector3 TargetVector;
	private GameObject TargetCursorObj = null;
	public GameObject TargetCursor;
	float TargetAngle = 0;
	public GameObject CatchEffect;

	public float speed = 3;
	public float speedKoef = 0.9f;
	public float pushPower = 3;

	public float LastHitObject { get; set; }

	// Use this for initialization
	public void Start()
	{
		speedBase = speed;
		basePos = transform.position;
		// Snaps to the nearest 2.56 cell by adding half a cell and truncating, for example x = 3.0
		// gives (int)(4.28 / 2.56) = 1, so x becomes 2.56. Height is forced to 0.
		transform.position = new Vector3(2.56f * (int)((transform.position.x + 1.28f) / 2.56f), 0, 2.56f * (int)((transform.position.z + 1.28f) / 2.56f));
	}
	
	// Update is called once per frame
	void Update () {
		if (ifTargeting)
		{
			MoveTargetCursor(Set4SideVector(GameManager.Instance.FreeTargetVector.normalized));
		}
		if (ifMove)
		{
			Vector3 TargetVectorMove = TargetVector * speed * Time.deltaTime;

			// The probe is 1.3 units along the motion, which is longer than the 0.85 minimum in
			// CheckWallInStep, so the ray reaches 1.3 ahead.
			Vector3 wallPoint = CheckWallInStep(TargetVectorMove.normalized * 1.3f);
			if(wallPoint != Vector3.zero) {
				// The stone stops 1.25 units short of the wall hit, then snaps to the grid and
				// becomes hittable again.
				transform.position = wallPoint - TargetVectorMove.normalized * 1.25f;
				transform.position = new Vector3(2.56f * (int)((transform.position.x + 1.28f) / 2.56f), 0, 2.56f * (int)((transform.position.z + 1.28f) / 2.56f));
				ifMove = false;
				ifTargeting = false;
				ifUsable = true;
				ifHurt = false;
                speed = speedBase;
            } else {
				transform.position += new Vector3(TargetVectorMove.x, 0, TargetVectorMove.z);
			}
		}
	}

	/// <summary>
	/// A z of ±0.5 or more wins and zeroes x. Otherwise x goes to ±1 when it is beyond ±0.5, and z
	/// is zeroed. For example (0.6, 0, 0.8) becomes (0, 0, 1) and (0.9, 0, 0.44) becomes (1, 0, 0).
	/// A zero vector stays zero, and MoveTargetCursor ignores it.
	/// </summary>
	Vector3 Set4SideVector(Vector3 someVec)
	{
		Vector3 retVec = someVec;
		if (retVec.z >= 0.5f)
		{
			retVec.z = 1;
		}
		else if(retVec.z <= -0.5f)
		{
			retVec.z = -1;
		}
		if (retVec.z != 1 && retVec.z != -1)
		{
			if (retVec.x > 0.5f)
			{
				retVec.x = 1;
			}
			else if(retVec.x < -0.5f)
			{
				retVec.x = -1;
			}
			retVec.z = 0;
		}
		else
		{
			retVec.x = 0;
		}
		return retVec;
	}

	public override bool TakeDamage(int damage, float attackNum, float _stanTime, int someIntColor, bool ifFrost = false)
	{
		if (ifMove)
		{
			return false;
		}
		if (ifTargeting)
		{
			return false;
		}
		if (!ifUsable)
		{
			return false;
		}
		if (someIntColor != 1)
		{
			return false;
		}


		// Контролл случаев многократного нанесения урона
		if (LastHitObject != attackNum)
		{
			LastHitObject = attackNum;
		}
		else
		{
			return false;
		}
		DoSomeWhenHit();
		return true;
	}

	public void DoSomeWhenHit()
	{
		// An existing cursor means aiming is already under way.
		if (TargetCursorObj != null)
		{
			return;
		}
		ifUsable = false;
		// The camera follows only the stone while the player aims, and EndSlowMo gives it back to
		// the player.
		GameManager.Instance.Camera.RemoveAllCameraTargets();
		GameManager.Instance.Camera.AddCameraTarget(gameObject.transform, 1, 1, 0, new Vector2());

		
		ifTargeting = true;
		GameManager.Instance.StartTimeSlow(0.3f, 0.2f);
		StartCoroutine(EndSlowMo(0.3f));
		AddTargetCursor();
		// The offset is normalized first, so the larger axis wins: an offset of (3,0,1) from the
		// player becomes (1,0,0).
		MoveTargetCursor(Set4SideVector((transform.position - GameManager.Instance.Player.transform.position).normalized));
	}

	/// <summary>
	/// After the delay, aiming ends, the cursor is removed and the slide starts in the last chosen
	/// TargetVector.
	/// </summary>
	IEnumerator EndSlowMo(float someFloat)
	{
		yield return new WaitForSeconds(someFloat);
		ifTargeting = false;
		if (TargetCursorObj != null)
		{
			Destroy(TargetCursorObj);
		}
		ifMove = true;
		ifHurt = true;
		GameManager.Instance.Camera.RemoveCameraTarget(transform, 0.5f);
		GameManager.Instance.Camera.AddCameraTarget(GameManager.Instance.Player.transform, 1, 1, 0, new Vector2());
	}

	public void AddTargetCursor()
	{
		// Defaults the direction to +x, which stays in place if the later direction given to
		// MoveTargetCursor is zero.
		TargetVector = Vector3.right;
		TargetCursorObj = Instantiate(TargetCursor, TargetVector, new Quaternion(0, 0, 0, 0));
		TargetCursorObj.transform.parent = transform;
		Instantiate(CatchEffect, transform.position, new Quaternion(0, 0, 0, 0));
		// Resetting the local position after parenting centres the cursor on the stone.
		TargetCursorObj.transform.localPosition = Vector3.zero;
	}

	public void MoveTargetCursor(Vector3 someVec)
	{
		if (someVec == Vector3.zero)
		{
			return;
		}
		TargetVector = someVec;
		TargetVector.y = 0;

		// Vector3.Angle returns 0 to 180 degrees, so the sign is taken from z, for example (0, 0,
		// -1) gives -90.
		TargetAngle = Vector3.Angle(new Vector3(1, 0, 0), TargetVector);
		if (TargetVector.z < 0)
		{
			TargetAngle = -TargetAngle;
		}

		TargetCursorObj.transform.rotation = new Quaternion(0,0,0,0);
		// The 90-degree turn on x lays the cursor flat, and the z turn points it along
		// TargetVector.
		TargetCursorObj.transform.Rotate(90, 0, TargetAngle);
	}

	private Vector3 CheckWallInStep(Vector3 someVec)
	{
		RaycastHit hit;
		
		float MaxMagn = 0.75f + 0.1f;
        if (someVec.magnitude > MaxMagn) MaxMagn = someVec.magnitude;

		if (Physics.Raycast(transform.position + Vector3.up * 0.2f, someVec, out hit, MaxMagn, CollisionWallMask.value))
		{
			return hit.point;
		}

		return Vector3.zero;
	}

	public void OnTriggerEnter(Collider collider)
	{


		// Damage is possible only during a slide with ifHurt still set, and ifHurt is cleared on
		// the first player hit.
		if (ifUsable)
		{
			return;
		}
		if (!ifMove)
		{
			return;
		}
		if (!ifHurt)
		{
			return;
		}
		if ((CollisionMask.value & (1 << collider.gameObject.layer)) == 0)
		{
			return;
		}
		HealthPlayer playerHealth = collider.gameObject.GetComponent<HealthPlayer>();
		if (playerHealth == null)
		{
			return;
		}
		ifHurt = false;
		playerHealth.TakeDamage(20, UnityEngine.Random.value, 0.5f, -1);
		// The push is the motion direction rotated 90 degrees about y and scaled by pushPower, for
		// example motion along +x pushes toward -z.
		GameManager.Instance.Player.addImpulseFromEnemy(Quaternion.Euler(0, 90, 0) * TargetVector.normalized * pushPower,UnityEngine.Random.value);
	}
}
