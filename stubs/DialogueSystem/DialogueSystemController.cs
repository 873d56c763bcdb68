// Stand-in for the Dialogue System's DialogueSystemController (not the real library): on Awake it loads
// initialDatabase (or, when none is set, Resources "Database") into Lua afresh; each frame it checks the EveryUpdate watches and the response timeout.
using UnityEngine;

namespace PixelCrushers.DialogueSystem
{
    public class DialogueSystemController : MonoBehaviour
    {
        public DialogueDatabase initialDatabase;

        private void Awake()
        {
            if (initialDatabase == null) initialDatabase = DialogueDatabase.Load(Resources.Load<TextAsset>("Database").text);
            DialogueManager.Initialize(this);
        }

        private void Update()
        {
            DialogueManager.CheckWatches(LuaWatchFrequency.EveryUpdate);
            DialogueManager.CheckResponseTimeout();
        }
    }
}
