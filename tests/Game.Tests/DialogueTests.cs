/*
 * Checks timed day-1 dialogue: after next, waits of 4, 2 and then 10 seconds decide which line or
 * choice is on screen.
 */
using Xunit;

namespace Game.Tests
{
    public class DialogueTests : GameTest
    {
        [Fact]
        public void SetTimeoutOnADayLineTakesTheFirstResponseInTimeAndSetTimeoutWithoutValueWaits()
        {
            Run("click StartDay1", "wait 5", "next");
            Assert.Contains("dialogue: A messenger brings a letter", Run("wait 4", "show"));
            Assert.Contains("dialogue: He shrugs and reads it out", Run("wait 2", "show"));
            Assert.Contains("  2. Stay home.", Run("wait 10", "show"));
        }
    }
}
