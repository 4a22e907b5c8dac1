/*
 * Raises ZoneEvent when a collider on a CollisionMask layer enters this trigger, then deactivates
 * the trigger's object.
 */
using UnityEngine;
using UnityEngine.UI;

public class EnterDialoge : MonoBehaviour {

    public string ZoneEvent;

    public LayerMask CollisionMask;

    void OnTriggerEnter(Collider collider){

        //Filter out all but player
        if ((CollisionMask.value & (1 << collider.gameObject.layer)) == 0)
        {
            return;
        }

        EventManager.TriggerEvent(ZoneEvent);
        // Deactivating the object stops it from raising the event again.
        gameObject.SetActive(false);
    }
}
