// Stand-in for the Dialogue System's DialogueLua (not the real library): the Variable, Actor and Item tables in Lua.
using MoonSharp.Interpreter;

namespace PixelCrushers.DialogueSystem
{
    /// <summary>
    /// Reads and writes the Variable, Actor and Item tables directly in Lua.Environment, keying
    /// names through Index, which turns spaces and hyphens into underscores. SetField creates a
    /// record's table when it is missing.
    /// </summary>
    public static class DialogueLua
    {
        public static Lua.Result GetVariable(string variable)
        {
            return new Lua.Result(Table("Variable").Get(Index(variable)));
        }

        public static void SetVariable(string variable, object value)
        {
            Table("Variable")[Index(variable)] = DynValue.FromObject(Lua.Environment, value);
        }

        public static Lua.Result GetActorField(string actor, string field)
        {
            return GetField("Actor", actor, field);
        }

        public static void SetActorField(string actor, string field, object value)
        {
            SetField("Actor", actor, field, value);
        }

        public static Lua.Result GetItemField(string item, string field)
        {
            return GetField("Item", item, field);
        }

        public static void SetItemField(string item, string field, object value)
        {
            SetField("Item", item, field, value);
        }

        internal static string Index(string name)
        {
            return name.Replace(' ', '_').Replace('-', '_');
        }

        internal static Table Table(string name)
        {
            return Lua.Environment.Globals.Get(name).Table;
        }

        private static Lua.Result GetField(string table, string record, string field)
        {
            var row = Table(table).Get(Index(record));
            return new Lua.Result(row.Type == DataType.Table ? row.Table.Get(Index(field)) : DynValue.Nil);
        }

        private static void SetField(string table, string record, string field, object value)
        {
            var row = Table(table).Get(Index(record));
            if (row.Type != DataType.Table)
            {
                row = DynValue.NewTable(Lua.Environment);
                Table(table)[Index(record)] = row;
            }
            row.Table[Index(field)] = DynValue.FromObject(Lua.Environment, value);
        }
    }
}
