/*
 * When triggered, sends openDoorFromPuzzle with true to the assigned door object; Reboot does
 * nothing.
 */
using UnityEngine;

public class OpenDoorAfterDeath : MonoBehaviour, ActionAfter {

	public GameObject doorToOpen;

	void Start () {
	
	}

	public void DoIt()
	{
		doorToOpen.SendMessage("openDoorFromPuzzle",	true);
	}

	public void Reboot()
	{
	}

}
