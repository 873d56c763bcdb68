// Stand-in for the Dialogue System's Lua wrapper (not the real library), on the MoonSharp interpreter.
using System.Globalization;
using System.Linq;
using System.Reflection;
using MoonSharp.Interpreter;

namespace PixelCrushers.DialogueSystem
{
    public sealed class Lua
    {
        internal static Script Environment = NewScript();

        internal static Script NewScript()
        {
            // MoonSharp takes the engine stand-in for Unity and prints that Unity's script loader failed: keep that quiet.
            var output = System.Console.Out;
            System.Console.SetOut(System.IO.TextWriter.Null);
            var script = new Script();
            System.Console.SetOut(output);
            return script;
        }

        public struct Result
        {
            private readonly DynValue value;

            internal Result(DynValue value)
            {
                this.value = value;
            }

            private DynValue Value
            {
                get { return value ?? DynValue.Nil; }
            }

            public string AsString
            {
                get
                {
                    switch (Value.Type)
                    {
                        case DataType.Number: return Value.Number.ToString(CultureInfo.InvariantCulture);
                        case DataType.Boolean: return Value.Boolean ? "True" : "False";
                        case DataType.String: return Value.String;
                        default: return "";
                    }
                }
            }

            public float AsFloat
            {
                get { return (float)Number; }
            }

            public int AsInt
            {
                get { return (int)Number; }
            }

            private double Number
            {
                get
                {
                    if (Value.Type == DataType.Number) return Value.Number;
                    double.TryParse(AsString, NumberStyles.Float, CultureInfo.InvariantCulture, out var d);
                    return d;
                }
            }

            public bool AsBool
            {
                get { return Value.Type == DataType.Boolean ? Value.Boolean : string.Equals(AsString, "true", System.StringComparison.OrdinalIgnoreCase); }
            }

            public override string ToString()
            {
                return AsString;
            }
        }

        /// <summary>
        /// A Lua syntax or runtime error throws out of DoString here; the Dialogue System's Lua.Run
        /// catches and logs it unless it is called with allowExceptions.
        /// </summary>
        internal static Result Run(string code)
        {
            return string.IsNullOrEmpty(code) ? new Result() : new Result(Environment.DoString(code));
        }

        public static void RegisterFunction(string functionName, object target, MethodInfo method)
        {
            Environment.Globals[functionName] = DynValue.NewCallback((context, args) =>
            {
                var parameters = method.GetParameters().Select((p, i) => args[i].ToObject(p.ParameterType)).ToArray();
                return DynValue.FromObject(Environment, method.Invoke(target, parameters));
            });
        }

        public static void UnregisterFunction(string functionName)
        {
            Environment.Globals[functionName] = DynValue.Nil;
        }
    }
}
