/*
 * Interaction point for the upgrade screen. A collider on an allowed layer registers it with the
 * game manager and shows the icon; leaving unregisters it, hides the icon and clears inUse. DoIt
 * opens the screen once per visit, because inUse blocks repeats until the player leaves.
 */
using UnityEngine;

public class UpgradeZone : MonoBehaviour
{
    public LayerMask CollisionMask; //что может использовать эту зону
    public bool inUse;

    public GameObject icon;
    void Start()
    {
        icon.SetActive(false);
    }
    // InputController sends ReleaseIt when A is let go; here it has nothing to do.
    public virtual void ReleaseIt()
    {
    }
    public virtual void DoIt()
    {
        if (inUse)
            return;
        inUse = true;
        // The dialogue-zone flag is cleared before the conversation starts facing this transform.
        GameManager.Instance.Player.BehaviorState.InDialogueZone = false;
        GameManager.Instance.Player.OnConversationStart(transform);
        GUIManager.Instance.AddRemoveUpgradeScreen();

    }

    //можно использовать игровые объекты (вход в зону)
    public virtual void OnTriggerEnter(Collider collider)
    {
        if ((CollisionMask.value & 1 << collider.gameObject.layer) == 0)
            return;
        GameManager.Instance.SetInteractiveObject(this);
        
        icon.SetActive(true);
    }
    //нельзя использовать игровые объекты (выход из зоны)
    public virtual void OnTriggerExit(Collider collider)
    {
        if ((CollisionMask.value & 1 << collider.gameObject.layer) == 0)
            return;
        GameManager.Instance.RemoveInteractiveObject(this);
        inUse = false;
        icon.SetActive(false);

    }
}
