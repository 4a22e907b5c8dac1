using UnityEngine;

/// <summary>
/// Exit of an abyss room. The player walking in sets the kind of the next room and starts the fade;
/// when the screen is dark GameManager.ActionAfterFadeIn changes the room.
/// </summary>
public class ExitDoorAbbys : MonoBehaviour
{
	public LayerMask CollisionMask;
	public NextAbbysEnum nextAbbys;

	public void OnTriggerEnter(Collider collider)
	{
		if ((CollisionMask.value & (1 << collider.gameObject.layer)) == 0)
		{
			return;
		}
		if (collider.gameObject.GetComponent(typeof(HealthPlayer)) == null)
		{
			return;
		}
		// The player stands still through the fade; the new room releases it.
		GameManager.Instance.Player.OnConversationStart(transform);
		AbbysManager.Instance.SetNextAbbys(nextAbbys);
		GameManager.Instance.TeleportWithFadeInOutAbbys();
	}
}
