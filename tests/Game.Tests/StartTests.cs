/*
 * Checks the start screen, the opening of the first day and the rules that react to Lua variables.
 * Header values follow writes, stamina below zero spills into health, and health, sanity, chaos or
 * GameOver can end the game. Logged redirects stderr around a list of commands so analytics lines
 * can be counted. Count escapes the text it searches for, so brackets and equals signs match
 * literally.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

namespace Game.Tests
{
    public class StartTests : GameTest
    {
        /// <summary>Runs the commands and returns what the game logged to stderr.</summary>
        string Logged(params string[] commands)
        {
            // Restored in finally, so a throwing command still leaves stderr as it was.
            TextWriter error = Console.Error;
            StringWriter log = new StringWriter();
            Console.SetError(log);
            try { Run(commands); }
            finally { Console.SetError(error); }
            return log.ToString();
        }

        static int Count(string text, string part) => Regex.Matches(text, Regex.Escape(part)).Count;

        [Fact]
        public void StartShowsTheStartScreenAndTheHeaderFromLua()
        {
            // Without a new game, the header already shows values taken from Lua: 80, 70, 60, 40
            // and 0.
            string shown = Run("show");
            Assert.Contains("pages: StartScreen", shown);
            Assert.Contains("Health: 80", shown);
            Assert.Contains("Sanity: 70", shown);
            Assert.Contains("Stamina: 60", shown);
            Assert.Contains("Money: 40", shown);
            Assert.Contains("Chaos: 0", shown);
        }

        [Fact]
        public void NewGameOpensTheDiaryAtDayZerosFirstLine()
        {
            // A new game opens the diary over the start screen and stores LastDay as 1 straight
            // away.
            string shown = Run("click NewGame", "show");
            Assert.Contains("pages: StartScreen, Diary", shown);
            Assert.Contains("dialogue: Dawn. A guard brings a purse", shown);
            Assert.Contains("2. Refuse and go to church.", shown);
            Assert.Equal(1, ZPlayerPrefs.GetInt("LastDay"));
        }

        [Fact]
        public void EntryScriptsMoveTheHeader()
        {
            // Choice 2 runs its entry script, giving sanity 77 and worldview -1.
            string shown = Run("click NewGame", "choose 2", "show");
            Assert.Contains("Sanity: 77", shown);
            Assert.Contains("Worldview: -1", shown);
            // Several assignments in one lua command all reach the header.
            shown = Run("lua Variable['Character.Health'] = 65; Variable['Character.Stamina'] = 50; Variable['Inventory.Money'] = 12",
                "lua Variable['World.Politics'] = 2; Variable['World.Conscience'] = -3; Variable['World.ChaosLevel'] = 1", "show");
            Assert.Contains("Health: 65", shown);
            Assert.Contains("Stamina: 50", shown);
            Assert.Contains("Money: 12", shown);
            Assert.Contains("Politics: 2", shown);
            Assert.Contains("Conscience: -3", shown);
            Assert.Contains("Chaos: 1", shown);
        }

        [Fact]
        public void StaminaBelowZeroFromAnEntryScriptTakesHalfTheOverflowFromHealth()
        {
            // Stamina going from 60 to -70 is shown as 0. Half of the 70 overflow, 35, is taken
            // from health 50, leaving 15.
            string shown = Run("click NewGame", "lua Variable['Character.Health'] = 50; Variable['Character.Stamina'] = 60",
                "lua Variable['Character.Stamina'] = -70", "show");
            Assert.Contains("Stamina: 0", shown);
            Assert.Contains("Health: 15", shown);
        }

        [Fact]
        public void EachShownLineClosesItsChangesIntoTheTip()
        {
            // The tip lists the shown line's changes, Money +15 then Health -10, right before the
            // dialogue text. After next the tip is gone.
            Assert.Contains("Tip: Money +15\nHealth -10\ndialogue:", Run("click NewGame", "wait 5", "choose 1", "wait 1", "show"));
            Assert.DoesNotContain("Tip:", Run("wait 2", "next", "show"));
        }

        [Fact]
        public void GameOverFromAnEntryScriptIsReportedOnce()
        {
            // Setting GameOver to 3 logs exactly one analytics line of type 3 and shows the
            // GameOver page.
            string logged = Logged("click NewGame", "lua Variable['World.GameOver'] = 3");
            Assert.Contains("pages: StartScreen, GameOver", Run("show"));
            Assert.Equal(1, Count(logged, "[analytics] game_over gameover_type=3"));
        }

        [Fact]
        public void HealthOrSanityAtZeroEndTheGameOnce()
        {
            // Health at 0 logs type 2001 once. Start begins a fresh run, where sanity at 0 logs
            // type 2002 once and the header shows 0.
            Assert.Equal(1, Count(Logged("click NewGame", "lua Variable['Character.Health'] = 0"), "game_over gameover_type=2001"));
            Assert.Contains("pages: StartScreen, GameOver", Run("show"));
            Start();
            Assert.Equal(1, Count(Logged("click NewGame", "lua Variable['Character.Sanity'] = 0"), "game_over gameover_type=2002"));
            Assert.Contains("Sanity: 0", Run("show"));
        }

        [Fact]
        public void ChaosEndsTheGameOnlyAtExactlyFive()
        {
            // Chaos values 4 and 6 end nothing; only exactly 5 logs type 0 and shows GameOver.
            string logged = Logged("click NewGame", "lua Variable['World.ChaosLevel'] = 4", "lua Variable['World.ChaosLevel'] = 6");
            Assert.DoesNotContain("game_over", logged);
            Assert.Contains("pages: StartScreen, Diary", Run("show"));
            Assert.Contains("game_over gameover_type=0", Logged("lua Variable['World.ChaosLevel'] = 5"));
            Assert.Contains("pages: StartScreen, GameOver", Run("show"));
        }
    }
}
