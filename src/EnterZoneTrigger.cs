/*
 * Starts a room fight once: the first masked collider carrying PlayerCotroller triggers StartZone
 * on this object's DreamRoomManager, and on ShahmatRules when one is present. After that the
 * trigger stays blocked until Reboot.
 */
using UnityEngine;

public class EnterZoneTrigger : MonoBehaviour
{
	public LayerMask CollisionMask;
	private bool ifUsed;
	private bool ifShahmat;
	public GameObject objectToMessage;

	private void Awake()
	{
		if (gameObject.GetComponent<ShahmatRules>() != null)
		{
			ifShahmat = true;
		}
	}

	public void OnTriggerEnter(Collider collider)
	{
		if (ifUsed)
		{
			return;
		}

		//PLAYER CHECK
		if ((CollisionMask.value & (1 << collider.gameObject.layer)) == 0)
		{
			return;
		}
		PlayerCotroller player = collider.gameObject.GetComponent<PlayerCotroller>();
		if (player != null)
		{
			gameObject.GetComponent<DreamRoomManager>().StartZone();
			if (ifShahmat)
			{
				gameObject.GetComponent<ShahmatRules>().StartZone();
			}
			ifUsed = true;
		}

		// Sent for any masked collider while the trigger is still unused, whether or not it is the
		// player.
		if (objectToMessage != null)
		{
			objectToMessage.SendMessage("StartAll");
		}
	}

	public void Reboot()
	{
		ifUsed = false;
	}
}
