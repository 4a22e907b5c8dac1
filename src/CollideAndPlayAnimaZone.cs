/*
 * Trigger zone that fires once for objects on CollisionMask layers: it clears the player's
 * dialogue-zone flag and, when ActionAnimaName is set, raises that animator bool and "InDialog"
 * and starts a conversation centred on this transform.
 */
using UnityEngine;

public class CollideAndPlayAnimaZone : MonoBehaviour
{
    public LayerMask CollisionMask;
    public string ActionAnimaName = string.Empty;
    public bool inUse;

    public virtual void OnTriggerEnter(Collider collider)
    {
        // Bit test on the layer: an object on layer 8 needs bit 256 set in the mask to pass.
        if ((CollisionMask.value & (1 << collider.gameObject.layer)) == 0) { return; }

        //и проверка неактивности само зоны
        if (inUse) { return; }

        GameManager.Instance.Player.BehaviorState.InDialogueZone = false;

        // Nothing in this class clears inUse, so later entries return early.
        inUse = true;

        if (ActionAnimaName != string.Empty)
        {
            GameManager.Instance.Player.m_Animator.SetBool(ActionAnimaName, true);
            GameManager.Instance.Player.m_Animator.SetBool("InDialog", true);
            GameManager.Instance.Player.OnConversationStart(transform); // тут идет запуск диалога с центром в указанном трансформе
        }


    }
}
