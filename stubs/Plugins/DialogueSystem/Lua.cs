// Stand-in for the Dialogue System asset's Lua (PixelCrushers.DialogueSystem): one Lua state run by MoonSharp, its tables Variable and Quest, and the Lua and quest triggers.
using MoonSharp.Interpreter;
using UnityEngine;

namespace PixelCrushers.DialogueSystem
{
    public static class Lua
    {
        static Script state;

        /// <summary>
        /// The game's one Lua state, made on first use with empty tables Variable and Quest, and
        /// dropped when the Dialogue Manager is destroyed.
        /// </summary>
        internal static Script State
        {
            get
            {
                if (state == null)
                {
                    state = new Script();
                    state.DoString("Variable = {} Quest = {}");
                }
                return state;
            }
        }

        internal static void Drop()
        {
            state = null;
        }

        public struct Result
        {
            readonly DynValue value;

            internal Result(DynValue value)
            {
                this.value = value;
            }

            /// <summary>An unset (nil) value reads as an empty string.</summary>
            public string AsString => value.IsNil() ? string.Empty : value.CastToString();
        }
    }

    /// <summary>Dialogue variables are the entries of the Lua table Variable: Variable["name"].</summary>
    public static class DialogueLua
    {
        public static void SetVariable(string variable, object value)
        {
            Lua.State.Globals.Get("Variable").Table[variable] = value;
        }

        public static Lua.Result GetVariable(string variable)
        {
            return new Lua.Result(Lua.State.Globals.Get("Variable").Table.Get(variable));
        }
    }

    /// <summary>Runs its Lua code, set in the inspector, in the game's Lua state.</summary>
    public class LuaTrigger : MonoBehaviour
    {
        public string luaCode = "";

        public void OnUse()
        {
            Lua.State.DoString(luaCode);
        }
    }

    /// <summary>Sets Quest["questName"].State to questState, both set in the inspector.</summary>
    public class QuestTrigger : MonoBehaviour
    {
        public string questName = "";
        public string questState = "active";

        /// <summary>Set in the inspector: also sets the quest when the component is enabled (MailMole enables its trigger).</summary>
        public bool onEnable;

        void OnEnable()
        {
            if (onEnable)
            {
                OnUse();
            }
        }

        public void OnUse()
        {
            Table quests = Lua.State.Globals.Get("Quest").Table;
            if (quests.Get(questName).IsNil())
            {
                quests.Set(questName, DynValue.NewTable(Lua.State));
            }
            quests.Get(questName).Table["State"] = questState;
        }
    }
}
