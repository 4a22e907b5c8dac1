using UnityEngine;


public class EnterZoneEvent : MonoBehaviour {
    public string ZoneEvent;
    public LayerMask CollisionMask;

    /// <summary>
    /// Fires ZoneEvent once: the zone deactivates itself after the first matching collider.
    /// </summary>
    void OnTriggerEnter(Collider collider) {
        if ((CollisionMask.value & (1 << collider.gameObject.layer)) == 0)
            return;
        EventManager.TriggerEvent(ZoneEvent);
        GameManager.Instance.Camera.FinalGlitch();

        
        gameObject.SetActive(false);
    }
}
