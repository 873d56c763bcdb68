// Stand-in for the Dialogue System's DialogueDebug (not the real library): the info log switch.
namespace PixelCrushers.DialogueSystem
{
    public static class DialogueDebug
    {
        public static bool LogInfo { get; set; }
    }
}
