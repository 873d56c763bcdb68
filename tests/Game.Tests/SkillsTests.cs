/*
 * Covers the skills screen and the skill rules behind it. Tests open the screen with SkillsButton,
 * click skill icons and answer the learning modal. They then check experience, the Executioner's
 * actor fields in Lua, each skill's lit image, and the hero's maxima and summed bonuses.
 * World.Politics and World.Worldview, set through Lua, decide which tiers are open and which owned
 * skills are active. The helpers find objects by name when called, so they only work while that
 * object is in the scene.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using MellaVia.Engine;
using MellaVia.Engine.Variables;
using PixelCrushers.DialogueSystem;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class SkillsTests : GameTest
    {
        /// <summary>
        /// The live hero held by the variables manager, read fresh on each access.
        /// </summary>
        static Character Hero => ManagerVariables.Instance.character;

        static T Get<T>(string name) => GameObject.Find(name).GetComponent<T>();

        /// <summary>
        /// A skill counts as lit when its activated image is enabled.
        /// </summary>
        static bool Lit(string skill) => Get<CharacterSkillUI>(skill).ImageActivated.enabled;

        /// <summary>
        /// The modal counts as open only while an object with this name exists.
        /// </summary>
        static bool ModalOpen => GameObject.Find("SkillModal") != null;

        [Fact]
        public void OpeningTheScreenShowsExperienceTreesOwnedSkillsAndALockedTier()
        {
            // Politics 2 shows as Monarchy 2 and Revolution -2, mirrored. Prayer is already owned
            // and Endurance is not, and RationalismTier1 sits at half alpha as a locked tier.
            string shown = Run("lua Variable[\"World.Politics\"] = 2", "click SkillsButton", "show");
            Assert.Contains("ExperienceValue: 10", shown);
            Assert.Contains("UILabelRevolution: Revolution", shown);
            CharacterSkillsScreenUI screen = Get<CharacterSkillsScreenUI>("SkillsScreen");
            Assert.Equal((2, -2), (screen.MonarchyTreeValue, screen.RevolutionTreeValue));
            Assert.True(Lit("SkillPrayer"));
            Assert.False(Lit("SkillEndurance"));
            Assert.Equal(0.5f, Get<CanvasGroup>("RationalismTier1").alpha);
            Assert.False(ModalOpen);
        }

        [Fact]
        public void LearningASkillSpendsExperienceLightsItAndCountsItsBonuses()
        {
            // Learning Endurance takes experience from 10 to 7, seen both in the label and in Lua,
            // and sets SkillHave_3.
            Assert.Contains("SkillModalQuestion: Do you want to learn skill Endurance?", Run("click SkillsButton", "click SkillEndurance", "show"));
            Assert.Contains("ExperienceValue: 7", Run("click SkillModalYes", "show"));
            Assert.Equal(7, DialogueLua.GetVariable("Character.Experience").AsInt);
            Assert.True(DialogueLua.GetActorField("Executioner", "SkillHave_3").AsBool);
            Assert.True(Lit("SkillEndurance"));
            // With Endurance learned, max stamina is 110.
            Assert.Equal(110, Hero.max.Stamina);
            Assert.False(ModalOpen);

            // Clicking a skill that is already learned opens no modal.
            Run("click SkillEndurance");
            Assert.False(ModalOpen);
        }

        [Fact]
        public void NoClosesTheModalAndTheCardStillShowsOnHoverAfterwards()
        {
            // Answering No leaves experience at 10 and the skill unlearned. The hover card still
            // works afterwards.
            Run("click SkillsButton", "click SkillEndurance", "click SkillModalNo");
            Assert.False(ModalOpen);
            Assert.Equal(10, Hero.Experience);
            Assert.False(Lit("SkillEndurance"));
            Assert.False(DialogueLua.GetActorField("Executioner", "SkillHave_3").AsBool);
            Assert.Contains("SkillCardHeader: Endurance", Run("hover SkillEndurance", "show"));
        }

        [Fact]
        public void TooLittleExperienceBlinksTheExperienceAndOpensNoModal()
        {
            // With 10 experience, Headsman opens no modal. Instead both experience texts get the
            // TextBlinkingRed flag.
            Run("click SkillsButton", "click SkillHeadsman");
            Assert.False(ModalOpen);
            Assert.True(Get<Animator>("ExperienceValue").GetBool("TextBlinkingRed"));
            Assert.True(Get<Animator>("UILabelExperience").GetBool("TextBlinkingRed"));
        }

        [Fact]
        public void ALockedTierSkillBecomesLearnableOnceTheWorldviewReachesIt()
        {
            // At Worldview 0, Anatomy in the locked tier does nothing when clicked.
            Run("click SkillsButton", "click SkillAnatomy");
            Assert.False(ModalOpen);

            // The screen is closed, the worldview raised and the screen opened again, so it reads
            // the new value. After that the tier shows at full alpha and Anatomy opens the modal.
            Run("click SkillsButton", "lua Variable[\"World.Worldview\"] = 1", "click SkillsButton", "click SkillAnatomy");
            Assert.True(ModalOpen);
            Assert.Equal(1f, Get<CanvasGroup>("RationalismTier1").alpha);
        }

        [Fact]
        public void ASkillLockedAgainDoesNothingWhenClicked()
        {
            // The tier opens at Worldview 1, then the screen is closed and the worldview set back
            // to 0. On reopening the tier is locked again.
            Run("lua Variable[\"World.Worldview\"] = 1", "click SkillsButton", "click SkillsButton",
                "lua Variable[\"World.Worldview\"] = 0", "click SkillsButton", "click SkillAnatomy");
            Assert.False(ModalOpen);
        }

        [Fact]
        public void SkillsFollowTheWorldAxesAndTheirBonusesWithThem()
        {
            // Choice 2 on day zero raises sanity to 77 and activates Prayer, which sets
            // SkillActive_2 and a mental restore sum of 2.
            Assert.Contains("Sanity: 77", Run("click NewGame", "choose 2", "show"));
            Skill prayer = Hero.skillsHave.Keys.Single(x => x.technicalName == "skill_prayer");
            Assert.True(Hero.skillsActive[prayer]);
            Assert.True(DialogueLua.GetActorField("Executioner", "SkillActive_2").AsBool);
            Assert.Equal(2, Hero.skillSumVariables.restore.Mental);

            // Worldview 0 deactivates Prayer and takes its bonus out of the sum.
            Run("lua Variable[\"World.Worldview\"] = 0");
            Assert.False(Hero.skillsActive[prayer]);
            Assert.Equal(0, Hero.skillSumVariables.restore.Mental);

            // After the scene load and a hero reload, a change applies the skill once.
            TextWriter error = Console.Error;
            StringWriter log = new StringWriter();
            Console.SetError(log);
            // Each wait gives a second for the reload and for the worldview change to settle. A
            // single log match shows the change applied the skill only once.
            try { Run("lua Variable[\"Character.Update\"] = true", "wait 1", "lua Variable[\"World.Worldview\"] = -1", "wait 1"); }
            finally { Console.SetError(error); }
            Assert.Single(Regex.Matches(log.ToString(), "Apply skill - skill_prayer"));
        }

        [Fact]
        public void AMaximumBonusCountsOnceWhileActiveAndIsTakenBackWhenTheSkillTurnsInactive()
        {
            // Learning Anatomy raises max health from 100 to 110.
            Run("lua Variable[\"World.Worldview\"] = 1", "click SkillsButton", "click SkillAnatomy", "click SkillModalYes");
            Assert.Equal(110, Hero.max.Health);
            // Another axis change while the skill stays active does not add the bonus a second
            // time.
            Run("lua Variable[\"World.Politics\"] = 1");
            Assert.Equal(110, Hero.max.Health);
            // Making the skill inactive takes the 10 back.
            Run("lua Variable[\"World.Worldview\"] = 0");
            Assert.Equal(100, Hero.max.Health);
        }

        [Fact]
        public void HoveringASkillShowsItsCardAndLeavingHidesItAfterTheFade()
        {
            // The card shows description, tree, stat and value, with no persuasion line. Carriage
            // returns are stripped so that the multi-line check holds for CRLF text.
            string card = Run("click SkillsButton", "hover SkillEndurance", "show");
            Assert.Contains("SkillCardDescription: Long days at the block no longer tire you.", card);
            Assert.Contains("SkillCardTree: Neutral", card);
            Assert.Contains("SkillCardStat: Max stamina\nSkillCardValue: 10", card.Replace("\r", ""));
            Assert.DoesNotContain("Persuasion", card);
            // The card is still there right after leaving and gone after the 0.3 second fade.
            Assert.Contains("SkillCardHeader", Run("leave SkillEndurance", "show"));
            Assert.DoesNotContain("SkillCardHeader", Run("wait 0.3", "show"));
        }
    }
}
