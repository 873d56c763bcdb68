// Stand-in for the Dialogue System's DisplaySettings (not the real library): only the response timeout.
namespace PixelCrushers.DialogueSystem
{
    public class DisplaySettings
    {
        public InputSettings inputSettings = new InputSettings();

        public class InputSettings
        {
            public float responseTimeout;
        }
    }
}
