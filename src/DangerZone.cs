/*
 * Brief hazard armed by the EventManager event named eventName: its capsule and/or box colliders
 * act as triggers for about 0.3 seconds. During that window, a masked object other than Owner that
 * carries PlayerCotroller gets addShock(0f), and the window closes. When the window closes, by
 * timeout or by a hit, the colliders turn solid. Update drives the timeout, the trigger callbacks
 * share ifStart and timeTrigger with it, and DangerZone_start rearms the window.
 */
using UnityEngine;

public class DangerZone : MonoBehaviour
{

    public LayerMask CollisionMask;
    public GameObject Owner;

    /// <summary>
    /// True while the trigger window is open; CheckToImpulse returns at once when false.
    /// </summary>
    private bool ifStart;
    private CapsuleCollider capsColl;
    private BoxCollider boxColl;
    /// <summary>
    /// Seconds since the window opened; Update closes the window once this passes 0.3.
    /// </summary>
    private float timeTrigger;
    public string eventName = "DangerZoneMeteorismo_start";

    public float impulsePower = 15;

    void Start()
    {
        capsColl = GetComponent<CapsuleCollider>();
        boxColl = GetComponent<BoxCollider>();

        // Subscribes with eventName as it is when Start runs, so changing the field later doesn't
        // move the subscription.
        EventManager.StartListening(eventName, DangerZone_start);
        timeTrigger = 0;

        if (capsColl != null)
        {
            capsColl.isTrigger = true;
        }
        if (boxColl != null)
        {
            boxColl.isTrigger = true;
        }

    }

    public void DangerZone_start()
    {
        // Only when a window is already open does this undo IgnoreCollision between the player's
        // CapsuleCollider and these colliders before rearming.
        if (ifStart)
        {
            if (capsColl != null)
            {
                Physics.IgnoreCollision(GameManager.Instance.Player.GetComponent<CapsuleCollider>(), capsColl, false);
            }
            if (boxColl != null)
            {
                Physics.IgnoreCollision(GameManager.Instance.Player.GetComponent<CapsuleCollider>(), boxColl, false);
            }
        }
        ifStart = true;
        timeTrigger = 0;
        if (capsColl != null)
        {
            capsColl.isTrigger = true;
        }
        if (boxColl != null)
        {
            boxColl.isTrigger = true;
        }
    }

    public void DangerZone_end()
    {
        timeTrigger = 0;
        ifStart = false;
        if (capsColl != null)
        {
            capsColl.isTrigger = true;
        }
        if (boxColl != null)
        {
            boxColl.isTrigger = true;
        }
    }

    void Update()
    {
        if (ifStart)
        {
            // Checked before deltaTime is added, so at 60 fps the test first passes on about the
            // twentieth Update after arming.
            if (timeTrigger > 0.3f)
            {
                ifStart = false;
                timeTrigger = 0;
                if (capsColl != null)
                {
                    capsColl.isTrigger = false;
                }
                if (boxColl != null)
                {
                    boxColl.isTrigger = false;
                }
            }
            timeTrigger += Time.deltaTime;

        }
    }

    void OnTriggerStay(Collider collider)
    {
        CheckToImpulse(collider);
    }

    void OnTriggerEnter(Collider collider)
    {
        CheckToImpulse(collider);
    }

    void CheckToImpulse(Collider collider)
    {
        if (!ifStart) { return; }
        // Objects on unmasked layers are set to ignore these colliders, and they stay ignored
        // after the colliders turn solid.
        if ((CollisionMask.value & (1 << collider.gameObject.layer)) == 0)
        {
            if (capsColl != null)
            {
                Physics.IgnoreCollision(collider, capsColl);
            }
            if (boxColl != null)
            {
                Physics.IgnoreCollision(collider, boxColl);
            }
            return;
        }
        if (collider.gameObject == Owner) { return; }
        PlayerCotroller player = collider.gameObject.GetComponent(typeof(PlayerCotroller)) as PlayerCotroller;
        if (player != null)
        {
            player.addShock(0f);
            // A hit closes the window at once, so each activation shocks at most one player.
            ifStart = false;
            if (capsColl != null)
            {
                capsColl.isTrigger = false;
            }
            if (boxColl != null)
            {
                boxColl.isTrigger = false;
            }
            return;
        }
    }
}
