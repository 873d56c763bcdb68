/*
 * Drives the torture chamber with the thief as victim. Enter starts a new game and picks the
 * day-zero response that leads there. Act clicks an action row, runs any extra commands such as
 * helper toggles or question clicks, presses TortureDo and returns the shown screen. Tests compare
 * hero header values and the victim's mental, physic and time after each action. They also check
 * the actor fields Lua holds once the chamber is left.
 */
using System.Linq;
using PixelCrushers.DialogueSystem;
using Xunit;

namespace Game.Tests
{
    public class TortureTests : GameTest
    {
        // The day-0 response that sends the thief (victim 1) to the chamber.
        string Enter()
        {
            return Run("click NewGame", "choose 6", "show");
        }

        /// <summary>
        /// The extra commands run after the row click and before TortureDo, so they set options for
        /// that one action.
        /// </summary>
        string Act(string row, params string[] choices)
        {
            Run("click " + row);
            Run(choices);
            return Run("click TortureDo", "show");
        }

        /// <summary>
        /// Counts only lines that equal the text after trimming, so a longer line that merely
        /// contains it is not counted.
        /// </summary>
        static int Count(string shown, string line)
        {
            return shown.Split('\n').Count(x => x.Trim() == line);
        }

        [Fact]
        public void EnterShowsTheVictimAndOneRowPerActionWithItsMarks()
        {
            // The victim starts at 80 mental, 80 physic and 10 time.
            string shown = Enter();
            Assert.Contains("pages: StartScreen, Torture", shown);
            Assert.Contains("VictimMental: 80\nVictimPhysic: 80\nVictimTime: 10", shown.Replace("\r", ""));
            Assert.Contains("ActionName: Talk", shown);
            Assert.Contains("ActionName: Blinding", shown);
            // physicResult 20, 10, 40 -> 2 + 1 + 3 red crosses; only Talk has neither cross.
            Assert.Equal(6, Count(shown, "RedCross: X"));
            // Exactly one action is marked N/A and one carries the helper mark.
            Assert.Equal(1, Count(shown, "NA: N/A"));
            Assert.Equal(1, Count(shown, "Helper: Helper"));
        }

        [Fact]
        public void SelfPaysHelperSparesTheHeroUntilHeIsBusy()
        {
            Enter();
            // Acting alone, the Beating costs the hero 5 sanity and 10 stamina (70 and 60 to 65
            // and 50). It takes 10 mental, 20 physic and 1 time from the victim.
            string shown = Act("TortureRow2");
            Assert.Contains("Sanity: 65", shown);
            Assert.Contains("Stamina: 50", shown);
            Assert.Contains("VictimMental: 70", shown);
            Assert.Contains("VictimPhysic: 60", shown);
            Assert.Contains("VictimTime: 9", shown);

            // With the helper the hero pays nothing, and the victim loses another 20 physic.
            shown = Act("TortureRow2", "set TortureHelper true");
            Assert.Contains("Sanity: 65", shown);
            Assert.Contains("Stamina: 50", shown);
            Assert.Contains("VictimPhysic: 40", shown);
            // The tired helper is busy for a turn: no helper mark, and the hero pays.
            Assert.DoesNotContain("Helper: Helper", shown);

            // The helper is busy, so this time the hero pays: sanity 60 and stamina 40.
            shown = Act("TortureRow2", "set TortureHelper true");
            Assert.Contains("Sanity: 60", shown);
            Assert.Contains("Stamina: 40", shown);
        }

        [Fact]
        public void HelperAndSelfRestoresTheHerosStaminaAndTheHelperActsToo()
        {
            Enter();
            // A fixed seed makes the helper's random action repeatable. Here sanity stays at 70
            // and stamina rises from 60 to 85.
            UnityEngine.Random.InitState(2);
            string shown = Act("TortureRow2", "set TortureHelperSelf true");
            Assert.Contains("Sanity: 70", shown);
            Assert.Contains("Stamina: 85", shown);
            // Seed 2 draws the burn (physic 10): 80 - 10 - 20.
            Assert.Contains("VictimPhysic: 50", shown);
        }

        [Fact]
        public void AnExhaustedHeroPaysHalfTheRestInHealth()
        {
            Enter();
            // Stamina 4 against the action's stamina cost of 10 leaves an overflow of 6.
            Run("lua Variable['Character.Stamina'] = 4");
            string shown = Act("TortureRow2");
            Assert.Contains("Stamina: 0", shown);
            // (4 - 10) / 2 = -3
            Assert.Contains("Health: 77", shown);
        }

        [Fact]
        public void AnswersFollowTheVictimsStepsAndAPositiveAnswerOpensAQuestion()
        {
            // Physic steps at 40 and 75, mental steps at 40 and 70.
            Run("click NewGame", "lua Actor['Thief'].stepPhysic2 = 75", "choose 6");
            // The first Talk at the starting values gets a lie, and the row offers no loot
            // question.
            string shown = Act("TortureRow1");
            Assert.Contains("Lie: He lies.", shown);
            Assert.DoesNotContain("Where is the loot?", Run("click TortureRow1", "show"));
            // Back leaves the row view before the next action.
            Run("click TortureBack");

            // After one Beating the answer is still a lie with a new reason. After a second one it
            // is the truth, sanity reads 55, and the loot question appears.
            Act("TortureRow2");
            shown = Act("TortureRow1", "click TortureQuestion1");
            Assert.Contains("Lie: He lies: his will is not broken yet.", shown);

            Act("TortureRow2");
            shown = Act("TortureRow1", "click TortureQuestion1");
            Assert.Contains("Lie: He tells the truth.", shown);
            Assert.Contains("Sanity: 55", shown);
            Assert.Contains("QuestionText: Where is the loot?", Run("click TortureRow1", "show"));
        }

        [Fact]
        public void DeathOpensTheWindowAndLeavingWritesTheFateAndTheTip()
        {
            Enter();
            // This action and two Beatings bring physic to 0, which opens the death window. A row
            // clicked after that opens no pop-up.
            Act("TortureRow6");
            Act("TortureRow2");
            string shown = Act("TortureRow2");
            Assert.Contains("VictimPhysic: 0", shown);
            Assert.Contains("DeathName: The victim is broken for good.", shown);
            Assert.DoesNotContain("PopUpName", Run("click TortureRow2", "show"));

            // Closing the death window and leaving returns to the diary with the chamber's summed
            // tip, and writes the fate fields checked below.
            shown = Run("click DeathClose", "wait 1", "click TortureLeave", "show");
            Assert.Contains("pages: StartScreen, Diary", shown);
            Assert.Contains("Tip: Sanity -30\nStamina -25", shown.Replace("\r", ""));
            Assert.False(DialogueLua.GetActorField("Thief", "isAlive").AsBool);
            Assert.True(DialogueLua.GetActorField("Thief", "isBlind").AsBool);
            Assert.True(DialogueLua.GetActorField("Thief", "wasInTorture").AsBool);
        }

        [Fact]
        public void TimeRunningOutOpensTheWindowWithTheVictimAlive()
        {
            Enter();
            // Time reaches 0 on the ninth action. Leaving then keeps the victim alive.
            for (int i = 0; i < 8; i++) Act("TortureRow1");
            string shown = Act("TortureRow3");
            Assert.Contains("VictimTime: 0", shown);
            Assert.Contains("DeathName: Time is up. The guards take the victim away.", shown);
            Run("click TortureLeave");
            Assert.True(DialogueLua.GetActorField("Thief", "isAlive").AsBool);
        }

        [Fact]
        public void LeavingEarlyWritesTheConfession()
        {
            Enter();
            // Two Beatings and a Talk, then leaving early, record the confession and Answer_0 with
            // the victim alive.
            Act("TortureRow2");
            Act("TortureRow2");
            Act("TortureRow1");
            Run("click TortureLeave");
            Assert.True(DialogueLua.GetActorField("Thief", "isConfessionAchieved").AsBool);
            Assert.True(DialogueLua.GetActorField("Thief", "Answer_0").AsBool);
            Assert.True(DialogueLua.GetActorField("Thief", "isAlive").AsBool);
        }

        [Fact]
        public void DamageOverTimeHurtsOnTheFollowingAction()
        {
            Enter();
            // The first Hot iron takes physic from 80 to 70.
            Assert.Contains("VictimPhysic: 70", Act("TortureRow3"));
            // 10 instant + 5 over time for each of the 2 time units.
            Assert.Contains("VictimPhysic: 50", Act("TortureRow3"));
        }

        [Fact]
        public void TheStoredEffectHurtsOtherActionsUntilItsTimeEnds()
        {
            Enter();
            Act("TortureRow3");
            // Hot iron's 5 over time on a Beating: 70 - 20 - 5.
            Assert.Contains("VictimPhysic: 45", Act("TortureRow2"));
            // The stored effect keeps counting down across these Talks.
            Act("TortureRow1");
            Assert.Contains("VictimPhysic: 35", Act("TortureRow1"));
            // Its 3 time units are over; a new Hot iron adds a new effect.
            Assert.Contains("VictimPhysic: 35", Act("TortureRow1"));
            // A fresh Hot iron starts a new stored effect, so the following Talk loses physic
            // again.
            Act("TortureRow3");
            Assert.Contains("VictimPhysic: 20", Act("TortureRow1"));
        }
    }
}
