/*
 * When a collider on a CollisionMask layer enters the trigger, GUIManager adds or removes the shop
 * for this object's parent.
 */
using UnityEngine;
using PixelCrushers.DialogueSystem;

//связан с GUIManager
public class Npc_Trader : MonoBehaviour
{
    public LayerMask CollisionMask;

    public virtual void OnTriggerEnter(Collider collider)
    {
        if ((CollisionMask.value & (1 << collider.gameObject.layer)) == 0)
        {
            return;
        }

        GUIManager.Instance.AddRemoveShop(gameObject.transform.parent.gameObject);
    }
}
