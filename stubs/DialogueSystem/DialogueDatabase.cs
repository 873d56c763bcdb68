// Stand-in for the Dialogue System's DialogueDatabase and its records (not the real library).
// Read from JSON of this form (fields are objects in order; numbers, bools and strings):
// { "name": "MellaVia", "version": "2026-12-14",
//   "variables": { "World.DayNumber": 0, "Character.SetItem": false },
//   "actors": [ { "id": 1, "fields": { "Name": "Executioner", "MaxHealth": 100 } } ],
//   "items": [ { "id": 1, "fields": { "Name": "DaySet", "Day_0": "0x0100000000000001" } } ],
//   "conversations": [ { "id": 1, "fields": { "Title": "Day0", "ID": "1", "Articy Id": "0x0100000000000001" },
//     "dialogueEntries": [ { "id": 0, "fields": { "Title": "START" }, "links": [1] },
//       { "id": 1, "fields": { "Dialogue Text": "...", "Menu Text": "...", "Script": "...", "Sequence": "SetTimeout(5)" },
//         "links": [2, 3] } ] } ] }
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json;

namespace PixelCrushers.DialogueSystem
{
    public class DialogueDatabase
    {
        public string name;
        public string version;
        public List<Actor> actors = new List<Actor>();
        public List<Item> items = new List<Item>();
        public List<Conversation> conversations = new List<Conversation>();
        internal List<Field> variables = new List<Field>();

        public static DialogueDatabase Load(string json)
        {
            var root = JsonDocument.Parse(json).RootElement;
            var db = new DialogueDatabase { name = Text(root, "name"), version = Text(root, "version"), variables = Fields(root, "variables") };
            foreach (var e in Array(root, "actors")) db.actors.Add(Read(new Actor(), e));
            foreach (var e in Array(root, "items")) db.items.Add(Read(new Item(), e));
            foreach (var c in Array(root, "conversations"))
            {
                var conversation = Read(new Conversation(), c);
                foreach (var e in Array(c, "dialogueEntries"))
                {
                    var entry = Read(new DialogueEntry(), e);
                    entry.links = Array(e, "links").Select(x => x.GetInt32()).ToList();
                    conversation.dialogueEntries.Add(entry);
                }
                db.conversations.Add(conversation);
            }
            return db;
        }

        private static T Read<T>(T asset, JsonElement e) where T : Asset
        {
            asset.id = e.GetProperty("id").GetInt32();
            asset.fields = Fields(e, "fields");
            return asset;
        }

        private static string Text(JsonElement e, string name)
        {
            return e.TryGetProperty(name, out var p) ? p.GetString() : "";
        }

        private static IEnumerable<JsonElement> Array(JsonElement e, string name)
        {
            return e.TryGetProperty(name, out var p) ? p.EnumerateArray() : Enumerable.Empty<JsonElement>();
        }

        private static List<Field> Fields(JsonElement e, string name)
        {
            var fields = new List<Field>();
            if (!e.TryGetProperty(name, out var p)) return fields;
            foreach (var f in p.EnumerateObject())
            {
                object data = f.Value.ValueKind switch
                {
                    JsonValueKind.Number => f.Value.GetDouble(),
                    JsonValueKind.True => true,
                    JsonValueKind.False => false,
                    _ => f.Value.GetString() ?? ""
                };
                fields.Add(new Field { title = f.Name, value = Field.ToText(data), data = data });
            }
            return fields;
        }
    }

    public class Asset
    {
        public int id;
        public List<Field> fields = new List<Field>();

        public string Name
        {
            get { return Field.LookupValue(fields, "Name"); }
        }
    }

    public class Actor : Asset
    {
    }

    public class Item : Asset
    {
    }

    public class Conversation : Asset
    {
        public List<DialogueEntry> dialogueEntries = new List<DialogueEntry>();
    }

    public class DialogueEntry : Asset
    {
        public List<int> links = new List<int>();

        // The text in the language set by DialogueManager.SetLanguage: the field titled with the
        // language code ("Menu Text <code>" for the menu text), else the default field.
        public string currentDialogueText
        {
            get { return Localized(DialogueManager.Language, "Dialogue Text"); }
        }

        public string currentMenuText
        {
            get { return Localized("Menu Text " + DialogueManager.Language, "Menu Text"); }
        }

        private string Localized(string title, string defaultTitle)
        {
            string text = Field.LookupValue(fields, title);
            return text == "" ? Field.LookupValue(fields, defaultTitle) : text;
        }
    }

    public class Field
    {
        public string title;
        public string value;
        internal object data;

        public static string LookupValue(List<Field> fields, string title)
        {
            return fields.Find(x => x.title == title)?.value ?? "";
        }

        internal static string ToText(object data)
        {
            return data is double d ? d.ToString(CultureInfo.InvariantCulture) : data is bool b ? (b ? "True" : "False") : (string)data;
        }
    }
}
