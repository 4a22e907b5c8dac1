/*
 * Relays animation events to another script through SendMessage and lets animations deactivate
 * this object.
 */
using UnityEngine;

public class MessageAnimaToBase : MonoBehaviour {
    public MonoBehaviour baseScript;

    void DoSomeAnimaEvent(string someAnimaEvent) {
        baseScript.SendMessage("DoSomeAnimaEvent",someAnimaEvent);
    }

    void DisableMe(){
        gameObject.SetActive(false);
    }
}
