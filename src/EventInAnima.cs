/*
 * Forwards a named event from an animation call to EventManager.
 */
using UnityEngine;

public class EventInAnima : MonoBehaviour
{
    private void doEvent(string some){
		EventManager.TriggerEvent(some);
	}
}
