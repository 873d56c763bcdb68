// Stand-in for the Dialogue System's ConversationTrigger (not the real library), with the game's own
// Entity/OnUseEntity: start the conversation at the entry with that Title.
using UnityEngine;

namespace PixelCrushers.DialogueSystem
{
    public class ConversationTrigger : MonoBehaviour
    {
        public string conversation;
        public string Entity;

        public void OnUse()
        {
            DialogueManager.StartConversation(conversation);
        }

        public void OnUseEntity()
        {
            DialogueManager.StartConversation(conversation, Entity);
        }
    }
}
