/*
 * Changes health by PP when a Dialogue System conversation reaches the entry whose id is ActID, or
 * when it ends if ActID is -1. ifNegative picks the direction, and ifUsed limits each component to
 * one change.
 */
using UnityEngine;
using PixelCrushers.DialogueSystem;


public class RevardForDialog : MonoBehaviour
{
    public int ActID = -1;
    public int PP;

    public bool ifNegative = false;
    /// <summary>
    /// Set after the first change and never reset, so later lines or conversations leave health
    /// alone.
    /// </summary>
    bool ifUsed = false;

    public void OnConversationLine(Subtitle subtitle)
    {
        if (subtitle.dialogueEntry.id == ActID )
        {
            if (ifNegative)
            {
                GetDeRevard();
            }
            else
            {
                GetRevard();
            }
        }
    }

    public void OnConversationEnd()
    {
        if (ActID == -1)
        {
            if (ifNegative)
            {
                GetDeRevard();
            }
            else
            {
                GetRevard();
            }
        }
    }

    

    public void GetRevard()
    {
        if (ifUsed)
        {
            return;
        }
        GameManager.Instance.healthNow += PP;
        if (GameManager.Instance.healthNow > 100)
        {
            GameManager.Instance.healthNow = 100;
        }
        ifUsed = true;
    }
    public void GetDeRevard()
    {
        if (ifUsed)
        {
            return;
        }
        // The same PP is subtracted here, clamped at 0.
        GameManager.Instance.healthNow -= PP;
        if (GameManager.Instance.healthNow < 0)
        {
            GameManager.Instance.healthNow = 0;
        }
        ifUsed = true;
    }
}
