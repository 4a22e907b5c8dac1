/*
 * A column that rises on UpIt, becoming solid and enabling its nav mesh obstacle. Any hit lowers
 * it again, makes it a trigger and calls UseIt(true) on every linked PeakForBoss. LateUpdate
 * pushes the rise state to the animator each frame.
 */
using UnityEngine;

public class ColonnaForTrap : MGHitObject, CanTakeDamage {

	public PeakForBoss[] targets;

	Collider capCollider;
	UnityEngine.AI.NavMeshObstacle navMesh;
	int upState;

	void Awake()
	{
		capCollider = GetComponent<CapsuleCollider>();
		capCollider.isTrigger = true;
		navMesh = GetComponent<UnityEngine.AI.NavMeshObstacle>();
		navMesh.enabled = false;
	}
	
	void LateUpdate()
	{
		anima.SetInteger("stateUP", upState);
	}

	public void UpIt()
	{
		upState = 1;

		capCollider.isTrigger = false;
		navMesh.enabled = true;
	}

	public override bool TakeDamage (int damage, float attackNum, float _stanTime, int someIntColor, bool ifFrost=false) 
	{
		foreach (var t in targets) 
		{
			t.UseIt(true);
		}

		// -1 marks lowered, which differs from 0, the state before the first rise.
		upState = -1;

		capCollider.isTrigger = true;
		navMesh.enabled = false;

		return true;
	}

	public override bool TakeDamageBg (int damage, float attackNum, bool ifShowNumber = false) 
	{
		return false;
	}

	public void ResetAllStates () 
	{
		
	}
}
