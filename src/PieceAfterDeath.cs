/*
 * Spawns a copy of the inherited spawnObj at this object's position, keeping the prefab's own
 * rotation.
 */
using UnityEngine;

public class PieceAfterDeath : ActionAfterDeath, ActionAfter {

	public override void DoIt()
	{
		Object.Instantiate(spawnObj, transform.position,	spawnObj.transform.rotation);
	}

}
