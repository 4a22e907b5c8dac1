using PixelCrushers.DialogueSystem;
using UnityEngine;
using Xunit;

public class DialogueTests : EngineTest
{
    /// <summary>Stands in for the player: frozen from the start of a conversation to its end.</summary>
    class Listener : MonoBehaviour
    {
        public bool inDialogue;

        void OnConversationStart(Transform actor) => inDialogue = true;

        void OnConversationEnd(Transform actor) => inDialogue = false;
    }

    /// <summary>A level's managers: sound, stats between scenes, the Dialogue Manager, GameManager with its GameSaver.</summary>
    static void BuildLevel()
    {
        UnityHost.Build(() =>
        {
            new GameObject("SoundManager").AddComponent<SoundManager>().sounds = new AudioClip[0];
            new GameObject("BetweenSceneData").AddComponent<BetweenSceneData>();
            var dialogueManager = new GameObject("Dialogue Manager");
            dialogueManager.AddComponent<DialogueSystemController>();
            dialogueManager.AddComponent<LevelManager>();
            var gameManager = new GameObject("GameManager");
            gameManager.AddComponent<GameManager>();
            gameManager.AddComponent<GameSaver>();
        });
    }

    [Fact]
    public void AddInventoryItem_writes_the_Lua_inventory_variable()
    {
        BuildLevel();

        GameManager.Instance.AddInventoryItem(ItemCodeName.Ricin);
        GameManager.Instance.AddInventoryItem(ItemCodeName.BlackPepper);

        Assert.Equal("3,2,", DialogueLua.GetVariable("inventory").AsString);
    }

    [Fact]
    public void ConversationTrigger_keeps_the_actor_in_dialogue_until_the_last_line()
    {
        Listener player = null;
        GameObject door = null;
        ConversationTrigger trigger = null;
        UnityHost.Build(() =>
        {
            var stan = new CharacterInfo { nameInDatabase = "Autsider" };
            var mole = new CharacterInfo { nameInDatabase = "Mole" };
            var conversation = new Conversation { title = "Intro", actor = stan, conversant = mole };
            conversation.lines.Add(new DialogueEntry { id = 1, speaker = mole, text = "Any mail?" });
            conversation.lines.Add(new DialogueEntry { id = 2, speaker = stan, text = "Not today." });
            new GameObject("Dialogue Manager").AddComponent<DialogueSystemController>().conversations.Add(conversation);

            player = new GameObject("Player").AddComponent<Listener>();
            door = new GameObject("Door");
            var npc = new GameObject("Mole");
            trigger = npc.AddComponent<ConversationTrigger>();
            trigger.conversation = "Intro";
            trigger.actor = player.transform;
            var onLine = npc.AddComponent<EnableObjectOnDialogEvent>();
            onLine.ActID = 2;
            onLine.targetToEnable = door;
        });
        UnityHost.Frame();

        trigger.OnUse();
        Assert.True(player.inDialogue);
        Assert.Equal("Mole", DialogueManager.ConversationController.ConversantInfo.nameInDatabase);
        Assert.False(door.activeSelf);

        UnityHost.Seconds(2.5f);
        Assert.True(door.activeSelf);
        Assert.True(player.inDialogue);

        UnityHost.Seconds(2f);
        Assert.False(player.inDialogue);
        Assert.Null(DialogueManager.ConversationController);
    }

    [Fact]
    public void LoadGame_puts_back_the_saved_variables()
    {
        BuildLevel();
        GameManager.Instance.AddInventoryItem(ItemCodeName.Ricin);
        GameManager.Instance.SaveGame();

        var loot = new GameObject("Loot").AddComponent<LuaTrigger>();
        loot.luaCode = "Variable[\"inventory\"] = Variable[\"inventory\"] .. \"7,\"";
        loot.OnUse();
        Assert.Equal("3,7,", DialogueLua.GetVariable("inventory").AsString);

        GameManager.Instance.LoadGame();
        Assert.Equal("3,", DialogueLua.GetVariable("inventory").AsString);
    }
}
