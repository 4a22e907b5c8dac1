/*
 * When a collider on a CollisionMask layer enters this trigger, it raises ZoneEvent and teleports
 * the player to just beside secondPortal on the x axis, keeping the player's y and z.
 */
using UnityEngine;
using UnityEngine.UI;

public class EnterPortal : MonoBehaviour {

    public string ZoneEvent;

    public LayerMask CollisionMask;

    public GameObject secondPortal;

    void OnTriggerEnter(Collider collider){

        //Filter out all but player
        if ((CollisionMask.value & (1 << collider.gameObject.layer)) == 0)
        {
            return;
        }

        EventManager.TriggerEvent(ZoneEvent);
        // The offset points away from this portal: with this portal at x=2 and secondPortal at
        // x=10 the player lands at x=11; if instead this portal is at x=12, the player lands at
        // x=9.
        if (transform.position.x < secondPortal.transform.position.x)
		{
		GameManager.Instance.Player.transform.position = new Vector3( secondPortal.transform.position.x +1, GameManager.Instance.Player.transform.position.y,GameManager.Instance.Player.transform.position.z);
		}
		else
		{
		GameManager.Instance.Player.transform.position = new Vector3( secondPortal.transform.position.x -1, GameManager.Instance.Player.transform.position.y,GameManager.Instance.Player.transform.position.z);
		
		}
    }
	
	
	
	
	
}
