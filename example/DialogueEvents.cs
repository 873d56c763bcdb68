using PixelCrushers.DialogueSystem;
using UnityEngine;
using UnityEngine.Events;

namespace Example
{
    /// <summary>
    /// The scene's dialogue events (a Dialogue System Events component in a Unity scene): each
    /// shown dialogue entry goes to onConversationLine, whose listeners the scene wires.
    /// </summary>
    public class DialogueEvents : MonoBehaviour
    {
        public UnityEvent<DialogueEntry> onConversationLine = new UnityEvent<DialogueEntry>();

        void Awake()
        {
            DialogueManager.EntryShown += onConversationLine.Invoke;
        }
    }
}
