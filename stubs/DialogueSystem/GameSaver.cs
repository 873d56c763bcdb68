// Stand-in for the Dialogue System's GameSaver (not the real library): keeps the Lua Variable, Actor and Item
// tables per slot in PlayerPrefs as JSON ("savedgame<slot>"); after a load it sends OnApplyPersistentData to the scene.
using System.Linq;
using System.Text.Json;
using MoonSharp.Interpreter;
using UnityEngine;

namespace PixelCrushers.DialogueSystem
{
    public class GameSaver : MonoBehaviour
    {
        private static readonly string[] Tables = { "Variable", "Actor", "Item" };

        public void SaveGame(int slot)
        {
            PlayerPrefs.SetString("savedgame" + slot, JsonSerializer.Serialize(Tables.ToDictionary(x => x, x => ToObject(DynValue.NewTable(DialogueLua.Table(x))))));
        }

        public void LoadGame(int slot)
        {
            var json = PlayerPrefs.GetString("savedgame" + slot);
            if (!string.IsNullOrEmpty(json))
            {
                foreach (var table in JsonDocument.Parse(json).RootElement.EnumerateObject())
                {
                    Lua.Environment.Globals[table.Name] = ToLua(table.Value);
                }
            }
            foreach (var gameObject in FindObjectsOfType<GameObject>())
            {
                gameObject.SendMessage("OnApplyPersistentData", SendMessageOptions.DontRequireReceiver);
            }
        }

        private static object ToObject(DynValue value)
        {
            switch (value.Type)
            {
                case DataType.Table: return value.Table.Pairs.ToDictionary(x => x.Key.CastToString(), x => ToObject(x.Value));
                case DataType.Number: return value.Number;
                case DataType.Boolean: return value.Boolean;
                default: return value.CastToString();
            }
        }

        private static DynValue ToLua(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    var table = new Table(Lua.Environment);
                    foreach (var p in e.EnumerateObject()) table[p.Name] = ToLua(p.Value);
                    return DynValue.NewTable(table);
                case JsonValueKind.Number: return DynValue.NewNumber(e.GetDouble());
                case JsonValueKind.True: return DynValue.True;
                case JsonValueKind.False: return DynValue.False;
                default: return DynValue.NewString(e.GetString());
            }
        }
    }
}
