using Xunit;

namespace Game.Tests
{
    public class StartTests : GameTest
    {
        [Fact]
        public void StartShowsTheStartScreenAndTheHeaderFromLua()
        {
            string shown = Run("show");
            Assert.Contains("pages: StartScreen", shown);
            Assert.Contains("Health: 80", shown);
            Assert.Contains("Money: 40", shown);
        }
    }
}
