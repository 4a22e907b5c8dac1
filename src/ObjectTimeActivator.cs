/*
 * Hides ObjectToEnable at start. The first masked collider to enter starts a countdown of
 * timeToEnable seconds, after which the object is shown and this trigger deactivates itself, so
 * the countdown completes only once.
 */
using UnityEngine;

public class ObjectTimeActivator : MonoBehaviour
{
    public GameObject ObjectToEnable;
    public float timeToEnable = 30f;
    private bool ifUsed;
    public LayerMask CollisionMask;

    void Start ()
	{
		ObjectToEnable.SetActive( false );
        ifUsed = false;
    }

    public void OnTriggerEnter(Collider collider)
    {
        if( ifUsed ) return;

        if ((CollisionMask.value & 1 << collider.gameObject.layer) == 0){
            return;
        }

        ifUsed = true;
    }

    void Update()
    {
        if(!ifUsed) return;
        timeToEnable -= Time.deltaTime;
        if(timeToEnable < 0){
            ObjectToEnable.SetActive(true);
            this.gameObject.SetActive(false);
        }
    }
}
