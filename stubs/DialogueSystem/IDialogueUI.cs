// Stand-in for the Dialogue System's IDialogueUI (not the real library): the host prints the dialogue itself.
namespace PixelCrushers.DialogueSystem
{
    public interface IDialogueUI
    {
        void Open();
    }
}
