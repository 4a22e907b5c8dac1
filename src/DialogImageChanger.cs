/*
 * Drives the dialogue portraits from conversation events: the side that speaks is tinted white and
 * the other side grayed. Each NPC speaker's portrait texture is wrapped in a new sprite, and only
 * the player portrait that matches the conversation's actor is shown. Starting a conversation also
 * passes this transform to the player and blurs the camera.
 */
using UnityEngine;
using UnityEngine.UI;
using PixelCrushers.DialogueSystem;

public class DialogImageChanger : MonoBehaviour
{
    public Image NPC_image;
    public Image GG_Stan_image;
    public Image GG_outsider_image;

    public GameObject Line_R;
    public GameObject Line_L;
    public GameObject NPC_panel;

    // The NPC portrait sprite built last; each new one replaces and destroys it.
    Sprite npcSprite;

    public void OnConversationStart(Transform actor)
    {
        var name = DialogueManager.ConversationController.ConversantInfo.nameInDatabase;
        var image = DialogueManager.ConversationController.ConversantInfo.portrait;

        // The two names checked here mark the player side; any other conversant counts as an NPC
        // and gets the highlight.
        if (name != "Autsider" && name != "Stan_autsider")
        {
            Destroy(npcSprite);
            // The sprite spans the whole texture, so a 256x512 portrait gives Rect(0,0,256,512),
            // with the pivot at its centre.
            NPC_image.sprite = npcSprite = Sprite.Create(image, new Rect(0, 0, image.width, image.height), new Vector2(0.5f, 0.5f));

            NPC_image.color = Color.white;
            GG_Stan_image.color = Color.gray;
            GG_outsider_image.color = Color.gray;
        }
        else
        {
            GG_Stan_image.color = Color.white;
            GG_outsider_image.color = Color.white;
            NPC_image.color = Color.gray;
        }

        name = DialogueManager.ConversationController.ActorInfo.nameInDatabase;
        // If the actor matches neither name, both player portraits end up hidden.
        GG_Stan_image.enabled = name == "Stan_autsider";
        GG_outsider_image.enabled = name == "Autsider";

        GameManager.Instance.Player.OnConversationStart(transform);
        GameManager.Instance.Camera.BlurIn(0.3f);
    }
    /// <summary>
    /// While the player chooses a response, the player side is lit and the NPC is grayed.
    /// </summary>
    public void OnConversationResponseMenu(Response[] responses)
    {
        GG_Stan_image.color = Color.white;
        GG_outsider_image.color = Color.white;
        NPC_image.color = Color.gray;
    }
    public void OnConversationLine(Subtitle subtitle)
	{
        var name = subtitle.speakerInfo.nameInDatabase;
        var image = subtitle.speakerInfo.portrait;

        if (name != "Autsider" && name != "Stan_autsider")
        {
            Destroy(npcSprite);
            NPC_image.sprite = npcSprite = Sprite.Create(image, new Rect(0, 0, image.width, image.height), new Vector2(0.5f, 0.5f));

            NPC_image.color = Color.white;
            GG_Stan_image.color = Color.gray;
            GG_outsider_image.color = Color.gray;
        }
        else
        {
            GG_Stan_image.color = Color.white;
            GG_outsider_image.color = Color.white;
            NPC_image.color = Color.gray;
        }
	}
}
