// Stand-in for the Dialogue System asset (PixelCrushers.DialogueSystem). SKELETON: signatures only, bodies to be written.
using UnityEngine;

namespace PixelCrushers.DialogueSystem
{
    public static class Lua
    {
        public struct Result
        {
            public string AsString => "";
        }
    }

    public static class DialogueLua
    {
        public static void SetVariable(string variable, object value) { }

        public static Lua.Result GetVariable(string variable) => new Lua.Result();
    }

    public class LuaTrigger : MonoBehaviour
    {
        public string luaCode = "";

        public void OnUse() { }
    }

    public class CharacterInfo
    {
        public string nameInDatabase;
        public Texture2D portrait;
    }

    public class DialogueEntry
    {
        public int id;
    }

    public class Subtitle
    {
        public CharacterInfo speakerInfo;
        public DialogueEntry dialogueEntry;
    }

    public class Response { }

    public class ConversationController
    {
        public CharacterInfo ActorInfo { get; set; }
        public CharacterInfo ConversantInfo { get; set; }
    }

    public class DialogueSystemController : MonoBehaviour { }

    public static class DialogueManager
    {
        public static DialogueSystemController Instance => null;

        public static ConversationController ConversationController => null;
    }

    public class ConversationTrigger : MonoBehaviour
    {
        public void OnUse() { }
    }

    public class QuestTrigger : MonoBehaviour
    {
        public void OnUse() { }
    }

    public class GameSaver : MonoBehaviour
    {
        public void SaveGame() { }
    }

    public class LevelManager : MonoBehaviour
    {
        public void LoadGame(string saveData) { }
    }

    public static class PersistentDataManager
    {
        public static string GetSaveData() => "";
    }
}
