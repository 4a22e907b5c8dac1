/*
 * Keeps a door's open flag, applies the inspector value through the virtual openDoor on Awake so
 * overrides see it, and opens on an "openDoor" event.
 */
using System;
using UnityEngine;

public class DoorBase : MonoBehaviour
{
    public LayerMask CollisionMask;
    public bool ifDoorOpened = true;

    public virtual void Awake()
    {
        openDoor(ifDoorOpened, true);
    }

    public virtual void openDoor(bool someBool, bool someNow = true )
    {
        ifDoorOpened = someBool;
    }

    public virtual void OnTriggerEnter(Collider collider)
    {
        if (!ifDoorOpened)
        {
            return;
        }
    }

    public virtual void doEvent(String someString)
    {
        // Only this exact, case-sensitive string opens the door; any other string is ignored.
        if (someString=="openDoor")
        {
            openDoor(true, true);   
        }
    }
}
