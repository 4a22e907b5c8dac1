/*
 * Instantiates the inherited spawnObj where this object stands, using the prefab's rotation rather
 * than this object's.
 */
using UnityEngine;

public class SpawnAfterDeath : ActionAfterDeath, ActionAfter {

	public override void DoIt()
	{
		Object.Instantiate(spawnObj, transform.position, spawnObj.transform.rotation);
	}
}
