/*
 * A door that, when it is open and unused and the player touches it, hands the room transition to
 * the camera, moving from this door's room to the paired door's room. The collider follows the
 * open state. ifUsed makes each door fire once until Reboot clears it, and an optional jump system
 * can swap in a different target door.
 */
using UnityEngine;


public class Door : DoorBase
{

    public Door SecondDoor;

    public Transform ExitPoint;
    public bool ifToDream;
    public bool ifShortGlitch;
    public bool ifUsed;
    private BoxCollider boxCol;
    public JumpsSystem jumpsSystem;

    public override void Awake()
    {
        boxCol = GetComponent<BoxCollider>();
        base.Awake();
    }
    public override void openDoor(bool someBool, bool someNow = true)
    {
        base.openDoor(someBool);
        boxCol.enabled = ifDoorOpened;
    }
    public override void OnTriggerEnter(Collider collider)
    {
        if (ifUsed)
        {
            return;
        }
        if (!ifDoorOpened)
            return;

        if (SecondDoor == null)
        {
            return;
        }
        // The collider's layer bit must already be in CollisionMask. For example, layer 8 passes
        // only if bit 256 is set.
        if (CollisionMask != (CollisionMask | (1 << collider.gameObject.layer)))
        {
            return;
        }
        if (collider.gameObject.GetComponent(typeof(HealthPlayer)) == null)
            return;

        // A door from the jump system is moved to this position and its target is taken over; it
        // is marked used so that it cannot fire itself.
        if (jumpsSystem != null)
        {
            Door newDoor = jumpsSystem.GetNewDoor();
            newDoor.gameObject.transform.position = transform.position;

            this.SecondDoor = newDoor.SecondDoor;


            newDoor.ifUsed = true;
        }
        ifUsed = true;
        GameObject currentRoom = gameObject.transform.parent.gameObject;
        GameObject SecRoom = SecondDoor.gameObject.transform.parent.gameObject;
        GameManager.Instance.Player.BehaviorState.InDoor = true;


        GameManager.Instance.Camera.NextRoom(this, SecondDoor, currentRoom, SecRoom, SecondDoor.gameObject.transform.parent.gameObject.GetComponent<RoomManager>(), ifShortGlitch);
    }

    public void Reboot()
    {
        ifUsed = false;
    }

    public void DoSomeAfterBattle()
    {
        openDoor(true, true);
    }
}
