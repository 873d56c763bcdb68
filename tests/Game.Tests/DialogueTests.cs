using PixelCrushers.DialogueSystem;
using Xunit;

namespace Game.Tests
{
    public class DialogueTests : GameTest
    {
        [Fact]
        public void SetTimeoutInAnEntrySequenceSetsTheResponseTimeout()
        {
            DialogueManager.StartConversation("Timeouts");
            Assert.Contains("dialogue: Answer quickly.", Run("show"));
            Assert.Equal(5f, DialogueManager.DisplaySettings.inputSettings.responseTimeout);

            Assert.Contains("dialogue: Take your time.", Run("next", "show"));
            Assert.Equal(0f, DialogueManager.DisplaySettings.inputSettings.responseTimeout);
        }
    }
}
