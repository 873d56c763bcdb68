/*
 * Battle-screen tests that drive the game through Run command scripts (click, choose, lua, drag,
 * set, wait, show). They check the returned text, Dialogue System Lua fields, and the buttons and
 * images left in the scene. StartBattle reaches the battle from a new game through dialogue choice
 * 4. PickStage seeds UnityEngine.Random before clicking a stage, so a test's rolls come out the
 * same on every run. Each Run continues from the state the previous one left, so the order of
 * steps inside a test matters.
 */
using PixelCrushers.DialogueSystem;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class BattleTests : GameTest
    {
        /// <summary>
        /// Actor whose inventory fields the drag tests read back through DialogueLua.
        /// </summary>
        const string Hero = "Executioner";

        string StartBattle()
        {
            return Run("click NewGame", "choose 4", "show");
        }

        /// <summary>
        /// The seed is set before the click so the roll repeats. For example, seed 1 on stage 1
        /// gives a roll of 25 and a Fail. The 4-second wait comes before the page is shown.
        /// </summary>
        string PickStage(int stage, int seed)
        {
            UnityEngine.Random.InitState(seed);
            return Run("click BattleStage" + stage, "wait 4", "show");
        }

        /// <summary>
        /// GameObject.Find returns only active objects, so for a hidden button this throws rather
        /// than returning false.
        /// </summary>
        static bool Interactable(string name)
        {
            return GameObject.Find(name).GetComponent<Button>().interactable;
        }

        /// <summary>
        /// The image's alpha serves as the visibility check: 0 for a hidden slot, 1 for a shown
        /// one.
        /// </summary>
        static float Alpha(string name)
        {
            return GameObject.Find(name).GetComponent<Image>().color.a;
        }

        [Fact]
        public void DialogueStartsTheBattleWithEnemyOddsAndHeroStats()
        {
            string shown = StartBattle();
            Assert.Contains("pages: StartScreen, Battle", shown);
            Assert.Contains("BattleEnemyName: Drunk butcher", shown);
            // A stage's success, triumph and fail odds add up to 100, here 1 + 1 + 98.
            Assert.Contains("BattleStage1Success: 1%", shown);
            Assert.Contains("BattleStage1Triumph: 1%", shown);
            Assert.Contains("BattleStage1Fail: 98%", shown);
            Assert.Contains("BattleForceHero: 2", shown);
            Assert.Contains("BattleForceEnemy: 1", shown);
            Assert.False(Interactable("BattleStage0"));
            Assert.True(Interactable("BattleStage1"));
            Assert.True(Interactable("BattleStage3"));

            // The page knows an empty place by the lower-case null names. A place filled after it
            // was empty shows again when the page is drawn anew (here by a language change).
            Run("lua Item['NullWeapon'].technicalName = 'nullweapon'; Item['NullConsumable'].technicalName = 'nullconsumable'; Actor['Executioner'].InventoryitemPlace_6 = 5; ChangeItems()", "click SettingsIcon", "set LanguageDropdown 1");
            // With place 6 holding item 5 and the page redrawn, both slots stay hidden.
            Assert.Equal(0, Alpha("BattleBigItem2"));
            Assert.Equal(0, Alpha("BattleConsumable0"));
            // Filling places 4 and 6 and switching the language back redraws the page, so both
            // images return to full alpha.
            Run("lua Actor['Executioner'].InventoryitemPlace_4 = 2; Actor['Executioner'].InventoryitemPlace_6 = 3; ChangeItems()", "set LanguageDropdown 0");
            Assert.Equal(1, Alpha("BattleBigItem2"));
            Assert.Equal(1, Alpha("BattleConsumable0"));
        }

        [Fact]
        public void EnemyGearWornArmorAndSkillTriumphCountOnceInTheOdds()
        {
            // The lua lines set the butcher's and the apprentice's gear, give the gambeson 10
            // mental armor and place it, and add 9 to the prayer's intimidation triumph. Because
            // all this happens before choice 4 starts the battle, it is already counted in the
            // first odds shown.
            string shown = Run("click NewGame",
                "lua Actor['Butcher'].Weapon = '0x0100000000004006'; Actor['Butcher'].Armor = '0x0100000000004002'; Actor['Apprentice'].Weapon = '0x0100000000004006'",
                "lua Item['Gambeson'].BattleMental_Armor = 10; Actor['Executioner'].InventoryitemHave_5 = true; Actor['Executioner'].InventoryitemCount_5 = 1; Actor['Executioner'].InventoryitemPlace_5 = 0",
                "lua Item['SkillPrayer'].BattleTriumphIntimidation_Attack = 9; Variable['World.Worldview'] = -1; Variable['Character.Update'] = true",
                "choose 4", "show");
            // Mental: hero 1, prayer 1, apprentice 2 and his gambeson's mental armor 10, against the
            // butcher's gambeson's 10.
            Assert.Contains("BattleStage0Success: 3%", shown);
            // Intimidation triumph: 2 / 3 and the prayer's 9.
            Assert.Contains("BattleStage1Triumph: 10%", shown);
            // Melee: hero 2 and gambeson 2 against the butcher's 1 and his gambeson's 2.
            Assert.Contains("BattleStage2Success: 1%", shown);
            Assert.Contains("BattleWeaponEnemy: 1", shown);
            // The apprentice's own dagger.
            Assert.Contains("BattleWeaponGear: 1", shown);
        }

        [Fact]
        public void PickingStagesRollsLocksEarlierStagesAndEndsRetriesAtTheLast()
        {
            StartBattle();
            // With seed 1, stage 1 rolls 25 and fails; a fail locks the next stage and opens the
            // retry button.
            string shown = PickStage(1, 1);
            Assert.Contains("BattleRoll: 25", shown);
            Assert.Contains("BattleResultText: Fail", shown);
            Assert.False(Interactable("BattleStage2"));
            Assert.True(Interactable("BattleRemind"));

            // A retry locks the stage already tried and leaves the later stages open.
            Run("click BattleRemind", "wait 1");
            Assert.False(Interactable("BattleStage1"));
            Assert.True(Interactable("BattleStage2"));
            Assert.True(Interactable("BattleStage3"));

            // Picking stage 3, the last, ends retries: only Accept stays open.
            PickStage(3, 1);
            Assert.False(Interactable("BattleRemind"));
            Assert.True(Interactable("BattleAccept"));
        }

        [Fact]
        public void ClicksOnLockedStagesAndButtonsDoNothing()
        {
            // Stage 0 needs both the girl assistant and the confidence skill; the girl alone
            // leaves it locked.
            Run("click NewGame", "lua Actor['Apprentice'].technicalName = 'assistant_girl'; Variable['Character.Update'] = true", "choose 4");
            // Each click on a locked control adds one "is not interactable" line and changes
            // nothing, which is why no roll shows up afterwards.
            Assert.Equal("BattleStage0 is not interactable\nBattleAccept is not interactable\n", Run("click BattleStage0", "click BattleAccept"));
            Assert.DoesNotContain("BattleRoll:", Run("show"));
            // After the last stage has been picked, the retry button is locked too.
            PickStage(3, 1);
            Assert.Equal("BattleRemind is not interactable\n", Run("click BattleRemind"));
        }

        [Fact]
        public void AcceptAppliesTheStageResultAndStartsTheEndConversation()
        {
            StartBattle();
            PickStage(3, 1);
            // The tip lists each change: health 50 after -30, sanity 60 after -10, money 20 after
            // -20.
            string shown = Run("click BattleAccept", "wait 1", "show");
            Assert.Contains("pages: Diary", shown);
            Assert.Contains("Health: 50", shown);
            Assert.Contains("Sanity: 60", shown);
            Assert.Contains("Money: 20", shown);
            Assert.Contains("Tip: Money -20\nHealth -30\nSanity -10", shown);
            Assert.Contains("dialogue: The tavern falls quiet behind you.", shown);
            // StageOut is one more than the stage accepted: stage 3 gives 4 here, and stage 2
            // gives 3 in the retry test.
            Assert.Equal(4, DialogueLua.GetItemField("Battle_Tavern", "StageOut").AsInt);
            Assert.Equal(1, DialogueLua.GetItemField("Battle_Tavern", "State").AsInt);
        }

        [Fact]
        public void DraggedConsumableCountsInTheOddsLeavesTheInventoryAndGoes()
        {
            StartBattle();
            // The consumable raises stage 1 success from 1 to 28 and cuts fail from 98 to 58,
            // which leaves triumph at 14 (100 − 28 − 58).
            string shown = Run("drag BattleConsumable2 BattleDragZone", "show");
            Assert.Contains("BattleStage1Success: 28%", shown);
            Assert.Contains("BattleStage1Fail: 58%", shown);
            Assert.Contains("BattleIntimidationOdds: 28ˆ", shown);
            // Dropping the item also clears it from the hero's inventory fields.
            Assert.False(DialogueLua.GetActorField(Hero, "InventoryitemHave_10").AsBool);
            Assert.Equal(0, DialogueLua.GetActorField(Hero, "InventoryitemCount_10").AsInt);
            Assert.NotNull(GameObject.Find("BattleConsumable2"));
            // The dragged object still exists right after the drop and is gone once 2.5 seconds
            // have passed.
            Run("wait 2.5");
            Assert.Null(GameObject.Find("BattleConsumable2"));

            // With the better odds, seed 0 on stage 1 now succeeds.
            Assert.Contains("BattleResultText: Success", PickStage(1, 0));
        }

        [Fact]
        public void DropOnAConsumableCellIsIgnored()
        {
            StartBattle();
            // A drop on a cell leaves the odds at their starting 1% and the inventory count
            // unchanged.
            string shown = Run("drag BattleConsumable0 BattleConsumableCell1", "show");
            Assert.Contains("BattleStage1Success: 1%", shown);
            Assert.Equal(1, DialogueLua.GetActorField(Hero, "InventoryitemCount_10").AsInt);
        }

        [Fact]
        public void TriumphThenARetryRollsAgainstPenalisedOddsAndAcceptTakesTheLaterStage()
        {
            StartBattle();
            // The consumable's odds let seed 6 roll a triumph on stage 1, and a retry is still
            // offered afterwards.
            Run("drag BattleConsumable2 BattleDragZone");
            Assert.Contains("BattleResultText: Triumph", PickStage(1, 6));
            Run("click BattleRemind", "wait 1");
            // The retry is judged against stage 2's penalised odds: 74% fail, against which a roll
            // of 73 fails.
            string shown = PickStage(2, 0);
            Assert.Contains("BattleRoll: 73", shown);
            Assert.Contains("BattleStage2Fail: 74%", shown);
            Assert.Contains("BattleResultText: Fail", shown);

            // Accept applies the later stage's result, stage 2, as StageOut 3 shows.
            shown = Run("click BattleAccept", "wait 1", "show");
            Assert.Contains("Health: 60", shown);
            Assert.Contains("Stamina: 45", shown);
            Assert.Equal(3, DialogueLua.GetItemField("Battle_Tavern", "StageOut").AsInt);
        }
    }
}
