/*
 * Sets the listed objects to ifDeactivate at start, then flips every one of them, once, when a
 * collider on a masked layer enters.
 */
using UnityEngine;

public class ActivateObjsOnTrigger : MonoBehaviour
{
    public bool ifDeactivate;
    public GameObject[] objectsToActivate;
    public LayerMask CollisionMask;
    public bool ifUsed;

    void Start () {

		foreach( GameObject target in objectsToActivate ) {
			target.SetActive( ifDeactivate );
		}
    }

    public virtual void OnTriggerEnter(Collider collider)
    {
        if( ifUsed ) return;

        // Shifting 1 by the layer picks that layer's bit, so layer 8 tests bit 256; a zero result
        // means the layer is not in the mask.
        if ((CollisionMask.value & 1 << collider.gameObject.layer) == 0){
            return;
        }

        ifUsed = true;

        foreach( GameObject target in objectsToActivate ) {
            target.SetActive( !ifDeactivate );
        }
    }
}
