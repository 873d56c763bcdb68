/*
 * Checks the map page, opened both from the header button and from a dialogue travel line.
 * Clicking a location shows its activity and, where it has one, its time cost, and MapBack returns
 * to the Diary. During a dialogue travel MapBack is refused until MapConfirm sets out to the
 * picked place. After a travel, the header map shows no activity and refuses MapConfirm.
 */
using System;
using PixelCrushers.DialogueSystem;
using Xunit;

namespace Game.Tests
{
    public class MapTests : GameTest
    {
        [Fact]
        public void HeaderMapShowsLocationsAndBackReturnsToTheDiary()
        {
            Assert.Contains("pages: StartScreen, Map", Run("click NewGame", "click MapButton", "show"));
            string tavern = Run("click MapTavern", "show");
            Assert.Contains("LocationActivityDescription: Ale, rumours and a card game in the back room.", tavern);
            Assert.Contains("UILabelLocTimeCost: Time cost", tavern);
            Assert.Contains("LocationTimeCost: 2", tavern);
            string church = Run("click MapChurch", "show");
            Assert.Contains("LocationActivityDescription: A quiet prayer before the altar.", church);
            Assert.DoesNotContain("Time cost", church);
            Assert.Contains("pages: StartScreen, Diary", Run("click MapBack", "show"));
        }

        [Fact]
        public void DialogueTravelSetsTheHeroLocationAndReturnsToTheDiary()
        {
            Assert.Contains("pages: StartScreen, Map", Run("click NewGame", "choose 3", "show"));
            Assert.True(DialogueLua.GetVariable("Map.TravelIsGenerallyPossible").AsBool);
            // Run does not catch exceptions, so the ArgumentException from the refused click
            // reaches Assert.Throws.
            Assert.Throws<ArgumentException>(() => Run("click MapBack"));
            string shown = Run("click MapChurch", "click MapConfirm", "show");
            Assert.Contains("pages: StartScreen, Diary", shown);
            Assert.Contains("dialogue: You lock the door and set out into town.", shown);
        }

        [Fact]
        public void AfterATravelTheHeaderMapOnlyLooks()
        {
            Run("click NewGame", "choose 3", "click MapTavern", "click MapConfirm", "click MapButton");
            Assert.DoesNotContain("LocationActivityDescription", Run("show"));
            Run("click MapChurch");
            // Once the travel is done, confirming from the header map is refused just like going
            // back was during the travel.
            Assert.Throws<ArgumentException>(() => Run("click MapConfirm"));
            Assert.Contains("pages: StartScreen, Diary", Run("click MapBack", "show"));
        }
    }
}
