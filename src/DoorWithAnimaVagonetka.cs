/*
 * A door opened by a mine cart. When a MineTrack on an accepted layer touches the closed door, the
 * cart is paused and the door opens at once, playing its animation and removing the blocking
 * collider.
 */
using UnityEngine;
using System.Collections;

public class DoorWithAnimaVagonetka : DoorBase
{

    public Animator anima;
    public BoxCollider boxCol;

    public int doorColor;

    public override void Awake()
    {
        boxCol.isTrigger = false;
    }

    public void Start()
    {
        openDoor(ifDoorOpened, true);
        anima.Update(1);
    }



    /// <summary>
    /// With someNow false, only the collider is disabled after 0.2 s; ifDoorOpened and the
    /// animation stay unchanged.
    /// </summary>
    public override void openDoor(bool someBool, bool someNow = true)
    {
        if (someNow)
        {
            ifDoorOpened = someBool;
            anima.SetBool("DoorOpen", ifDoorOpened);
            boxCol.enabled = !someBool;
        }
        else
        {
            StartCoroutine(OpenDoorWithPause(true));
        }
    }

    private IEnumerator OpenDoorAnimaWithPause(bool someBool)
    {
        yield return new WaitForSeconds(0.5f);
        ifDoorOpened = someBool;
        anima.SetBool("DoorOpen", ifDoorOpened);
        StartCoroutine(OpenDoorWithPause(someBool));
    }

    private IEnumerator OpenDoorWithPause(bool someBool)
    {
        yield return new WaitForSeconds(0.2f);
        boxCol.enabled = !someBool;
    }

    public override void OnTriggerEnter(Collider collider)
    {
        if (ifDoorOpened)
            return;

        if (CollisionMask != (CollisionMask | (1 << collider.gameObject.layer)))
        {
            return;
        }

        MineTrack track = collider.gameObject.GetComponent<MineTrack>();
        if (track == null)
        {
            return;
        }
        // The cart is stopped at the door as it opens.
        track.PauseMove(true);
        openDoor(true, true);
    }

    public override void doEvent(string someString)
    {

    }
}
