/*
 * Drives the glossary tab after a new game and checks the section, subsection and entry labels in
 * the show output. Opening the tab lists the sections, the first section's subsections, and Heresy
 * as the open subsection. Clicking a section or subsection name replaces what is shown, and
 * reopening the tab goes back to the first section. Some tests set fields on scene components
 * directly and then read those components.
 */
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class GlossaryTests : GameTest
    {
        [Fact]
        public void OpeningTheGlossaryTwiceShowsEachSectionOnceAndTheFirstSubsection()
        {
            // A subsection with no section is left out.
            string shown = Run("click NewGame", "lua Item[\"Glossary_Wheel\"].Section = \"0x0000000000000000\"", "click GlossaryTab", "click GlossaryTab", "show");
            // Assert.Single on the regex matches shows that the second GlossaryTab click did not
            // add the section buttons again.
            Assert.Single(Regex.Matches(shown, "Section: Church"));
            Assert.Single(Regex.Matches(shown, "Section: Law"));
            Assert.Contains("Subsection: Heresy", shown);
            Assert.Contains("Subsection: Saints", shown);
            Assert.Contains("SubsectionName: Heresy", shown);
            Assert.Contains("EntryText: The Cathars hold the world to be the devil's work.\nEntrySource: The inquisitor", shown);
            Assert.Contains("EntryText: A recanting heretic wears the yellow cross.", shown);
            Assert.DoesNotContain("falls again", shown);
            Assert.DoesNotContain("wheel", shown);

            // The section buttons' container apart from the bookmarks container.
            GameObject.Find("Glossary").GetComponent<MellaVia.Engine.GlossaryUI>().ContainerBookmarks = new GameObject("Bookmarks");
            // Even with a separate bookmarks container set on GlossaryUI, reopening the tab still
            // yields one Law section button.
            Assert.Single(Regex.Matches(Run("click GlossaryTab", "show"), "Section: Law"));
        }

        [Fact]
        public void PickingASectionShowsItsSubsections()
        {
            // Clicking Law swaps the subsection list for Law's and opens The wheel as the current
            // subsection.
            string shown = Run("click NewGame", "click GlossaryTab", "click Law", "show");
            Assert.Contains("Subsection: The wheel", shown);
            Assert.DoesNotContain("Subsection: Heresy", shown);
            Assert.Contains("SubsectionName: The wheel", shown);
            Assert.Contains("EntryText: Breaking on the wheel is kept for murderers.", shown);
        }

        [Fact]
        public void PickingASubsectionShowsItsEntriesAndNoSourceLineWhereThereIsNoSource()
        {
            string shown = Run("click NewGame", "click GlossaryTab", "click Saints", "show");
            Assert.Contains("SubsectionName: Saints", shown);
            Assert.Contains("EntryText: Saint Agatha guards the town against fire.", shown);
            Assert.DoesNotContain("Cathars", shown);
            // Heresy, shown first, has no picture; Saints has one.
            Assert.True(GameObject.Find("SubsectionImage").GetComponent<UnityEngine.UI.Image>().enabled);
            Run("click Heresy");
            // FindObjectsOfType returns only active objects, so the search covers the entries now
            // shown; Single fails if none or two match.
            GlossaryEntryUI[] entries = Object.FindObjectsOfType<GlossaryEntryUI>();
            // An entry without a source has its EntrySource component disabled.
            Assert.False(entries.Single(e => e.EntryDescription.text.Contains("yellow cross")).EntrySource.enabled);
            Assert.True(entries.Single(e => e.EntryDescription.text.Contains("Cathars")).EntrySource.enabled);
        }

        [Fact]
        public void ReopeningAfterPickingASectionShowsTheFirstSectionsOwnSubsection()
        {
            // Law is picked and the tab is then clicked again; the view goes back to Heresy rather
            // than staying on the last section picked.
            string shown = Run("click NewGame", "click GlossaryTab", "click Law", "click GlossaryTab", "show");
            Assert.Contains("Subsection: Heresy", shown);
            Assert.Contains("SubsectionName: Heresy", shown);
            Assert.DoesNotContain("The wheel", shown);
        }
    }
}
