using UnityEngine;

namespace PixelCrushers.DialogueSystem.SequencerCommands
{

    /// <summary>
    /// Sets a timeout on the current dialogue UI in case the player doesn't respond.
    /// </summary>
    public class SequencerCommandSetTimeout : SequencerCommand
    {

        public SequencerCommandSetTimeout()
        {
        }

        public void Start()
        {
            // A missing first parameter yields 0.
            var input = GetParameterAsFloat(0, 0f);
            if (DialogueDebug.LogInfo) Debug.Log(string.Format("{0}: Sequencer: SetTimeout({1})", new object[] { "Dialogue System", input }));
            // Without display or input settings, the value is silently dropped, though it is still
            // logged.
            if ((DialogueManager.DisplaySettings != null) && (DialogueManager.DisplaySettings.inputSettings != null))
            {
                DialogueManager.DisplaySettings.inputSettings.responseTimeout = input;
            }
            // Ends at once; nothing to wait for.
            Stop();
        }
    }
}
