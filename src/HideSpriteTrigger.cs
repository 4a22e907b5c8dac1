/*
 * On the first entry by a collider on a masked layer, calls the player's HideAll with ifHide
 * through GameManager. Later entries are ignored.
 */
using UnityEngine;

public class HideSpriteTrigger : MonoBehaviour
{
    public bool ifHide = true;
    private bool ifUsed;
    public LayerMask CollisionMask;

    void Start () {

    }

    public void OnTriggerEnter(Collider collider)
    {
        if( ifUsed ) return;

        if ((CollisionMask.value & 1 << collider.gameObject.layer) == 0){
            return;
        }

        ifUsed = true;

        GameManager.Instance.Player.HideAll(ifHide);
    }
}
