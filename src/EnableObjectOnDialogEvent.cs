/*
 * Hides one object at start, then shows it and hides a second one, either when the conversation
 * reaches entry ActID or, if ActID is left at -1, when the conversation ends.
 */
using UnityEngine;
using PixelCrushers.DialogueSystem;

public class EnableObjectOnDialogEvent : MonoBehaviour
{
    public GameObject targetToEnable;
    public GameObject targetToDisable;

    public int ActID = -1;
    public string act = string.Empty;
    

    // Use this for initialization
    void Start () {
        if( targetToEnable != null ) {
            targetToEnable.SetActive( false );
        }
    }

    public void OnConversationLine( Subtitle subtitle ) {
        if( subtitle.dialogueEntry.id == ActID ) {
            if( targetToEnable != null ) {
                targetToEnable.SetActive( true );
            }
            if( targetToDisable != null ) {
                targetToDisable.SetActive( false );
            }
        }
    }
    
    public void OnConversationEnd() {
        // A value of -1 means no line was chosen, so the switch waits for the end; with any other
        // ActID, only the line check acts.
        if( ActID == -1 ) {
            if( targetToEnable != null ) {
                targetToEnable.SetActive( true );
            }
            if( targetToDisable != null ) {
                targetToDisable.SetActive( false );
            }
        }
    }
}
