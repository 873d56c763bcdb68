/*
 * Checks how the starting inventory, item changes from dialogue lines, the house upgrade and the
 * basement corpse pass between Dialogue System Lua fields and the inventory panel. Slot reads an
 * integer Executioner field built from a name prefix and a slot number. Inventory clicks the tab,
 * takes the show text and clicks the tab again. Lines are reached by choose and next after a new
 * game. ChangeItems, ChangeHouseUpgrade and ChangeCorpses are called from Lua to rebuild the panel
 * from the fields.
 */
using MellaVia.Engine;
using PixelCrushers.DialogueSystem;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Issue 10: items, the house upgrade and the corpse given by day-0 lines (Dawn → "Go to the
    /// market." → Market, Clerk, Carpenter, Smoke, Thief) and reloaded from Lua; seen on the inventory
    /// panel (InventoryTab on the Diary page).
    /// </summary>
    public class ItemsTests : GameTest
    {
        /// <summary>
        /// Slot("InventoryitemPlace_", 10) reads the field InventoryitemPlace_10.
        /// </summary>
        static int Slot(string field, int slot)
        {
            return DialogueLua.GetActorField("Executioner", field + slot).AsInt;
        }

        string Inventory()
        {
            return Run("click InventoryTab", "show", "click InventoryTab");
        }

        [Fact]
        public void NewGameLoadsTheStartingInventoryFromLua()
        {
            Run("click NewGame", "wait 6");
            string shown = Inventory();
            Assert.Contains("BackpackCell: Sword Grease SealedLetter\n", shown);
            Assert.Contains("Consumable1Cell: Bandage\n", shown);
            Assert.Contains("Consumable2Cell: Grease\n", shown);
            Assert.Contains("BasementCell: DrownedMan\n", shown);
            // An empty armor place holds NullArmor.
            Assert.Equal("NullArmor", PersistentSingleton<ManagerVariables>.Instance.character.inventory.armor.technicalName);
        }

        [Fact]
        public void TheLastSlotIsLoadedAndWritten()
        {
            Run("click NewGame", "wait 6");
            // Slot 10, the last, is loaded into Consumable3Cell and is written back as place 5
            // after the drag to the backpack.
            Assert.Contains("Consumable3Cell: liquor\n", Inventory());
            Run("click InventoryTab", "drag liquor BackpackCell");
            Assert.Equal(5, Slot("InventoryitemPlace_", 10));
        }

        [Fact]
        public void ChangeItemLineAddsToTheBackpackCountsInLuaAndTheTip()
        {
            // The fifth choice leads to a line that adds items, and its tip lists each added
            // count.
            Run("click NewGame", "wait 6", "choose 5");
            string shown = Run("wait 1", "show");
            Assert.Contains("Tip: Gambeson +1\nDagger +1\nBandage +2\n", shown);
            // The gambeson (slot 5) now counts 1, the bandages (slot 6) count 1 + 2 = 3, and the
            // new dagger (slot 9) has place 5, the backpack.
            Assert.Equal(1, Slot("InventoryitemCount_", 5));
            Assert.Equal(3, Slot("InventoryitemCount_", 6));
            Assert.Equal(5, Slot("InventoryitemPlace_", 9));
            // The backpack adds items in tip order, with one Bandage per added count.
            Assert.Contains("BackpackCell: Sword Grease SealedLetter Gambeson Dagger Bandage Bandage\n", Inventory());

            // The worn bandage keeps its place; the two new ones stay in the backpack.
            Assert.Equal(3, Slot("InventoryitemPlace_", 6));
            // After Character.Update the panel is rebuilt from Lua, and the backpack order then
            // differs from the one shown before the update.
            Run("lua Variable[\"Character.Update\"] = true", "wait 1");
            shown = Inventory();
            Assert.Contains("Consumable1Cell: Bandage\n", shown);
            Assert.Contains("BackpackCell: Sword Gambeson Bandage Bandage Grease SealedLetter Dagger\n", shown);
        }

        [Fact]
        public void SetItemLineReplacesWhatWasHeldAndZeroTakesIt()
        {
            // The next line sets items instead of adding them: the bandage count drops to 1 in its
            // worn place 3, so the two extra bandages are gone.
            Run("click NewGame", "wait 6", "choose 5", "next");
            Assert.Equal(1, Slot("InventoryitemCount_", 6));
            Assert.Equal(3, Slot("InventoryitemPlace_", 6));
            string shown = Inventory();
            Assert.Contains("Consumable1Cell: Bandage\n", shown);
            Assert.DoesNotContain("Bandage Bandage", shown);

            // The thief's line names its slot "ItemSlotSet1"; its count is still ItemNumber1.
            Object.FindObjectOfType<DialogueSystemController>().initialDatabase.conversations[0].dialogueEntries
                .Find(x => x.id == 43).fields.Find(x => x.title == "ItemSlot1").title = "ItemSlotSet1";
            // The edited field is in the loaded database, so the renamed slot is in place by the
            // time these next commands reach entry 43.
            Run("next", "next", "next");
            // The thief's line sets slot 5 to 0, and after the rebuild the gambeson is gone from
            // the backpack.
            Assert.Equal(0, Slot("InventoryitemCount_", 5));
            Run("lua Variable[\"Character.Update\"] = true", "wait 1");
            Assert.Contains("BackpackCell: Sword Grease SealedLetter Dagger\n", Inventory());
        }

        [Fact]
        public void ScriptsReloadInventoryHouseAndBasementFromLua()
        {
            // This sets the dagger's fields (slot 9 held, count 1, place 2) and moves the sword to
            // place 1, then calls each reload function so the panel follows the fields.
            Run("click NewGame", "wait 6",
                "lua Actor[\"Executioner\"].InventoryitemHave_9 = true; Actor[\"Executioner\"].InventoryitemCount_9 = 1; " +
                "Actor[\"Executioner\"].InventoryitemPlace_9 = 2; Actor[\"Executioner\"].InventoryitemPlace_4 = 1; ChangeItems()",
                "lua Item[\"House\"].HouseitemHave_1 = true; ChangeHouseUpgrade()",
                "lua Item[\"Basement\"].BasementitemPushcart_1 = true; ChangeCorpses()");
            string shown = Inventory();
            Assert.Contains("MainWeaponCell: Sword\n", shown);
            Assert.Contains("SecondWeaponCell: Dagger\n", shown);
            Assert.Contains("HouseCell: Smokehouse\n", shown);
            Assert.Contains("PushcartCell: DrownedMan\n", shown);
            // The corpse flagged for the pushcart leaves BasementCell empty.
            Assert.Contains("BasementCell:\n", shown);
        }

        [Fact]
        public void HouseUpgradeLineGrantsItAndItStaysAfterAReload()
        {
            Run("click NewGame", "wait 6");
            Assert.Contains("HouseCell:\n", Inventory());
            // Choice 5 and two next commands reach the line that grants the Smokehouse and sets
            // HouseitemHave_1.
            Run("choose 5", "next", "next");
            Assert.Contains("HouseCell: Smokehouse\n", Inventory());
            Assert.True(DialogueLua.GetItemField("House", "HouseitemHave_1").AsBool);

            // The Smokehouse item's MentalArmorKoeff in Lua shows up as
            // houseUpgrades[0].armor.MentalKoeff after ChangeHouseUpgrade.
            Run("lua Item[\"Smokehouse\"].MentalArmorKoeff = 0.8; ChangeHouseUpgrade()");
            Assert.Contains("HouseCell: Smokehouse\n", Inventory());
            Assert.Equal(0.8f, PersistentSingleton<ManagerVariables>.Instance.house.houseUpgrades[0].armor.MentalKoeff);

            // The same line granting it again is seen; after the next line, the carpenter's line with ItemSet 0
            // takes the upgrade away, also from Lua.
            Run("lua Item[\"House\"].HouseitemHave_1 = false; ChangeHouseUpgrade(); Variable[\"Technical.SetHouseUpgrade\"] = true");
            Assert.Contains("HouseCell: Smokehouse\n", Inventory());
            Object.FindObjectOfType<DialogueSystemController>().initialDatabase.conversations[0].dialogueEntries
                .Find(x => x.id == 42).fields.Find(x => x.title == "ItemSet1").value = "0";
            // DialogueFragmentId is set to 42 and SetHouseUpgrade is raised before
            // ChangeHouseUpgrade is called; afterwards HouseCell is empty.
            Run("next", "lua Variable[\"Technical.DialogueFragmentId\"] = \"42\"; Variable[\"Technical.SetHouseUpgrade\"] = true", "lua ChangeHouseUpgrade()");
            Assert.Contains("HouseCell:\n", Inventory());
        }
    }
}
