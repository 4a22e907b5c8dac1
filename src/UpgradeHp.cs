/*
 * A pickup that grants an HP upgrade through the game manager and then destroys itself.
 */
using UnityEngine;

public class UpgradeHp : UpgradeBase {

	public override void PickUp()
	{
		GameManager.Instance.AddUpgradeHP();
		
		Destroy(gameObject);
	}
}
