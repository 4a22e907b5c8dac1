/*
 * An interaction zone. When a collider on a CollisionMask layer that has a CanTakeDamage component
 * enters, the zone registers itself with GameManager as the current interactive object and shows a
 * prompt icon, or runs DoIt at once if ifActivateOnFirstCollide is set. DoIt plays a sound and
 * starts a player animation, a conversation or a quest trigger, toggles the linked objects and
 * fires the named event. With ifOnlyOnce set, it then unregisters and disables the zone. Leaving
 * the zone unregisters it and clears inUse so it can be used on the next visit.
 */
using UnityEngine;
using PixelCrushers.DialogueSystem;
public class CollideAndUseZone : MonoBehaviour {

    public LayerMask CollisionMask;

    public bool inUse;

    public GameObject ObjectToEnable;
    public GameObject ObjectToDisable;
    public string EventToDo;

    public Animator iconAnima;

    public bool ifOnlyOnce;
    private bool ifDisable;

    public bool ifActivateOnFirstCollide;

    /// <summary>
    /// Empty means no animation. When set, this bool and InDialog are set on the player's animator,
    /// and the conversation and quest triggers are skipped.
    /// </summary>
    public string ActionAnimaName = string.Empty;

    public string ActionAnimaText = string.Empty;

    void Start()
    {

        iconAnima.gameObject.SetActive(false);
        iconAnima.SetBool("IfOn", false);
    }

    public virtual void ReleaseIt()
    {

    }

	public virtual void DoIt()
    {
        // ifDisable is set only after an ifOnlyOnce use and then blocks every later call and
        // trigger.
        if (ifDisable)
        {
            return;
        }
        // inUse stays true until the player leaves the zone, so repeated uses during one visit do
        // nothing.
        if(inUse)
        {
            return;
        }
        inUse = true;
        iconAnima.SetBool("IfOn", false);


        SoundManager.Instance.PlaySoundByName("snd_StartDialog", gameObject.transform.position);


        GameManager.Instance.Player.BehaviorState.InDialogueZone = false;
		// Only one of the three branches runs: an animation name comes before a
		// ConversationTrigger, which comes before a QuestTrigger.
		if(ActionAnimaName != string.Empty)
		{
			GameManager.Instance.Player.m_Animator.SetBool(ActionAnimaName, true);
			GameManager.Instance.Player.m_Animator.SetBool ("InDialog", true);
			GameManager.Instance.Player.OnConversationStart(transform);
		}
		else if (GetComponent<ConversationTrigger>() != null)
        {
            GameManager.Instance.Player.OnConversationStart(transform);
            GetComponent<ConversationTrigger>().OnUse();

        } else if (GetComponent<QuestTrigger>() != null)
        {
            GetComponent<QuestTrigger>().OnUse();

        }

        if (ObjectToEnable != null)
        {
            ObjectToEnable.SetActive(true);
            // A mini game shown here hands play back through this zone when it is over.
            MiniGameBase miniGame = ObjectToEnable.GetComponentInChildren<MiniGameBase>();
            if (miniGame != null)
                miniGame.zone = this;
        }

        if (ObjectToDisable != null)
        {
            ObjectToDisable.SetActive(false);
        }

        // An empty name fires no event.
        if (EventToDo != string.Empty)
        {
            EventManager.TriggerEvent(EventToDo);
        }

        if (ifOnlyOnce)
        {
            GameManager.Instance.RemoveInteractiveObject(this);
            ifDisable = true;
        }
    }

    public virtual void OnTriggerEnter(Collider collider)
    {
        if (ifDisable)
        {
            return;
        }

        // first we check if collision mask contains the game object we are currently hitting
        if ((CollisionMask.value & (1 << collider.gameObject.layer)) == 0)
        {
            return;
        }

        CanTakeDamage damageComponent = collider.gameObject.GetComponent(typeof(CanTakeDamage)) as CanTakeDamage;

        if (damageComponent == null)
        {
            return;
        }
        
        if(ifActivateOnFirstCollide)
        {
            DoIt();
            // Cleared so only the first entry acts at once; later entries show the prompt icon
            // instead.
            ifActivateOnFirstCollide = false;
            return;
        }

       GameManager.Instance.SetInteractiveObject(this);

        iconAnima.gameObject.SetActive(true);
        iconAnima.SetBool("IfOn", true);
    }

    public virtual void OnTriggerExit(Collider collider)
    {
        if (ifDisable)
        {
            return;
        }
        // first we check if collision mask contains the game object we are currently hitting
        if ((CollisionMask.value & (1 << collider.gameObject.layer)) == 0)
        {
            return;
        }

        CanTakeDamage damageComponent = collider.gameObject.GetComponent(typeof(CanTakeDamage)) as CanTakeDamage;

        if (damageComponent == null)
        {
            return;
        }

        // Unregistering here means DoIt can no longer be reached through GameManager once the
        // player is outside.
        GameManager.Instance.RemoveInteractiveObject(this);
        inUse = false;
        iconAnima.SetBool("IfOn", false);
    }
}
