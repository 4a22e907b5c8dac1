/*
 * A masked collider entering starts a countdown of timeToKill seconds. Once it drops below zero,
 * RoomObject receives the KillAllAndOpenRoom message and this object deactivates, which stops
 * Update.
 */
using UnityEngine;

public class KillAllInRoom_timer : MonoBehaviour
{
    public float timeToKill = 30f;
    private bool ifUsed;
    public LayerMask CollisionMask;
    public GameObject RoomObject;

    void Start () {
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
        timeToKill -= Time.deltaTime;
        if(timeToKill < 0){
            RoomObject.SendMessage( "KillAllAndOpenRoom" );
            this.gameObject.SetActive(false);
        }
    }
}
