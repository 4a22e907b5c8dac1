/*
 * Turns the owner into a pass-through remnant. DoIt makes the collider a trigger, disables the nav
 * mesh obstacle, hides the art and shows spawnObj, and Reboot undoes each of these steps.
 */
using UnityEngine;

public class DisableAfterDeath : ActionAfterDeath, ActionAfter {
	public Collider		someCollider;
	public UnityEngine.AI.NavMeshObstacle	someNavMesh;
	public GameObject	someArt;
	
	public override void DoIt(){
		someCollider.isTrigger = true;
		someNavMesh.enabled = false;
		someArt.SetActive( false );
		spawnObj.SetActive( true );
	}
	
	public override void Reboot(){
		someCollider.isTrigger		= false;
		someNavMesh.enabled 		= true;
		someArt.SetActive( true );
		spawnObj.SetActive( false );
	}
}
