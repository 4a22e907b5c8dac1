/*
 * Spawns upgradeObj with the prefab's rotation at spawnPos, a separate Transform, not this object;
 * Reboot does nothing.
 */
using UnityEngine;

public class UpgradeAfterDeath : MonoBehaviour, ActionAfter {
	public GameObject upgradeObj;
	public Transform spawnPos;

	void Start () {
	
	}

	public void DoIt()
	{
		Object.Instantiate(upgradeObj,spawnPos.position,	upgradeObj.transform.rotation);
	}

	public void Reboot()
	{
	}
}
