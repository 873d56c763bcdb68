/*
 * Exercises persistence across a quit and a restart. Each test drives the game with Run, calls
 * Start to begin a fresh run, and then either reads stored values or resumes with Continue and
 * checks the shown screen. The stored pieces checked are the day number in ZPlayerPrefs, the last
 * entry identifier in ZPlayerPrefs, and a Lua snapshot in PlayerPrefs under savedgame followed by
 * the day index.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class SaveTests : GameTest
    {
        [Fact]
        public void QuitSavesTheDayTheShownEntryAndTheLuaState()
        {
            // After one choice on day zero, the snapshot in savedgame0 holds the money value 55.
            Run("click NewGame", "choose 1", "quit");
            Start();
            Assert.Equal(0, ZPlayerPrefs.GetInt("LastDay"));
            Assert.Equal("0x0100000000002003", ZPlayerPrefs.GetString("LastEntity"));
            Assert.Contains("\"Inventory.Money\":55", PlayerPrefs.GetString("savedgame0"));
        }

        [Fact]
        public void ContinueResumesTheSavedEntryWithTheSavedValues()
        {
            Run("click NewGame", "choose 1", "next", "quit");
            Start();
            // Continue shows the loading screen first, while the diary behind it already holds the
            // saved line and the saved header values.
            string shown = Run("click Continue", "show");
            Assert.Contains("pages: StartScreen, Diary", shown);
            Assert.Contains("LoadingScreen: Loading...", shown);
            Assert.Contains("dialogue: Night falls.", shown);
            Assert.Contains("Health: 70", shown);
            Assert.Contains("Money: 55", shown);
            // Five more seconds remove the loading screen, leaving Diary as the first page.
            shown = Run("wait 5", "show");
            Assert.StartsWith("pages: Diary", shown);
            Assert.DoesNotContain("Loading", shown);
        }

        [Fact]
        public void StartDayOneBeginsItsConversationWithTheObserversBack()
        {
            // StartDay1 needs no new game. Setting World.GameOver to 4 afterwards adds the
            // GameOver page.
            Assert.Contains("dialogue: A new day. The square is quiet.", Run("click StartDay1", "show"));
            Assert.Contains("pages: StartScreen, GameOver", Run("lua Variable['World.GameOver'] = 4", "show"));
            Run("next", "quit");
            Start();
            // Quitting here stores day 1 along with the game-over value in savedgame1, and
            // Continue then resumes at a later line of that day.
            Assert.Equal(1, ZPlayerPrefs.GetInt("LastDay"));
            Assert.Contains("\"World.GameOver\":4", PlayerPrefs.GetString("savedgame1"));
            Assert.Contains("dialogue: A messenger brings a letter from the magistrate", Run("click Continue", "show"));
        }

        [Fact]
        public void ContinueAfterTheMarketAndTheCarpenterRestoresTheInventoryAndTheHouse()
        {
            Run("click NewGame", "wait 5", "choose 5", "next", "next", "next", "next", "quit");
            Start();
            // The wait of 5 lets loading finish before the inventory tab is clicked. The backpack
            // items are expected in this exact order, with the Smokehouse in the house cell.
            string shown = Run("click Continue", "wait 5", "click InventoryTab", "show");
            Assert.StartsWith("pages: Diary", shown);
            Assert.Contains("dialogue: On the way home a thief", shown);
            Assert.Contains("BackpackCell: Sword Grease SealedLetter Dagger\nHouseCell: Smokehouse\n", shown);
        }

        [Fact]
        public void NewGameGoesThroughTheLoadingScreenForAtLeastFourSeconds()
        {
            // At three seconds the loading screen is still up; by five the diary shows its first
            // line.
            Assert.Contains("LoadingScreen: Loading...", Run("click NewGame", "wait 3", "show"));
            string shown = Run("wait 2", "show");
            Assert.StartsWith("pages: Diary", shown);
            Assert.Contains("dialogue: Dawn.", shown);
        }
    }
}
