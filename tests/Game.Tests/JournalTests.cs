/*
 * Checks the journal tab: case groups as bookmarks, the case tabs of the picked group, the
 * selected case's suspect, verdict and numbered clues, and the clues scroll bar. Each test starts
 * a new game, opens the tab and reads the show output. The picked group and tab are also read from
 * Animator bools on their objects. Some tests set component fields directly before clicking again.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class JournalTests : GameTest
    {
        [Fact]
        public void OpeningTheJournalShowsActiveGroupsAndTheFirstCaseWithItsActiveCluesNumbered()
        {
            // A slot whose id matches no item is skipped.
            string shown = Run("click NewGame", "lua Item[\"CaseGroup_Relic\"].CaseGroup_CaseSlot2 = \"0x0100000000014099\"", "click JournalTab", "show");
            // Exactly two CaseGroup labels are shown.
            Assert.Equal(2, Regex.Matches(shown, "CaseGroup: ").Count);
            // The "(2)" is part of the group's label, and the same text names its bookmark object,
            // which is looked up by that name later.
            Assert.Contains("CaseGroup: The Miller's Death (2)", shown);
            Assert.Contains("CaseGroup: The Stolen Relic", shown);
            Assert.Contains("CaseTab1: The miller", shown);
            Assert.Contains("CaseTab2: The widow", shown);
            Assert.DoesNotContain("CaseTab3", shown);
            Assert.Contains("CaseSuspect: The miller's apprentice", shown);
            // Clue numbers are wrapped in bold tags and count from 1, and an update line follows
            // its clue without a number.
            Assert.Contains("ClueText: <b>1) </b>Flour on the apprentice's sleeves.", shown);
            Assert.Contains("ClueUpdate1Text: He says he carried sacks all night.", shown);
            Assert.Contains("ClueText: <b>2) </b>A boot print by the millrace.", shown);
            Assert.DoesNotContain("abbey", shown);
            // The first case shown has no verdict, so there are no Verdict labels.
            Assert.DoesNotContain("Verdict", shown);
        }

        [Fact]
        public void PickingAGroupShowsItsFirstCaseAndReleasesTheOtherBookmarks()
        {
            string shown = Run("click NewGame", "click JournalTab", "click The Stolen Relic", "show");
            Assert.Contains("CaseTab1: The relic", shown);
            Assert.DoesNotContain("CaseTab2", shown);
            Assert.Contains("VerdictSeal: Not guilty", shown);
            Assert.Contains("VerdictDescription: The monk did not take the bone.", shown);
            Assert.Contains("CaseConclusion: Rats dragged the bone under the altar.", shown);
            // The bookmark left unpicked has its Normal bool set and the picked one has Pressed
            // set.
            Assert.True(GameObject.Find("The Miller's Death (2)").GetComponentInChildren<Animator>().GetBool("Normal"));
            Assert.True(GameObject.Find("The Stolen Relic").GetComponentInChildren<Animator>().GetBool("Pressed"));
        }

        [Fact]
        public void PickingATabShowsThatCase()
        {
            string shown = Run("click NewGame", "click JournalTab", "click CaseTab2", "show");
            Assert.Contains("CaseDescription: The miller's widow is said to have poisoned him first.", shown);
            Assert.Contains("VerdictSeal: Guilty", shown);
            Assert.Contains("CaseConclusion: She confessed on the wheel.", shown);
            Assert.Contains("ClueText: <b>1) </b>A vial of hemlock under the widow's bed.", shown);
            Assert.DoesNotContain("Flour", shown);
            // Tab state is kept in Animator bools: Selected on the picked tab and Default on the
            // other.
            Assert.True(GameObject.Find("CaseTab2").GetComponent<Animator>().GetBool("Selected"));
            Assert.True(GameObject.Find("CaseTab1").GetComponent<Animator>().GetBool("Default"));

            // A clue prefab that keeps the component's default rich-text list (one empty entry).
            GameObject.Find("Journal").GetComponent<CasesUI>().ClueDescriptionUIPrefab.RichTextsToAppend = new List<string> { string.Empty };
            shown = Run("click CaseTab1", "show");
            Assert.Contains("ClueText: 1) Flour on the apprentice's sleeves.", shown);
            Assert.Contains("ClueUpdate1Text: He says he carried sacks all night.", shown);
        }

        [Fact]
        public void TheCluesScrollBarIsAtTheTopOnEachCaseAndInteractableWhenShown()
        {
            Assert.Contains("CluesScrollbar: 1", Run("click NewGame", "click JournalTab", "show"));
            // The bar still reads 0.2 after a 0.3-second wait, and it is back at 1 after a change
            // of case.
            Assert.Contains("CluesScrollbar: 0.2", Run("wait 0.05", "set CluesScrollbar 0.2", "wait 0.3", "show"));
            Assert.Contains("CluesScrollbar: 1", Run("click CaseTab2", "show"));
            Scrollbar bar = GameObject.Find("CluesScrollbar").GetComponent<Scrollbar>();
            // Interactable is turned off here; reopening the journal turns it back on and moves
            // the bar back to 1, even though it was set to 0.3.
            bar.interactable = false;
            Assert.Contains("CluesScrollbar: 1", Run("set CluesScrollbar 0.3", "click GlossaryTab", "click JournalTab", "show"));
            Assert.True(bar.interactable);
        }

        [Fact]
        public void ReopeningTheJournalRebuildsTheBookmarksOnTheGroupLastPicked()
        {
            // Reopening rebuilds the same two bookmarks and keeps the last picked group, whose tab
            // is the relic's.
            string shown = Run("click NewGame", "click JournalTab", "click The Stolen Relic", "click JournalTab", "show");
            Assert.Equal(2, Regex.Matches(shown, "CaseGroup: ").Count);
            Assert.Contains("CaseTab1: The relic", shown);
        }
    }
}
