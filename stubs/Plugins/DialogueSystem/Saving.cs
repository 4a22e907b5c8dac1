// Stand-in for the Dialogue System asset's saving (PixelCrushers.DialogueSystem): save data is the level and the Lua tables Variable and Quest, as JSON written and read by MoonSharp.
using MoonSharp.Interpreter;
using MoonSharp.Interpreter.Serialization.Json;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace PixelCrushers.DialogueSystem
{
    public static class PersistentDataManager
    {
        /// <summary>The state now, as save data: the active scene's name and the Lua variables and quests.</summary>
        public static string GetSaveData()
        {
            Script lua = Lua.State;
            var data = new Table(lua);
            data["level"] = SceneManager.GetActiveScene().name;
            data["Variable"] = lua.Globals.Get("Variable");
            data["Quest"] = lua.Globals.Get("Quest");
            return JsonTableConverter.TableToJson(data);
        }
    }

    public class GameSaver : MonoBehaviour
    {
        /// <summary>The stored save; it outlives scene loads, as the player's preferences the asset writes do.</summary>
        static string savedGame = "";

        /// <summary>Stores the state now.</summary>
        public void SaveGame()
        {
            savedGame = PersistentDataManager.GetSaveData();
        }

        /// <summary>Hands the stored save to the Dialogue Manager's LevelManager.</summary>
        public void LoadGame()
        {
            DialogueManager.Instance.GetComponent<LevelManager>().LoadGame(savedGame);
        }
    }

    /// <summary>On the Dialogue Manager object.</summary>
    public class LevelManager : MonoBehaviour
    {
        /// <summary>
        /// Puts back the saved variables and quests, then loads the saved level, the active one
        /// too. With nothing saved yet there is nothing to load.
        /// </summary>
        public void LoadGame(string saveData)
        {
            if (string.IsNullOrEmpty(saveData)) return;
            Script lua = Lua.State;
            Table data = JsonTableConverter.JsonToTable(saveData, lua);
            lua.Globals.Set("Variable", data.Get("Variable"));
            lua.Globals.Set("Quest", data.Get("Quest"));
            SceneManager.LoadScene(data.Get("level").String);
        }
    }
}
