/*
 * A door opened by a key or by a puzzle, with an Animator showing its state and a solid
 * BoxCollider that blocks the way while it is closed. Short coroutine delays switch the collider
 * off soon after opening and back on after closing, so the animation leads.
 */
using UnityEngine;
using System.Collections;

public class DoorWithAnima : DoorBase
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
        // Advancing the animator by one second shows the starting state at once instead of
        // animating into it.
        anima.Update(1);
    }

    

    /// <summary>
    /// Closing waits 0.5 s before starting the animation and another 0.2 s before the collider
    /// blocks; opening animates at once and unblocks after 0.2 s.
    /// </summary>
    public void openDoorFromPuzzle(bool someBool)
    {
        if (someBool == false)
        {
            StartCoroutine(OpenDoorAnimaWithPause(someBool));
        }
        else {
            ifDoorOpened = someBool;
            anima.SetBool("DoorOpen", ifDoorOpened);
            StartCoroutine(OpenDoorWithPause(someBool));
        }
    }

    public override void openDoor(bool someBool, bool someNow = true)
    {
        ifDoorOpened = someBool;
        anima.SetBool("DoorOpen", ifDoorOpened);
        if (someNow)
        {
            boxCol.enabled = !someBool;
        }
        else {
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

        // doorColor values 0, 1 and 2 need the red, green and blue key; 3 never opens here; any
        // other value needs no key.
        if ((doorColor == 0) & (!GameManager.Instance.ifHasKeyRed))
            return;
        if ((doorColor == 1) & (!GameManager.Instance.ifHasKeyGreen))
            return;
        if ((doorColor == 2) & (!GameManager.Instance.ifHasKeyBlue))
            return;
        if ((doorColor == 3))
            return;

        if (CollisionMask != (CollisionMask | (1 << collider.gameObject.layer)))
        {
            return;
        }

        

        openDoor(true, false);
    }

    public override void doEvent(string someString)
    {

    }
}
