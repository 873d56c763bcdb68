// Stand-in for the Dialogue System's Lua observers (not the real library): a watched Lua expression and its handler.
namespace PixelCrushers.DialogueSystem
{
    public enum LuaWatchFrequency
    {
        EveryUpdate,
        EveryDialogueEntry
    }

    public delegate void LuaChangedDelegate(LuaWatchItem luaWatchItem, Lua.Result newValue);

    public class LuaWatchItem
    {
        internal readonly string expression;
        internal readonly LuaWatchFrequency frequency;
        internal readonly LuaChangedDelegate handler;
        private string lastValue;

        internal LuaWatchItem(string expression, LuaWatchFrequency frequency, LuaChangedDelegate handler)
        {
            this.expression = expression;
            this.frequency = frequency;
            this.handler = handler;
            lastValue = Evaluate().AsString;
        }

        internal void Check()
        {
            var result = Evaluate();
            if (result.AsString == lastValue) return;
            lastValue = result.AsString;
            handler(this, result);
        }

        private Lua.Result Evaluate()
        {
            return Lua.Run("return " + expression);
        }
    }
}
