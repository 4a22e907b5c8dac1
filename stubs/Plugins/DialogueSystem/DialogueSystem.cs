// Stand-in for the Dialogue System asset (PixelCrushers.DialogueSystem): the Dialogue Manager, the conversations the host's part gives it, and the conversation trigger.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace PixelCrushers.DialogueSystem
{
    /// <summary>A conversation's actor or conversant.</summary>
    public class CharacterInfo
    {
        public string nameInDatabase;
        public Texture2D portrait;
    }

    /// <summary>One line of a conversation, spoken by its actor or its conversant.</summary>
    public class DialogueEntry
    {
        public int id;
        public CharacterInfo speaker;
        public string text;
    }

    /// <summary>A conversation as the host's part declares it, as the dialogue database would hold it.</summary>
    public class Conversation
    {
        public string title;
        public CharacterInfo actor;
        public CharacterInfo conversant;
        public List<DialogueEntry> lines = new List<DialogueEntry>();
    }

    /// <summary>The line being shown, sent with OnConversationLine.</summary>
    public class Subtitle
    {
        public CharacterInfo speakerInfo;
        public DialogueEntry dialogueEntry;
    }

    /// <summary>
    /// Only the parameter type of OnConversationResponseMenu: the stand-in's conversations have no
    /// response menus.
    /// </summary>
    public class Response { }

    /// <summary>The running conversation.</summary>
    public class ConversationController
    {
        internal readonly Conversation conversation;

        internal ConversationController(Conversation conversation)
        {
            this.conversation = conversation;
        }

        public CharacterInfo ActorInfo => conversation.actor;

        public CharacterInfo ConversantInfo => conversation.conversant;
    }

    /// <summary>
    /// The Dialogue Manager object of a scene. The first one lives on across scene loads with the
    /// Lua state; a later scene's copy hands over its conversations and removes itself. When the
    /// kept one is destroyed (MainMenu does so), the Lua state goes with it, so the next game
    /// starts from empty variables.
    /// </summary>
    public class DialogueSystemController : MonoBehaviour
    {
        public List<Conversation> conversations = new List<Conversation>();

        /// <summary>Lines advance on their own: each one shows this long (scaled time).</summary>
        public float secondsPerLine = 2f;

        internal static DialogueSystemController instance;
        internal ConversationController active;

        void Awake()
        {
            if (instance != null)
            {
                instance.conversations.AddRange(conversations);
                Destroy(gameObject);
                return;
            }
            instance = this;
            DontDestroyOnLoad(gameObject);
        }

        void OnDestroy()
        {
            if (instance == this)
            {
                Lua.Drop();
            }
        }

        /// <summary>Ignored while another conversation runs.</summary>
        internal void StartConversation(string title, Transform actor, Transform conversant)
        {
            if (active != null)
            {
                return;
            }
            active = new ConversationController(conversations.Find(c => c.title == title));
            StartCoroutine(Run(active.conversation, actor, conversant));
        }

        /// <summary>
        /// The participants (actor, conversant and this object) get OnConversationStart(actor),
        /// OnConversationLine(subtitle) per line, then OnConversationEnd(actor).
        /// </summary>
        IEnumerator Run(Conversation conversation, Transform actor, Transform conversant)
        {
            var participants = new List<GameObject>();
            foreach (Transform t in new[] { actor, conversant, transform })
            {
                if (t != null && !participants.Contains(t.gameObject))
                {
                    participants.Add(t.gameObject);
                }
            }

            Send(participants, "OnConversationStart", actor);
            foreach (DialogueEntry entry in conversation.lines)
            {
                Send(participants, "OnConversationLine", new Subtitle { speakerInfo = entry.speaker, dialogueEntry = entry });
                yield return new WaitForSeconds(secondsPerLine);
            }
            // Cleared first, so a receiver of the end may start the next conversation.
            active = null;
            Send(participants, "OnConversationEnd", actor);
        }

        static void Send(List<GameObject> participants, string message, object argument)
        {
            foreach (GameObject participant in participants)
            {
                participant.SendMessage(message, argument, SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    public static class DialogueManager
    {
        public static DialogueSystemController Instance => DialogueSystemController.instance;

        /// <summary>The running conversation, null when none runs.</summary>
        public static ConversationController ConversationController => Instance != null ? Instance.active : null;

        internal static void StartConversation(string title, Transform actor, Transform conversant)
        {
            Instance.StartConversation(title, actor, conversant);
        }
    }

    /// <summary>Starts the conversation of this title, set in the inspector.</summary>
    public class ConversationTrigger : MonoBehaviour
    {
        public string conversation = "";
        public Transform actor;

        /// <summary>Unset: this object.</summary>
        public Transform conversant;

        public void OnUse()
        {
            DialogueManager.StartConversation(conversation, actor, conversant != null ? conversant : transform);
        }
    }
}
