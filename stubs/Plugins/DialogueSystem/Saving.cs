// Stand-in for the Dialogue System asset's saving (PixelCrushers.DialogueSystem): save data is the level and the Lua tables Variable and Quest, as JSON written and read by MoonSharp.
using MoonSharp.Interpreter;
using MoonSharp.Interpreter.Serialization.Json;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace PixelCrushers.DialogueSystem
{
    public static class PersistentDataManager
    {
        internal static string saveData = "";

        /// <summary>What the last GameSaver.SaveGame stored.</summary>
        public static string GetSaveData()
        {
            return saveData;
        }
    }

    public class GameSaver : MonoBehaviour
    {
        /// <summary>Stores the active scene's name and the Lua variables and quests.</summary>
        public void SaveGame()
        {
            Script lua = Lua.State;
            var data = new Table(lua);
            data["level"] = SceneManager.GetActiveScene().name;
            data["Variable"] = lua.Globals.Get("Variable");
            data["Quest"] = lua.Globals.Get("Quest");
            PersistentDataManager.saveData = JsonTableConverter.TableToJson(data);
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
