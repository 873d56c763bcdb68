// Stand-in for the Dialogue System's events component (not the real library): each shown dialogue
// entry goes to onConversationLine, whose listeners the scene wires.
using UnityEngine;
using UnityEngine.Events;

namespace PixelCrushers.DialogueSystem
{
    public class DialogueEvents : MonoBehaviour
    {
        public UnityEvent<DialogueEntry> onConversationLine = new UnityEvent<DialogueEntry>();
    }
}
