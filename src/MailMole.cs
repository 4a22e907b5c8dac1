/*
 * Counts queued mails. GoAway enables the attached QuestTrigger only if AddMail has been called at
 * least once.
 */
using UnityEngine;
using PixelCrushers.DialogueSystem;

public class MailMole : MonoBehaviour
{
    public int MailsToSend;

    public void AddMail()
    {
        MailsToSend++;
    }

    public void GoAway()
    {
        if (MailsToSend>0)
        {
            SendMail();
        }
    }

    void SendMail()
    {
        GetComponent<QuestTrigger>().enabled = true;
    }
}
