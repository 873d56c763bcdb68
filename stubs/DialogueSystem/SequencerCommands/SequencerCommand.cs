// Stand-in for the Dialogue System's SequencerCommand (not the real library): a component made for one
// sequence command, holding its parameters.
using System.Globalization;
using UnityEngine;

namespace PixelCrushers.DialogueSystem.SequencerCommands
{
    public class SequencerCommand : MonoBehaviour
    {
        internal string[] parameters = new string[0];

        protected float GetParameterAsFloat(int i, float defaultValue)
        {
            return i < parameters.Length && float.TryParse(parameters[i], NumberStyles.Float, CultureInfo.InvariantCulture, out var f) ? f : defaultValue;
        }

        protected void Stop()
        {
            Destroy(this);
        }
    }
}
