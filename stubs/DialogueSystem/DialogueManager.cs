// Stand-in for the Dialogue System's DialogueManager (not the real library): Lua observers and the running
// conversation. The host shows and drives the conversation through CurrentEntry, CurrentResponses, Continue,
// ChooseResponse and RunLua; each shown entry goes to the scene's DialogueEvents. A response menu left for
// DisplaySettings.inputSettings.responseTimeout seconds of game time (0: no timeout) takes the first response.
using System;
using System.Collections.Generic;
using System.Linq;
using MoonSharp.Interpreter;
using PixelCrushers.DialogueSystem.SequencerCommands;

namespace PixelCrushers.DialogueSystem
{
    /// <summary>
    /// Holds one running conversation, found by Title in the controller's initial database.
    /// Initialize builds the Variable, Actor and Item Lua tables from that database. Show runs each
    /// entry's Script, skips an empty START entry, notifies every DialogueEvents, runs the Sequence
    /// commands and checks the per-entry Lua observers.
    /// </summary>
    public static class DialogueManager
    {
        private static DialogueSystemController controller;
        private static Conversation conversation;
        private static List<LuaWatchItem> watches = new List<LuaWatchItem>();
        private static float shownAt;

        public static DisplaySettings DisplaySettings { get; private set; } = new DisplaySettings();
        public static IDialogueUI DialogueUI { get; } = new HostDialogueUI();
        public static string LastConversationStarted { get; private set; }
        public static DialogueEntry CurrentEntry { get; private set; }

        public static bool IsConversationActive
        {
            get { return CurrentEntry != null; }
        }

        public static List<DialogueEntry> CurrentResponses
        {
            get { return CurrentEntry != null && CurrentEntry.links.Count > 1 ? CurrentEntry.links.Select(Entry).ToList() : new List<DialogueEntry>(); }
        }

        internal static void Initialize(DialogueSystemController dialogueSystemController)
        {
            controller = dialogueSystemController;
            conversation = null;
            CurrentEntry = null;
            LastConversationStarted = null;
            watches = new List<LuaWatchItem>();
            DisplaySettings = new DisplaySettings();
            Language = "";
            Lua.Environment = Lua.NewScript();
            var database = controller.initialDatabase;
            var variables = new Table(Lua.Environment);
            foreach (var field in database.variables) variables[DialogueLua.Index(field.title)] = field.data;
            Lua.Environment.Globals["Variable"] = variables;
            Lua.Environment.Globals["Actor"] = Records(database.actors);
            Lua.Environment.Globals["Item"] = Records(database.items);
        }

        private static Table Records(IEnumerable<Asset> assets)
        {
            var table = new Table(Lua.Environment);
            foreach (var asset in assets)
            {
                var row = new Table(Lua.Environment);
                foreach (var field in asset.fields) row[DialogueLua.Index(field.title)] = field.data;
                table[DialogueLua.Index(asset.Name)] = row;
            }
            return table;
        }

        public static void AddLuaObserver(string luaExpression, LuaWatchFrequency frequency, LuaChangedDelegate luaChangedHandler)
        {
            watches.Add(new LuaWatchItem(luaExpression, frequency, luaChangedHandler));
        }

        public static void RemoveLuaObserver(string luaExpression, LuaWatchFrequency frequency, LuaChangedDelegate luaChangedHandler)
        {
            watches.RemoveAll(x => x.expression == luaExpression && x.frequency == frequency && x.handler == luaChangedHandler);
        }

        internal static void CheckWatches(LuaWatchFrequency frequency)
        {
            foreach (var watch in watches.Where(x => x.frequency == frequency).ToList()) watch.Check();
        }

        internal static string Language { get; private set; } = "";

        public static void SetLanguage(string language)
        {
            Language = language;
        }

        public static void StartConversation(string title)
        {
            StartConversation(title, null);
        }

        internal static void StartConversation(string title, string entryTitle)
        {
            LastConversationStarted = title;
            conversation = controller.initialDatabase.conversations.Find(x => Field.LookupValue(x.fields, "Title") == title);
            if (conversation == null) return;
            Show(entryTitle == null
                ? conversation.dialogueEntries.OrderBy(x => x.id).First()
                : conversation.dialogueEntries.Find(x => Field.LookupValue(x.fields, "Title") == entryTitle));
        }

        /// <summary>
        /// In this stub it only clears the state; the real DialogueManager also ends the
        /// conversation with its end events and closes the dialogue UI.
        /// </summary>
        public static void StopConversation()
        {
            conversation = null;
            CurrentEntry = null;
        }

        public static void Continue()
        {
            if (CurrentEntry == null) return;
            if (CurrentEntry.links.Count == 0) StopConversation();
            else if (CurrentEntry.links.Count == 1) Show(Entry(CurrentEntry.links[0]));
        }

        public static void ChooseResponse(int index)
        {
            Show(CurrentResponses[index]);
        }

        public static void RunLua(string code)
        {
            Lua.Run(code);
            CheckWatches(LuaWatchFrequency.EveryDialogueEntry);
        }

        internal static void CheckResponseTimeout()
        {
            var timeout = DisplaySettings.inputSettings.responseTimeout;
            if (timeout > 0 && CurrentResponses.Count > 0 && UnityEngine.Time.time - shownAt >= timeout) ChooseResponse(0);
        }

        private static DialogueEntry Entry(int id)
        {
            return conversation.dialogueEntries.Find(x => x.id == id);
        }

        private static void Show(DialogueEntry entry)
        {
            CurrentEntry = entry;
            Lua.Run(Field.LookupValue(entry.fields, "Script"));
            if (Field.LookupValue(entry.fields, "Title") == "START" && Field.LookupValue(entry.fields, "Dialogue Text") == "")
            {
                Continue();
                return;
            }
            foreach (var events in UnityEngine.Object.FindObjectsOfType<DialogueEvents>()) events.onConversationLine.Invoke(entry);
            shownAt = UnityEngine.Time.time;
            foreach (var command in Field.LookupValue(entry.fields, "Sequence").Split(';', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
            {
                RunSequencerCommand(command);
            }
            CheckWatches(LuaWatchFrequency.EveryDialogueEntry);
        }

        private static void RunSequencerCommand(string command)
        {
            var open = command.IndexOf('(');
            var name = open < 0 ? command : command.Substring(0, open).Trim();
            var type = AppDomain.CurrentDomain.GetAssemblies()
                .Select(x => x.GetType(typeof(SequencerCommand).Namespace + ".SequencerCommand" + name))
                .FirstOrDefault(x => x != null);
            if (type == null) return;
            var component = (SequencerCommand)controller.gameObject.AddComponent(type);
            // Each command's component is added at once with its comma-split parameters; the real
            // Sequencer also reads timing after "@", which this stub does not parse.
            component.parameters = open < 0 ? new string[0] : command.Substring(open + 1).TrimEnd(')').Split(',', StringSplitOptions.TrimEntries);
        }

        private class HostDialogueUI : IDialogueUI
        {
            public void Open()
            {
            }
        }
    }
}
