/*
 * Fires the event named eventID through EventManager whenever the subtitle shown belongs to
 * dialogue entry ActID.
 */
using UnityEngine;
using PixelCrushers.DialogueSystem;

public class DoDialogEvent : MonoBehaviour
{
    public int ActID;
    public string eventID = string.Empty;

  public void OnConversationLine( Subtitle subtitle ) {
    if( subtitle.dialogueEntry.id == ActID ) {
      EventManager.TriggerEvent( eventID );
    }
  }
}
