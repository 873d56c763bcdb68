/*
 * Drives the character sheet through text commands and checks the hero's parameter rows, the
 * assistant block and the no-assistant placeholder. Each test opens the sheet by clicking
 * CharacterButton and reads its labels from the show output. It reads the rows straight from the
 * scene through Rows. It then changes actor fields or variables through Lua, waits, and clicks
 * again so the sheet is built from the new values.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class CharacterTests : GameTest
    {
        /// <summary>The shown rows under a container, as "icon value" (value "" for a perk).</summary>
        static List<string> Rows(string container)
        {
            // GameObject.Find returns only an active object with that name, so the container has
            // to be on screen; if it is missing, .transform throws a NullReferenceException.
            Transform rows = GameObject.Find(container).transform;
            // Rows keep their child order. A row with no StatValue yields just its sprite name
            // because Trim drops the trailing space: sprite CanPersuade gives "CanPersuade", while
            // sprite MaxHealth with text 100 gives "MaxHealth 100".
            return Enumerable.Range(0, rows.childCount).Select(i => rows.GetChild(i).GetComponent<UIRow>())
                .Select(r => (r.UIImage.sprite.name + " " + (r.StatValue == null ? "" : r.StatValue.text)).Trim()).ToList();
        }

        [Fact]
        public void TheCharacterSheetListsTheHerosValuesAndShowsARaisedMaximumWhenShownAgain()
        {
            string shown = Run("click CharacterButton", "show");
            Assert.Contains("CharacterParametersTitle: Parameters", shown);
            List<string> rows = Rows("CharacterParameterRows");
            // Ten rows are expected: the first four and the last four (Skip(6) of 10) are pinned,
            // and rows five and six are left unchecked.
            Assert.Equal(10, rows.Count);
            Assert.Equal(new[] { "MaxHealth 100", "MaxStamina 100", "MaxMental 100", "BattleMentalArmor 1" }, rows.Take(4));
            Assert.Equal(new[] { "BattleMentalAttack 1", "BattleIntimidationAttack 1", "BattlePhysicAttack 1", "BattlePhysicMeleeAttack 2" }, rows.Skip(6));

            // CharacterButton is clicked before the Lua change and once more at the end, so the
            // sheet read afterwards is built from the raised values and the bought Endurance
            // skill.
            Run("click CharacterButton", "lua Actor[\"Executioner\"].StaminaRestoreKoeff = 1.5; Variable[\"Character.Update\"] = true", "wait 1",
                "click SkillsButton", "click SkillEndurance", "click SkillModalYes", "click CharacterButton");
            // After the skill both maxima read 110 while MaxMental stays 100, and the stamina
            // factor set in Lua appears as the fifth row.
            Assert.Equal(new[] { "MaxHealth 110", "MaxStamina 110", "MaxMental 100", "BattleMentalArmor 1", "RestoreStaminaKoeff 1.5" }, Rows("CharacterParameterRows").Take(5));
        }

        [Fact]
        public void TheAssistantSheetShowsTheAssistantsNameTrustAndPerkRows()
        {
            string shown = Run("click CharacterButton", "show");
            Assert.Contains("AssistantLabel: Assistant", shown);
            Assert.Contains("AssistantName: Hans, the apprentice", shown);
            Assert.Contains("AssistantTrust: 3", shown);
            Assert.True(GameObject.Find("AssistantPortrait").GetComponent<Image>().enabled);
            // A perk row has no StatValue, so it shows only its icon name, as CanPersuade does.
            Assert.Equal(new[] { "CanPersuade", "Persuasion 2", "Intimidation 1" }, Rows("AssistantRows"));

            // A level that needs Prayer counts only while Prayer is active; its armor is its own.
            Run("click CharacterButton", "lua Actor[\"Apprentice\"].AssistantLevelSlot1 = \"0x0100000000009010\"; " +
                "Actor[\"Butcher\"].SkillNeededSlot = \"0x0100000000005002\"; Actor[\"Butcher\"].MentalArmor = 2; Actor[\"Butcher\"].MentalRestore = 2; Variable[\"Character.Update\"] = true",
                "wait 1", "click CharacterButton");
            // The assistant still shows three rows after this update.
            Assert.Equal(3, Rows("AssistantRows").Count);
            // This time Character.Update is set to false together with the Worldview change, and
            // the sheet is reopened after the wait.
            Run("click CharacterButton", "lua Variable[\"World.Worldview\"] = -1; Variable[\"Character.Update\"] = false", "wait 1", "click CharacterButton");
            Assert.Contains("PhysicMeleeAttack 1", Rows("AssistantRows"));
            Assert.Contains("MentalKoeff 2", Rows("AssistantRows"));
            // Sanity set to 60 in Lua is shown as 58 after one second, so the label is not the raw
            // variable.
            Assert.Contains("Sanity: 58", Run("lua Variable[\"Character.Sanity\"] = 60", "wait 1", "show"));
        }

        [Fact]
        public void WithNoAssistantTheSheetShowsThePlaceholderWithoutPortraitTrustOrRows()
        {
            // The sheet is clicked twice and then a new Assistant value is written with
            // Character.Update raised; the next click shows the sheet built from it.
            Run("click CharacterButton", "click CharacterButton",
                "lua Actor[\"Executioner\"].Assistant = \"0x0000000000000000\"; Variable[\"Character.Update\"] = true");
            string shown = Run("click CharacterButton", "show");
            Assert.Contains("AssistantName: No assistant", shown);
            // The trust label is gone altogether, not just blank.
            Assert.DoesNotContain("AssistantTrust:", shown);
            Assert.False(GameObject.Find("AssistantPortrait").GetComponent<Image>().enabled);
            // Rows yields an empty list when the container has no children.
            Assert.Empty(Rows("AssistantRows"));
        }
    }
}
