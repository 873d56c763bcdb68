/*
 * Checks hero and assistant arithmetic directly on engine types, with one check going through the
 * command runner that GameTest provides. The tests pin down how hero stats are clamped to their
 * maxima. They also separate the in-place and the copying ways of combining torture costs, and
 * show how an assistant's effective stats add base, level and bonus parts.
 */
using MellaVia.Engine;
using MellaVia.Engine.Variables;
using Xunit;

namespace Game.Tests
{
    public class RulesTests : GameTest
    {
        [Fact]
        public void HeroHealthSanityAndStaminaStayBetweenZeroAndTheirMaximum()
        {
            // Writing through Lua after a new game is clamped too: 150 is stored as the maximum of
            // 100.
            Run("click NewGame", "lua Variable[\"Character.Health\"] = 150");
            Assert.Equal(100, ManagerVariables.Instance.character.Health);

            // Only the maxima are given. Sanity is bounded by the Mental maximum, so the expected
            // results are -5 to 0, 60 to 50, and 29 kept as it is because it is below 30.
            Character hero = new Character { max = new Character.Internals { Health = 100, Mental = 50, Stamina = 30 } };
            hero.Health = -5;
            hero.Sanity = 60;
            hero.Stamina = 29;
            Assert.Equal((0, 50, 29), (hero.Health, hero.Sanity, hero.Stamina));
            // Zero is a valid value and is kept, while 31, one over the stamina maximum of 30,
            // becomes 30.
            hero.Sanity = 0;
            hero.Stamina = 31;
            Assert.Equal((0, 30), (hero.Sanity, hero.Stamina));
        }

        [Fact]
        public void TortureAddChangesTheFirstWhileSumMakesANewOne()
        {
            Character.Torture first = new Character.Torture { StaminaCost = 2, TimeCostKoeff = 1.5f };
            Character.Torture second = new Character.Torture { StaminaCost = 3, TimeCostKoeff = 2f, isTired = false };

            // Sum yields StaminaCost 2 + 3 = 5 and TimeCostKoeff 1.5 + 2 = 3, and the result's
            // isTired is false. The first input is left as it was, including its isTired of true,
            // which it has without being set.
            Character.Torture sum = Character.Torture.Sum(first, second);
            Assert.Equal((5, 3f, false), (sum.StaminaCost, sum.TimeCostKoeff, sum.isTired));
            Assert.Equal((2, true), (first.StaminaCost, first.isTired));

            // Add writes the same sums into the first torture and returns that same instance
            // instead of a new one.
            Assert.Same(first, Character.Torture.Add(first, second));
            Assert.Equal((5, 3f, false), (first.StaminaCost, first.TimeCostKoeff, first.isTired));
        }

        [Fact]
        public void AssistantEffectiveStatsAddBaseLevelAndBonus()
        {
            Assistant assistant = new Assistant { tortureStats = new TortureStats() };
            // Assigning true has no visible effect. The flag reads true only after the stats below
            // are changed.
            Assert.False(assistant.CanPersuade);
            assistant.CanPersuade = true;
            Assert.False(assistant.CanPersuade);

            assistant.BattleStats.BattleSpecialBonus.mentalAttack = 1;
            assistant.tortureStats.TortureBase.StaminaCost = 1;
            assistant.tortureStats.TortureAssistantLevel.StaminaCost = 2;
            assistant.tortureStats.TortureSpecialBonus.StaminaCost = 4;
            assistant.RestoreStats.RestoreAssistantLevel.MentalKoeff = 1.5f;
            assistant.RestoreStats.RestoreSpecialBonus.MentalKoeff = 2f;
            Assert.True(assistant.CanPersuade);
            // Effective torture is 1 base + 2 level + 4 bonus = 7, and effective restore is 1.5 +
            // 2 = 3 with no base set. The base StaminaCost still reads 1 afterwards, so computing
            // the total does not write into the base.
            Assert.Equal(7, assistant.GetEffectiveTorture().StaminaCost);
            Assert.Equal(3f, assistant.GetEffectiveRestore().MentalKoeff);
            Assert.Equal(1, assistant.tortureStats.TortureBase.StaminaCost);
        }
    }
}
