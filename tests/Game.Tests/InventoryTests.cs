/*
 * Exercises the inventory panel after a new game and a six-second wait. It covers dragging items
 * between cells, hovering for the item card, and pressing the basement corpse to use its parts.
 * Tests check up to three places: the per-cell show text, the Executioner and item fields in
 * Dialogue System Lua, and the ManagerVariables singleton that holds the character, inventory and
 * basement data.
 */
using MellaVia.Engine;
using PixelCrushers.DialogueSystem;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Issue 11: the inventory panel — moving items between cells, the item card, using the parts
    /// of the basement's corpse (Fat takes grease, Heart is used at once).
    /// </summary>
    public class InventoryTests : GameTest
    {
        /// <summary>
        /// The ManagerVariables singleton is read after commands to see the values the panel has
        /// set.
        /// </summary>
        static ManagerVariables Variables
        {
            get { return PersistentSingleton<ManagerVariables>.Instance; }
        }

        [Fact]
        public void DragMovesItemsBetweenCellsAndLuaFollows()
        {
            Run("click NewGame", "wait 6", "click InventoryTab", "drag Sword MainWeaponCell");
            string shown = Run("show");
            Assert.Contains("MainWeaponCell: Sword\n", shown);
            Assert.DoesNotContain("BackpackCell: Sword", shown);
            // InventoryitemPlace_4 follows the sword: place 1 after the drag to MainWeaponCell,
            // and place 5 once it is back in the backpack.
            Assert.Equal(1, DialogueLua.GetActorField("Executioner", "InventoryitemPlace_4").AsInt);
            // weaponMain now reports the sword's melee attack of 3 and instant victim damage of 2.
            Assert.Equal(3, Variables.character.inventory.weaponMain.battle.physicMeleeAttack);
            Assert.Equal(2, Variables.character.inventory.weaponMain.torture.VictimHealthInstantDamage);

            Run("drag Sword BackpackCell");
            Assert.Equal(5, DialogueLua.GetActorField("Executioner", "InventoryitemPlace_4").AsInt);
            // Emptying the cell leaves a NullWeapon in weaponMain.
            Assert.Equal("NullWeapon", Variables.character.inventory.weaponMain.technicalName);
            // The returned sword goes to the end of the backpack order.
            Assert.Contains("BackpackCell: Grease SealedLetter Sword\n", Run("show"));

            Run("drag DrownedMan PushcartCell");
            Assert.Contains("PushcartCell: DrownedMan\n", Run("show"));
            // The pushcart flag lives on the Basement item as BasementitemPushcart_1 and follows
            // the corpse both ways.
            Assert.True(DialogueLua.GetItemField("Basement", "BasementitemPushcart_1").AsBool);
            Run("drag DrownedMan BasementCell");
            Assert.Contains("BasementCell: DrownedMan\n", Run("show"));
            Assert.False(DialogueLua.GetItemField("Basement", "BasementitemPushcart_1").AsBool);
        }

        [Fact]
        public void ACellTakesOnlyWhatFitsAndABusyWornPlaceNothing()
        {
            // All four drags are ones the cells refuse: the sword to ArmorCell, the letter to
            // HouseCell, the corpse to the backpack, and grease onto the occupied Consumable3Cell.
            Run("click NewGame", "wait 6", "click InventoryTab", "drag Sword ArmorCell", "drag SealedLetter HouseCell",
                "drag DrownedMan BackpackCell", "drag Grease Consumable3Cell");
            string shown = Run("show");
            Assert.Contains("ArmorCell:\n", shown);
            // Every item stays in its starting cell, and the backpack keeps its starting order.
            Assert.Contains("Consumable2Cell: Grease\nConsumable3Cell: liquor\nBackpackCell: Sword Grease SealedLetter\nHouseCell:\nBasementCell: DrownedMan\n", shown);
        }

        [Fact]
        public void HoverShowsTheItemCardAgainAfterLeave()
        {
            Run("click NewGame", "wait 6", "click InventoryTab", "hover Sword");
            string shown = Run("show");
            Assert.Contains("ItemCardName: Sword\nItemCardDescription: A heavy executioner's sword.\n", shown);
            // Only stats the sword has get a row, so there is no Max health row.
            Assert.Contains("StatName: Melee attack\nStatValue: 3\n", shown);
            Assert.DoesNotContain("Max health", shown);

            Run("leave Sword");
            // After leave, no ItemCard label remains in the show output.
            Assert.DoesNotContain("ItemCard", Run("show"));
            // The liquor's card: labelled rows, and no neutral factor shown as a row.
            Run("hover liquor");
            shown = Run("show");
            Assert.Contains("ItemCardName: Liquor\n", shown);
            // Rows come as label and value pairs in this order, and a stat whose value is 0 gets
            // no row.
            Assert.Contains("StatName: Intimidation\nStatValue: 40\nStatName: Melee attack\nStatValue: 30\nStatName: Weapon attack\nStatValue: 20\n", shown);
            Assert.DoesNotContain("StatValue: 0\n", shown);
        }

        [Fact]
        public void CorpsePartsAddBonusesOnceAndGreaseRunsOut()
        {
            // Pressing the corpse opens its card with two parts and a grease count of 2.
            Run("click NewGame", "wait 6", "click InventoryTab", "press DrownedMan");
            Assert.Contains("CorpseName: Drowned man\nCorpseGrease: Grease left: 2\nCorpsePart1Name: Fat\nCorpsePart2Name: Heart\n", Run("show"));

            // Fat is clicked three times: the grease count drops from 2 to 0 and the backpack
            // gains two Grease, but the stamina bonus is added only once.
            Run("click CorpsePart1", "click CorpsePart1", "click CorpsePart1");
            string shown = Run("show");
            Assert.Contains("Stamina: 70\n", shown);
            Assert.Contains("CorpseGrease: Grease left: 0\nCorpsePart1Name: Fat (used)\n", shown);
            Assert.Contains("BackpackCell: Sword Grease SealedLetter Grease Grease\n", shown);
            // A part sum of 10 gives max stamina 100 + 10 = 110.
            Assert.Equal(10, Variables.basement.sumCorpsePart.max.Stamina);
            Assert.Equal(110, Variables.character.max.Stamina);

            // Heart is clicked twice, and the second click leaves health and its maximum as they
            // were.
            Run("click CorpsePart2", "click CorpsePart2");
            Assert.Contains("Health: 85\n", Run("show"));
            Assert.Equal(110, Variables.character.max.Health);
            Assert.Equal(10, Variables.basement.sumCorpsePart.max.Health);
        }

        [Fact]
        public void UsedPartStaysUsedAfterReloadFromLua()
        {
            // ChangeCorpses rebuilds the basement from Lua, and the tab is clicked twice before
            // the corpse is pressed again.
            Run("click NewGame", "wait 6", "click InventoryTab", "press DrownedMan", "click CorpsePart2",
                "lua ChangeCorpses()", "click InventoryTab", "click InventoryTab", "press DrownedMan");
            Assert.Contains("CorpsePart2Name: Heart (used)\n", Run("click CorpsePart2", "show"));
            // After the reload the part sum's health is 0, yet max health stays at 110, not 120,
            // so the used Heart is not counted again.
            Assert.Equal(0, Variables.basement.sumCorpsePart.max.Health);
            Assert.Equal(110, Variables.character.max.Health);
        }
    }
}
