/*
 * Checks the settings window and the header tooltip through the command runner, reading the
 * results from Screen, PlayerPrefs, the SettingsUI component and the HeaderTooltip object. Several
 * tests call NewRun, which quits and starts again, so that a value is shown to come back from
 * storage and not from the live UI. Sounds and errors are read from standard error, which Logged
 * captures around a block of commands.
 */
using System;
using System.IO;
using MellaVia.Engine;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class SettingsTests : GameTest
    {
        /// <summary>
        /// Looked up on every access, so after NewRun it finds the component of the new run.
        /// </summary>
        static SettingsUI Settings => UnityEngine.Object.FindObjectOfType<SettingsUI>();

        /// <summary>
        /// Null while no tooltip object exists, which the tests use to assert that the tooltip is
        /// hidden.
        /// </summary>
        static GameObject Tooltip => GameObject.Find("HeaderTooltip");

        /// <summary>What the commands log (sounds, errors), from the engine's log.</summary>
        static string Logged(Action action)
        {
            // The previous writer is put back in finally, so a throwing command does not leave
            // stderr redirected for later tests.
            TextWriter error = Console.Error;
            StringWriter log = new StringWriter();
            Console.SetError(log);
            try { action(); }
            finally { Console.SetError(error); }
            return log.ToString();
        }

        void NewRun()
        {
            // Quitting before Start lets the next run begin from what this run stored.
            Run("quit");
            Start();
        }

        [Fact]
        public void ResolutionAndFullScreenAreAppliedSavedAndRestored()
        {
            // Dropdown index 1 gives 1600 x 900 windowed, stored as a width, a height and 0 for
            // the full-screen flag.
            Run("click SettingsIcon", "set ResolutionDropdown 1");
            Assert.Equal((1600, 900, false), (Screen.width, Screen.height, Screen.fullScreen));
            Assert.Equal((1600, 900, 0), (PlayerPrefs.GetInt("SettingsWindowsWidth"), PlayerPrefs.GetInt("SettingsWindowsHeight"), PlayerPrefs.GetInt("SettingsFullScreen")));

            // Toggling full screen switches to 1920 x 1080 and stores 1 for the flag.
            Run("click FullScreenToggle");
            Assert.Equal((1920, 1080, true), (Screen.width, Screen.height, Screen.fullScreen));
            Assert.Equal((1920, 1080, 1), (PlayerPrefs.GetInt("SettingsWindowsWidth"), PlayerPrefs.GetInt("SettingsWindowsHeight"), PlayerPrefs.GetInt("SettingsFullScreen")));

            NewRun();
            // After a restart the toggle is on and the dropdown shows index 2, the entry for the
            // 1920 x 1080 size stored earlier.
            Assert.True(Settings.FullScreen.isOn);
            Assert.Equal(2, Settings.ResolutionChoise.value);

            // Choosing index 2 and then switching full screen off gives 1920 x 1080 windowed after
            // a restart.
            Run("click SettingsIcon", "set ResolutionDropdown 2", "click FullScreenToggle");
            NewRun();
            Assert.Contains("screen: 1920 x 1080, windowed", Run("show"));
        }

        [Fact]
        public void LanguageSwitchesDialogueVersionLabelAndTooltipAndStaysForTheNextRun()
        {
            // Switching language during a conversation retranslates the current line, its
            // response, the version label and the tooltip. The wait of 0.1 covers the hover delay.
            Run("click NewGame", "click SettingsIcon", "set LanguageDropdown 1", "hover Health", "wait 0.1");
            string shown = Run("show");
            Assert.Contains("dialogue: Рассвет.", shown);
            Assert.Contains("1. Взяться за работу.", shown);
            Assert.Contains("Local: ru Version: 1.0", shown);
            Assert.Contains("HeaderTooltipText: Здоровье", shown);

            NewRun();
            shown = Run("click NewGame", "click SettingsIcon", "show");
            Assert.Contains("dialogue: Рассвет.", shown);
            Assert.Contains("Local: ru", shown);
            // The dropdown index comes back as 1 in the new run.
            Assert.Equal(1, Settings.LanguageChoise.value);
        }

        [Fact]
        public void LanguageChosenBeforeAnyConversationAppliesToTheNewGame()
        {
            // The label reads en before any change. A choice made on the start screen is then used
            // by the conversation that starts next.
            Assert.Contains("Local: en", Run("click SettingsIcon", "show"));
            Run("set LanguageDropdown 1", "click NewGame");
            Assert.Contains("dialogue: Рассвет.", Run("show"));
        }

        [Fact]
        public void VolumesAreKeptAndANewRunShowsThemWithoutReapplying()
        {
            // Setting a volume plays soundHit, and both values are stored as floats under SM_
            // keys.
            Assert.Contains("Sound played: soundHit", Logged(() => Run("click SettingsIcon", "set MusicVolume 0.25", "set SoundVolume 0.5")));
            Assert.Equal((0.25f, 0.5f), (PlayerPrefs.GetFloat("SM_MusicVolume"), PlayerPrefs.GetFloat("SM_SoundVolume")));

            // A new run puts the stored values on the sliders without playing the sound again.
            Assert.DoesNotContain("soundHit", Logged(NewRun));
            Assert.Equal((0.25f, 0.5f), (Settings.MusicVolume.value, Settings.SoundVolume.value));
        }

        [Fact]
        public void MuteSilencesSoundsAndANewRunShowsIt()
        {
            // A single mute toggle stores 1 for both music and sound.
            Run("click SettingsIcon", "click MuteToggle");
            Assert.Equal((1, 1), (PlayerPrefs.GetInt("SM_MusicMute"), PlayerPrefs.GetInt("SM_SoundMute")));

            NewRun();
            Assert.True(Settings.Mute.isOn);
            // After a restart the toggle shows mute, and toggling it again plays soundHit.
            Assert.Contains("Sound played: soundHit", Logged(() => Run("click SettingsIcon", "click MuteToggle")));
        }

        [Fact]
        public void HoveringAHeaderIconShowsItsTooltipBelowItAfterTheDelay()
        {
            // The tooltip appears only after 0.1 seconds of hover in total; at 0.05 no tooltip
            // object exists yet.
            Run("hover Health", "wait 0.05");
            Assert.Null(Tooltip);
            string shown = Run("wait 0.05", "show");
            Assert.Contains("HeaderTooltipText: Health", shown);
            // The tooltip is expected at 300, 1015, below the Health icon.
            Assert.Equal((300f, 1015f), (Tooltip.transform.position.x, Tooltip.transform.position.y));

            Run("leave Health");
            Assert.Null(Tooltip);
            // Leaving before the delay ends cancels the pending tooltip, so none shows even after
            // 0.2 seconds.
            Run("hover Money", "leave Money", "wait 0.2");
            Assert.Null(Tooltip);
        }

        [Fact]
        public void MapDiaryTooltipWaitsTwoSecondsAndPressSwapsIt()
        {
            // The map/diary icon uses a two-second delay: nothing shows at 1.9 and the tooltip
            // shows at 2.0.
            Run("hover MapDiaryIcon", "wait 1.9");
            Assert.Null(Tooltip);
            Assert.Contains("HeaderTooltipText: Map", Run("wait 0.1", "show"));

            // Pressing the icon swaps its tooltip text from Map to Diary.
            Run("leave MapDiaryIcon", "press MapDiaryIcon", "hover MapDiaryIcon", "wait 2");
            Assert.Contains("HeaderTooltipText: Diary", Run("show"));
        }
    }
}
