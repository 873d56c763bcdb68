/*
 * Applies item and house-upgrade changes that dialogue asks for to the game state held by
 * ManagerVariables, and moves single items between inventory cells. Dialogue scripts raise boolean
 * Lua variables. The observers registered in OnEnable clear the flag, find the current dialogue
 * entry through Technical.ConversationId and Technical.DialogueFragmentId, and pass that entry to
 * a parser. Each parser reads numbered slot fields into a dictionary of item id to count, and
 * SetItems, ChangeItems or SetHouseUpgrade then applies it. ChangePlace is a separate static path:
 * it swaps an item between two cells and writes the new place into Lua fields.
 */
using System;
using System.Collections.Generic;
using PixelCrushers.DialogueSystem;
using UnityEngine;
using Random = UnityEngine.Random;

namespace MellaVia.Engine
{
    /// <summary>
    /// Inventory, house and basement state all live on the ManagerVariables instance. This class
    /// keeps the database item list and the most recently parsed change list.
    /// </summary>
    public class ManagerInventory : PersistentSingleton<ManagerInventory>
    {
        private ItemLua[] items;
        /// <summary>
        /// Database items, searched by their id field to find an item's Name field. It is null
        /// until Start runs, so any name lookup before then throws.
        /// </summary>
        private List<PixelCrushers.DialogueSystem.Item> ItemDS;

        /// <summary>
        /// Maps item id to count. ItemSet and ItemExchange rebuild it from scratch on every call,
        /// and it keeps its contents until the next parse.
        /// </summary>
        private Dictionary<string,int> _ChangeItemList;
        /// <summary>
        /// Registers the four watches when the component is enabled. Each handler resets its own
        /// flag before acting.
        /// </summary>
        private void OnEnable()
        {
            // Watched values are checked at every dialogue entry. The handlers read
            // Technical.ConversationId and Technical.DialogueFragmentId, so both must name the
            // current entry before a flag is raised.
            PixelCrushers.DialogueSystem.DialogueManager.AddLuaObserver("Variable['Character.SetItem']", LuaWatchFrequency.EveryDialogueEntry, ItemSetObserver);
            PixelCrushers.DialogueSystem.DialogueManager.AddLuaObserver("Variable['Character.ChangeItem']", LuaWatchFrequency.EveryDialogueEntry, ItemExchangeObserver);
            // Both house flags go to SetHouseUpgradeObserver, so either one raised applies the
            // house-upgrade fields of the current entry.
            PixelCrushers.DialogueSystem.DialogueManager.AddLuaObserver("Variable['Technical.SetHouseUpgrade']", LuaWatchFrequency.EveryDialogueEntry, SetHouseUpgradeObserver);
            PixelCrushers.DialogueSystem.DialogueManager.AddLuaObserver("Variable['Technical.SetBasementCorpse']", LuaWatchFrequency.EveryDialogueEntry, SetHouseUpgradeObserver);
        }

        /// <summary>
        /// Shared handler for Technical.SetHouseUpgrade and Technical.SetBasementCorpse. A true
        /// value sends the located entry to SetHouseUpgrades, and a false value only resets the
        /// flags.
        /// </summary>
        private void SetHouseUpgradeObserver(LuaWatchItem luaWatchItem, PixelCrushers.DialogueSystem.Lua.Result newValue)
        {
           // The entry is found in two steps: first the conversation whose "ID" field matches
           // Technical.ConversationId, then the entry whose "ID" field matches
           // Technical.DialogueFragmentId. If no conversation matches, FindIndex gives -1 and the
           // indexer throws. Both flags are reset first for the same reason as in
           // ItemExchangeObserver.
           DialogueLua.SetVariable("Technical.SetHouseUpgrade", "False");
           DialogueLua.SetVariable("Technical.SetBasementCorpse", "False");
           if (newValue.AsBool)
               SetHouseUpgrades(PersistentSingleton<ManagerVariables>.Instance._dsc.initialDatabase.conversations[PersistentSingleton<ManagerVariables>.Instance._dsc.initialDatabase.conversations.FindIndex(x=>x.fields.Exists(y=>y.title == "ID" && y.value == DialogueLua.GetVariable("Technical.ConversationId").AsString))].dialogueEntries.Find(x=>x.fields.Find(y=>y.title == "ID").value == DialogueLua.GetVariable("Technical.DialogueFragmentId").AsString));
        }

        /// <summary>
        /// Builds a map of upgrade name to count from an entry. Each field whose title contains
        /// ItemSlot holds an item id, and the count comes from the ItemSet field with the same
        /// suffix. Example: ItemSlot3 holding an item's id and ItemSet3 = "1" gives {that item's
        /// Name: 1}. A missing ItemSet field makes Find return null and the read throws. A
        /// non-numeric count makes int.Parse throw, and a repeated name makes Dictionary.Add throw.
        /// </summary>
        private void SetHouseUpgrades(DialogueEntry nowEntry)
        {
            Dictionary<string, int> _houseUpgrades = new Dictionary<string, int>();
            foreach (var field in nowEntry.fields)
            {
                // Fields holding "notChanged", "-99999", the listed hex string or nothing are
                // passed over, so unused slots add no key.
                if (field.value != "notChanged" && field.value != "0x0000000000000000" && field.value != "-99999" &&
                    field.value != string.Empty && field.title.Contains("ItemSlot"))
                {
                    // The slot value is matched against each database item's id field, and that
                    // item's Name field becomes the key. An id with no match gives index -1, and
                    // the indexer throws.
                    _houseUpgrades.Add(ItemDS[ItemDS.FindIndex(x=>x.fields.Exists(y=>y.title == "Articy Id" && y.value == field.value))].fields.Find(x=>x.title == "Name").value,int.Parse(nowEntry.fields.Find(x=>x.title == "ItemSet" + field.title.Replace("ItemSlot", string.Empty)).value));
                }
            }
            SetHouseUpgrade(_houseUpgrades);
        }

        /// <summary>
        /// A nonzero count marks the upgrade as owned and adds it. Zero clears the owned flag and
        /// deletes it. isHouseUpgradesHave is indexed by an upgrade's position in houseUpgrades, so
        /// the two lists must stay aligned.
        /// </summary>
        private void SetHouseUpgrade(Dictionary<string, int> _houseUpgrades)
        {
            foreach (var upgradeName in _houseUpgrades.Keys)
            {
                // FindIndex returns -1 for a name missing from houseUpgrades, and indexing with -1
                // throws.
                PersistentSingleton<ManagerVariables>.Instance.house.isHouseUpgradesHave[PersistentSingleton<ManagerVariables>.Instance.house.houseUpgrades.FindIndex(x => x.Name == upgradeName)] = _houseUpgrades[upgradeName] != 0;
                if (_houseUpgrades[upgradeName] != 0)
                    PersistentSingleton<ManagerVariables>.Instance.AddHouseUpgrades(upgradeName);
                else
                    PersistentSingleton<ManagerVariables>.Instance.DeleteHouseUpgrades(upgradeName);
            }
        }

        /// <summary>
        /// Handles Character.ChangeItem. The conversation is matched by its numeric id, and the
        /// entry by its item-id field rather than the "ID" field used for house upgrades. If no
        /// conversation matches, Find returns null and the chain throws.
        /// </summary>
        private void ItemExchangeObserver(LuaWatchItem luaWatchItem, PixelCrushers.DialogueSystem.Lua.Result newValue)
        {    
            // The flag goes back to False before anything else. A later entry that sets it True
            // again is then a fresh change that the watch reports; if it stayed True, the next
            // request would show no change.
            DialogueLua.SetVariable("Character.ChangeItem", "False");
            if (newValue.AsBool)
            {
                ItemExchange(PersistentSingleton<ManagerVariables>.Instance._dsc.initialDatabase.conversations
                        .Find(y => y.id == DialogueLua.GetVariable("Technical.ConversationId").AsInt).dialogueEntries
                        .Find(x => x.fields.Find(y => y.title == "Articy Id").value ==
                                   DialogueLua.GetVariable("Technical.DialogueFragmentId").AsString));
            }
        }

        /// <summary>
        /// Uses the same entry lookup as ItemExchangeObserver. The entry's items replace the
        /// current counts instead of adding to them.
        /// </summary>
        private void ItemSetObserver(LuaWatchItem luaWatchItem, PixelCrushers.DialogueSystem.Lua.Result newValue)
        {
            DialogueLua.SetVariable("Character.SetItem", "False");
            Debug.LogError("Set Item - " + newValue);
            if (newValue.AsBool)
            {
                ItemSet(PersistentSingleton<ManagerVariables>.Instance._dsc.initialDatabase.conversations
                        .Find(y => y.id == DialogueLua.GetVariable("Technical.ConversationId").AsInt).dialogueEntries
                        .Find(x => x.fields.Find(y => y.title == "Articy Id").value ==
                                   DialogueLua.GetVariable("Technical.DialogueFragmentId").AsString));
            }
        }

        private void Start()
        {
            // The parsers and apply methods resolve item ids to names through this list.
            ItemDS = PersistentSingleton<ManagerVariables>.Instance._dsc.initialDatabase.items;
        }

        private ItemLua[] ItemsTake()
        {
            return new ItemLua[0];
        }

        /// <summary>
        /// Parses a set request. Titles are first stripped of Change and Set, so ChangeItemSlot2
        /// and SetItemSlot2 both become ItemSlot2. The count is read from the first field whose
        /// title contains ItemNumber plus the same suffix, with any ItemNumber text removed from
        /// its value before parsing. Example: SetItemSlot2 = an item id and ItemNumber2 = "4" gives
        /// {id: 4}.
        /// </summary>
        internal void ItemSet(DialogueEntry nowEntry)
        {
            _ChangeItemList = new Dictionary<string, int>();
            foreach (var field in nowEntry.fields)
            {
                if (field.value != "notChanged" && field.value != "0x0000000000000000" &&
                    field.value != "-99999" && field.value != string.Empty)
                {
                    // The title is rewritten on the field object itself, so the entry keeps the
                    // shortened title after this call.
                    if (field.title.Contains("Change"))
                    {
                        field.title = field.title.Replace("Change", string.Empty);
                    }

                    if (field.title.Contains("Set"))
                    {
                        field.title = field.title.Replace("Set", string.Empty);
                    }

                    // Number fields also pass the value filter but add no entry here. They are
                    // reached only through the Find below.
                    if (field.title.Contains("ItemSlot"))
                    {
                        // A second slot with the same item id makes Dictionary.Add throw. A
                        // missing number field gives null from Find, and the read throws.
                        _ChangeItemList.Add(field.value,
                            int.Parse(nowEntry.fields.Find(x =>
                                x.title.Contains("ItemNumber" +
                                                 field.title.Replace("ItemSlot", string.Empty))).value.Replace("ItemNumber", string.Empty)));
                    }
                }
            }

            SetItems(_ChangeItemList);
        }

        /// <summary>
        /// Parses an add request. It works like ItemSet, except titles are not stripped and the
        /// number field must be titled exactly ItemNumber plus the slot suffix. Example: ItemSlot1
        /// = an item id and ItemNumber1 = "2" gives {id: 2}, and ChangeItems then adds two backpack
        /// copies.
        /// </summary>
        internal void ItemExchange(DialogueEntry nowEntry)
        {
            _ChangeItemList = new Dictionary<string, int>();
            foreach (var field in nowEntry.fields)
            {
                if (field.value != "notChanged" && field.value != "0x0000000000000000" &&
                    field.value != "-99999" && field.value != string.Empty && field.title.Contains("ItemSlot"))
                {
                    _ChangeItemList.Add(field.value,
                        int.Parse(nowEntry.fields.Find(x => x.title == "ItemNumber" +
                                                            field.title.Replace("ItemSlot", string.Empty)).value));
                }
            }

            ChangeItems(_ChangeItemList);
        }


        /// <summary>
        /// Applies a set request. Each id is resolved through ItemDS to its Name, the name is
        /// turned into an ItemLua by ManagerVariables, and ChangeItem runs with isSet true. That
        /// call empties existing copies before placing the new count.
        /// </summary>
        private void SetItems(Dictionary<string, int> _items)
        {
            // An empty request returns before any lookup, so ChangeItem runs no code and sends no
            // analytics event.
            if (_items.Count == 0)
            {
                return;
            }

            Debug.Log(_items.Count);
            foreach (var _item in _items)
            {
                ChangeItem(
                    PersistentSingleton<ManagerVariables>.Instance.TakeItemLua(
                        ItemDS[ItemDS.FindIndex(x => x.fields.Exists(y => y.title == "Articy Id" && y.value == _item.Key))].fields.Find(x => x.title == "Name").value),
                    _item.Value, true);
            }
        }
        
        
        /// <summary>
        /// Resolves ids exactly as SetItems does, but passes isSet false. Nothing already held is
        /// removed, and the new copies go to the backpack.
        /// </summary>
        private void ChangeItems(Dictionary<string, int> _items)
        {
            if (_items.Count == 0)
            {
                return;
            }
            
            foreach (var _item in _items)
            {
                ChangeItem(
                    PersistentSingleton<ManagerVariables>.Instance.TakeItemLua(
                        ItemDS[ItemDS.FindIndex(x => x.fields.Exists(y => y.title == "Articy Id" && y.value == _item.Key))].fields.Find(x => x.title == "Name").value),
                    _item.Value, false);
            }
        }

        /// <summary>
        /// Applies one item to the character; only the five listed types change state. With isSet,
        /// the first slot holding the item is emptied and its backpack copies are dropped. A
        /// positive value then puts one copy back in that slot and the rest in the backpack.
        /// Without isSet the place stays Inventory, so every copy goes to the backpack. Every call
        /// that gets through the switch sends an analytics event, whatever the type.
        /// </summary>
        internal void ChangeItem(ItemLua _item, int value, bool isSet)
        {
            // This is the place used when the item is found in no slot. It is also the only place
            // used when isSet is false.
            var place = Cell.TypeOutfit.Inventory;
            Debug.LogError("ChangeItem" + _item.technicalName);
            
            switch (_item.Type)
              {
                  case ItemType.Corpse:

                      break;
                  case ItemType.WeaponMain:
                  case ItemType.WeaponSecond:
                  case ItemType.Misc:
                  case ItemType.Armor:
                  case ItemType.Quest:
                      if (isSet)
                      {
                          // Slots are checked in a fixed order: armor, main weapon, second weapon,
                          // consumables, then backpack. The first slot that holds the item is
                          // emptied and chosen as the place to refill; backpack copies always go.
                          if (PersistentSingleton<ManagerVariables>.Instance.character.inventory.armor!=null &&
                              PersistentSingleton<ManagerVariables>.Instance.character.inventory.armor.technicalName == _item.technicalName)
                          {
                              PersistentSingleton<ManagerVariables>.Instance.character.inventory.armor = PersistentSingleton<ManagerVariables>.Instance.TakeArmor(
                                  "NullArmor");
                              place = Cell.TypeOutfit.Armor;
                          }
                          else if (PersistentSingleton<ManagerVariables>.Instance.character.inventory.weaponMain!=null &&
                                   PersistentSingleton<ManagerVariables>.Instance.character.inventory.weaponMain.technicalName == _item.technicalName)
                          {
                              PersistentSingleton<ManagerVariables>.Instance.character.inventory.weaponMain =
                                  PersistentSingleton<ManagerVariables>.Instance.TakeWeapon(
                                      "NullWeapon");
                              place = Cell.TypeOutfit.Weapon1;
                          }
                          else if (PersistentSingleton<ManagerVariables>.Instance.character.inventory.weaponSecond!=null &&
                                   PersistentSingleton<ManagerVariables>.Instance.character.inventory.weaponSecond.technicalName == _item.technicalName)
                          {
                              PersistentSingleton<ManagerVariables>.Instance.character.inventory.weaponSecond =
                                  PersistentSingleton<ManagerVariables>.Instance.TakeWeapon(
                                      "NullWeapon");
                              place = Cell.TypeOutfit.Weapon2;
                          }
                          else if (PersistentSingleton<ManagerVariables>.Instance.character.inventory.consumables!=null &&
                                   PersistentSingleton<ManagerVariables>.Instance.character.inventory.consumables.Exists(x=>x.technicalName == _item.technicalName))
                          {
                              var _index = PersistentSingleton<ManagerVariables>.Instance.character.inventory.consumables.FindIndex(x =>
                                  x.technicalName == _item.technicalName);
                              // The consumable's position picks Misc1, Misc2 or Misc3. A position
                              // past 2 leaves place as Inventory, but that consumable slot is
                              // still emptied below.
                              switch (_index)
                              {
                                  case 0:
                                      place = Cell.TypeOutfit.Misc1;
                                      break;
                                  case 1:
                                      place = Cell.TypeOutfit.Misc2;
                                      break;
                                  case 2:
                                      place = Cell.TypeOutfit.Misc3;
                                      break;
                              }

                              PersistentSingleton<ManagerVariables>.Instance.character.inventory.consumables[_index] =
                                  PersistentSingleton<ManagerVariables>.Instance.TakeConsumable(
                                      "NullConsumable");
                          }
                          else
                          {
                              place = Cell.TypeOutfit.Inventory;
                          }

                          // The slots above are matched by technicalName, but backpack copies are
                          // removed by Name.
                          PersistentSingleton<ManagerVariables>.Instance.character.inventory.backpack.RemoveAll(
                              x => x.Name == _item.Name);
                          PersistentSingleton<ManagerVariables>.Instance.SetItemInBackpack(_item, -int.MaxValue, false);
                         
                      }
                      
                      // A zero or negative count places nothing. With isSet, this leaves the item
                      // removed from the character.
                      if (value > 0)
                      {
                          // Example: value 3 with place Weapon1 puts one copy in weaponMain and
                          // two in the backpack. With place Inventory, all three go to the
                          // backpack.
                          switch (place)
                          {
                              case Cell.TypeOutfit.Armor:
                                  PersistentSingleton<ManagerVariables>.Instance.character.inventory.armor =
                                      PersistentSingleton<ManagerVariables>.Instance.TakeArmor(_item.Name);
                                  for (int i = 1; i < value; i++)
                                  {
                                      PersistentSingleton<ManagerVariables>.Instance.character.inventory.backpack.Add(
                                          PersistentSingleton<ManagerVariables>.Instance.TakeItemByType(_item));
                                  }

                                  break;
                              case Cell.TypeOutfit.Weapon1:
                                  PersistentSingleton<ManagerVariables>.Instance.character.inventory.weaponMain =
                                      PersistentSingleton<ManagerVariables>.Instance.TakeWeapon(_item.Name);
                                  for (int i = 1; i < value; i++)
                                  {
                                      PersistentSingleton<ManagerVariables>.Instance.character.inventory.backpack.Add(
                                          PersistentSingleton<ManagerVariables>.Instance.TakeItemByType(_item));
                                  }

                                  break;
                              case Cell.TypeOutfit.Weapon2:
                                  PersistentSingleton<ManagerVariables>.Instance.character.inventory.weaponSecond =
                                      PersistentSingleton<ManagerVariables>.Instance.TakeWeapon(_item.Name);
                                  for (int i = 1; i < value; i++)
                                  {
                                      PersistentSingleton<ManagerVariables>.Instance.character.inventory.backpack.Add(
                                          PersistentSingleton<ManagerVariables>.Instance.TakeItemByType(_item));
                                  }

                                  break;
                              case Cell.TypeOutfit.Misc1:
                                  PersistentSingleton<ManagerVariables>.Instance.character.inventory.consumables[0] =
                                      PersistentSingleton<ManagerVariables>.Instance.TakeConsumable(_item.Name);
                                  for (int i = 1; i < value; i++)
                                  {
                                      PersistentSingleton<ManagerVariables>.Instance.character.inventory.backpack.Add(
                                          PersistentSingleton<ManagerVariables>.Instance.TakeItemByType(_item));
                                  }

                                  break;

                              case Cell.TypeOutfit.Inventory:
                                  PersistentSingleton<ManagerVariables>.Instance.character.inventory.backpack.Add(
                                      PersistentSingleton<ManagerVariables>.Instance.TakeItemByType(_item));
                                  for (int i = 1; i < value; i++)
                                  {
                                      PersistentSingleton<ManagerVariables>.Instance.character.inventory.backpack.Add(
                                          PersistentSingleton<ManagerVariables>.Instance.TakeItemByType(_item));
                                  }

                                  break;
                              case Cell.TypeOutfit.Basement:

                                  break;
                              case Cell.TypeOutfit.House:

                                  break;
                              case Cell.TypeOutfit.Pushcart:

                                  break;
                              case Cell.TypeOutfit.None:

                                  break;
                              case Cell.TypeOutfit.Misc2:
                                  PersistentSingleton<ManagerVariables>.Instance.character.inventory.consumables[1] =
                                      PersistentSingleton<ManagerVariables>.Instance.TakeConsumable(_item.Name);
                                  for (int i = 1; i < value; i++)
                                  {
                                      PersistentSingleton<ManagerVariables>.Instance.character.inventory.backpack.Add(
                                          PersistentSingleton<ManagerVariables>.Instance.TakeItemByType(_item));
                                  }

                                  break;
                              case Cell.TypeOutfit.Misc3:
                                  PersistentSingleton<ManagerVariables>.Instance.character.inventory.consumables[2] =
                                      PersistentSingleton<ManagerVariables>.Instance.TakeConsumable(_item.Name);
                                  for (int i = 1; i < value; i++)
                                  {
                                      PersistentSingleton<ManagerVariables>.Instance.character.inventory.backpack.Add(
                                          PersistentSingleton<ManagerVariables>.Instance.TakeItemByType(_item));
                                  }

                                  break;
                          }


                          // Called for any place once value is positive, after the slots and
                          // backpack are updated.
                          PersistentSingleton<ManagerVariables>.Instance.SetItemInInventory(_item, value,
                              place, true);
                      }
                      
                     

                      break;
              }
              
              // Sent after the switch, so Corpse items and zero counts are reported too.
              PersistentSingleton<AnalyticManager>.Instance.ReportCustomEvent(AnalyticManager.AnalyticEventName.Plot,
              new Dictionary<string, object>
                  {{"item_name", _item.Name}});
          }

          /// <summary>
          /// Moves one item from oldCell to newCell. The old cell is emptied first and the new one
          /// filled second. This order means a move between two cells of the same type ends with
          /// the item in the slot, not a null placeholder.
          /// </summary>
          public static void ChangePlace(Cell oldCell, Cell newCell, ItemLua itemLua)
         {
             // Every inventory-side source writes the code "7". Basement and House as destinations
             // write nothing, so after such a move the field keeps "7".
             switch (oldCell.typeOutfit)
             {
                 case Cell.TypeOutfit.Armor:
                     PersistentSingleton<ManagerVariables>.Instance.character.inventory.armor = PersistentSingleton<ManagerVariables>.Instance.TakeArmor("NullArmor");
                     // The place is mirrored into a field of the ManName actor. The actor field
                     // whose title contains InventoryitemSlot_ and whose value is this item's id
                     // supplies a suffix. Example: if InventoryitemSlot_4 holds the id,
                     // InventoryitemPlace_4 is written. A missing actor or field makes the chain
                     // throw.
                     DialogueLua.SetActorField(PersistentSingleton<ManagerVariables>.Instance.ManName,
                         "InventoryitemPlace_" + PersistentSingleton<ManagerVariables>.Instance._dsc.initialDatabase.actors.Find(x=>x.Name==PersistentSingleton<ManagerVariables>.Instance.ManName).fields.Find(x=>x.title.Contains("InventoryitemSlot_") && x.value == itemLua.articyId).title.Replace("InventoryitemSlot_",string.Empty), "7");
                     break;
                 case Cell.TypeOutfit.Basement:
                     break;
                 case Cell.TypeOutfit.House:
                     break;
                 case Cell.TypeOutfit.Inventory:
                     // Removes only the first backpack entry with this technicalName, even when
                     // several copies share it.
                     PersistentSingleton<ManagerVariables>.Instance.character.inventory.backpack.Remove(PersistentSingleton<ManagerVariables>.Instance.character.inventory.backpack.Find(x=>x.technicalName == itemLua.technicalName));
                     DialogueLua.SetActorField(PersistentSingleton<ManagerVariables>.Instance.ManName,
                         "InventoryitemPlace_" + PersistentSingleton<ManagerVariables>.Instance._dsc.initialDatabase.actors.Find(x=>x.Name==PersistentSingleton<ManagerVariables>.Instance.ManName).fields.Find(x=>x.title.Contains("InventoryitemSlot_") && x.value == itemLua.articyId).title.Replace("InventoryitemSlot_",string.Empty), "7");
                     break;
                 case Cell.TypeOutfit.Misc1:
                     PersistentSingleton<ManagerVariables>.Instance.character.inventory.consumables[0] = PersistentSingleton<ManagerVariables>.Instance.TakeConsumable("NullConsumable");
                     DialogueLua.SetActorField(PersistentSingleton<ManagerVariables>.Instance.ManName,
                         "InventoryitemPlace_" + PersistentSingleton<ManagerVariables>.Instance._dsc.initialDatabase.actors.Find(x=>x.Name==PersistentSingleton<ManagerVariables>.Instance.ManName).fields.Find(x=>x.title.Contains("InventoryitemSlot_") && x.value == itemLua.articyId).title.Replace("InventoryitemSlot_",string.Empty), "7");
                     break;
                 case Cell.TypeOutfit.Misc2:
                     PersistentSingleton<ManagerVariables>.Instance.character.inventory.consumables[1] = PersistentSingleton<ManagerVariables>.Instance.TakeConsumable("NullConsumable");
                     DialogueLua.SetActorField(PersistentSingleton<ManagerVariables>.Instance.ManName,
                         "InventoryitemPlace_" + PersistentSingleton<ManagerVariables>.Instance._dsc.initialDatabase.actors.Find(x=>x.Name==PersistentSingleton<ManagerVariables>.Instance.ManName).fields.Find(x=>x.title.Contains("InventoryitemSlot_") && x.value == itemLua.articyId).title.Replace("InventoryitemSlot_",string.Empty), "7");
                     break;
                 case Cell.TypeOutfit.Misc3:
                     PersistentSingleton<ManagerVariables>.Instance.character.inventory.consumables[2] = PersistentSingleton<ManagerVariables>.Instance.TakeConsumable("NullConsumable");
                     DialogueLua.SetActorField(PersistentSingleton<ManagerVariables>.Instance.ManName,
                         "InventoryitemPlace_" + PersistentSingleton<ManagerVariables>.Instance._dsc.initialDatabase.actors.Find(x=>x.Name==PersistentSingleton<ManagerVariables>.Instance.ManName).fields.Find(x=>x.title.Contains("InventoryitemSlot_") && x.value == itemLua.articyId).title.Replace("InventoryitemSlot_",string.Empty), "7");
                     break;
                 case Cell.TypeOutfit.Pushcart:
                     // Corpses keep a flag list indexed like basement.corpses. A corpse not found
                     // there gives -1, and the indexer throws.
                     var _index = PersistentSingleton<ManagerVariables>.Instance.basement.corpses.FindIndex(x=>x.technicalName == itemLua.technicalName);
                     
                     PersistentSingleton<ManagerVariables>.Instance.basement.isCorpsePushcart[_index] = false;
                     // The basement mirror is a field on the BasementName item, keyed by its
                     // BasementitemSlot_ suffix, not an actor field.
                     DialogueLua.SetItemField(PersistentSingleton<ManagerVariables>.Instance.BasementName,
                         "BasementitemPushcart_" + PersistentSingleton<ManagerVariables>.Instance._dsc.initialDatabase.items.Find(x=>x.Name==PersistentSingleton<ManagerVariables>.Instance.BasementName).fields.Find(x=>x.title.Contains("BasementitemSlot_") && x.value == itemLua.articyId).title.Replace("BasementitemSlot_",string.Empty), "false");
                     break;
                 case Cell.TypeOutfit.Weapon1:
                     PersistentSingleton<ManagerVariables>.Instance.character.inventory.weaponMain = PersistentSingleton<ManagerVariables>.Instance.TakeWeapon("NullWeapon");
                     DialogueLua.SetActorField(PersistentSingleton<ManagerVariables>.Instance.ManName,
                         "InventoryitemPlace_" + PersistentSingleton<ManagerVariables>.Instance._dsc.initialDatabase.actors.Find(x=>x.Name==PersistentSingleton<ManagerVariables>.Instance.ManName).fields.Find(x=>x.title.Contains("InventoryitemSlot_") && x.value == itemLua.articyId).title.Replace("InventoryitemSlot_",string.Empty), "7");
                     break;
                 case Cell.TypeOutfit.Weapon2:
                     PersistentSingleton<ManagerVariables>.Instance.character.inventory.weaponSecond = PersistentSingleton<ManagerVariables>.Instance.TakeWeapon("NullWeapon");
                     DialogueLua.SetActorField(PersistentSingleton<ManagerVariables>.Instance.ManName,
                         "InventoryitemPlace_" + PersistentSingleton<ManagerVariables>.Instance._dsc.initialDatabase.actors.Find(x=>x.Name==PersistentSingleton<ManagerVariables>.Instance.ManName).fields.Find(x=>x.title.Contains("InventoryitemSlot_") && x.value == itemLua.articyId).title.Replace("InventoryitemSlot_",string.Empty), "7");
                     break;
             }
             // Each destination writes its own place code into the same InventoryitemPlace_ field
             // that the source case wrote.
             switch (newCell.typeOutfit)
             {
                 case Cell.TypeOutfit.Armor:
                     PersistentSingleton<ManagerVariables>.Instance.character.inventory.armor =
                         PersistentSingleton<ManagerVariables>.Instance.TakeArmor(itemLua.Name);
                     DialogueLua.SetActorField(PersistentSingleton<ManagerVariables>.Instance.ManName,
                         "InventoryitemPlace_" + PersistentSingleton<ManagerVariables>.Instance._dsc.initialDatabase.actors.Find(x => x.Name==PersistentSingleton<ManagerVariables>.Instance.ManName).fields.Find(x=>x.title.Contains("InventoryitemSlot_") && x.value == itemLua.articyId).title.Replace("InventoryitemSlot_",string.Empty), "0");
                     break;
                 case Cell.TypeOutfit.Basement:
                     break;
                 case Cell.TypeOutfit.House:
                     break;
                 case Cell.TypeOutfit.Inventory:
                     // The backpack receives an object obtained by name through TakeItemLua and
                     // TakeItemByType, not itemLua itself.
                     PersistentSingleton<ManagerVariables>.Instance.character.inventory.backpack.Add(
                     PersistentSingleton<ManagerVariables>.Instance.TakeItemByType(
                         PersistentSingleton<ManagerVariables>.Instance.TakeItemLua(itemLua.Name)));
                     DialogueLua.SetActorField(PersistentSingleton<ManagerVariables>.Instance.ManName,
                         "InventoryitemPlace_" + PersistentSingleton<ManagerVariables>.Instance._dsc.initialDatabase.actors.Find(x => x.Name==PersistentSingleton<ManagerVariables>.Instance.ManName).fields.Find(x=>x.title.Contains("InventoryitemSlot_") && x.value == itemLua.articyId).title.Replace("InventoryitemSlot_",string.Empty), "5");
                     break;
                 case Cell.TypeOutfit.Misc1:
                     PersistentSingleton<ManagerVariables>.Instance.character.inventory.consumables[0] =
                         PersistentSingleton<ManagerVariables>.Instance.TakeConsumable(itemLua.Name);
                     DialogueLua.SetActorField(PersistentSingleton<ManagerVariables>.Instance.ManName,
                         "InventoryitemPlace_" + PersistentSingleton<ManagerVariables>.Instance._dsc.initialDatabase.actors.Find(x => x.Name==PersistentSingleton<ManagerVariables>.Instance.ManName).fields.Find(x=>x.title.Contains("InventoryitemSlot_") && x.value == itemLua.articyId).title.Replace("InventoryitemSlot_",string.Empty), "3");
                     break;
                 case Cell.TypeOutfit.Misc2:
                     PersistentSingleton<ManagerVariables>.Instance.character.inventory.consumables[1] =
                         PersistentSingleton<ManagerVariables>.Instance.TakeConsumable(itemLua.Name);
                     DialogueLua.SetActorField(PersistentSingleton<ManagerVariables>.Instance.ManName,
                         "InventoryitemPlace_" + PersistentSingleton<ManagerVariables>.Instance._dsc.initialDatabase.actors.Find(x => x.Name==PersistentSingleton<ManagerVariables>.Instance.ManName).fields.Find(x=>x.title.Contains("InventoryitemSlot_") && x.value == itemLua.articyId).title.Replace("InventoryitemSlot_",string.Empty), "8");
                     break;
                 case Cell.TypeOutfit.Misc3:
                     PersistentSingleton<ManagerVariables>.Instance.character.inventory.consumables[2] =
                         PersistentSingleton<ManagerVariables>.Instance.TakeConsumable(itemLua.Name);
                     DialogueLua.SetActorField(PersistentSingleton<ManagerVariables>.Instance.ManName,
                         "InventoryitemPlace_" + PersistentSingleton<ManagerVariables>.Instance._dsc.initialDatabase.actors.Find(x => x.Name==PersistentSingleton<ManagerVariables>.Instance.ManName).fields.Find(x=>x.title.Contains("InventoryitemSlot_") && x.value == itemLua.articyId).title.Replace("InventoryitemSlot_",string.Empty), "9");
                     break;
                 case Cell.TypeOutfit.Pushcart:
                     // Sets the same flag that the Pushcart source case clears, so moving a corpse
                     // from one pushcart cell to another leaves it flagged.
                     var _index = PersistentSingleton<ManagerVariables>.Instance.basement.corpses.FindIndex(x=>x.technicalName == itemLua.technicalName);
                     PersistentSingleton<ManagerVariables>.Instance.basement.isCorpsePushcart[_index] = true;
                     DialogueLua.SetItemField(PersistentSingleton<ManagerVariables>.Instance.BasementName,
                         "BasementitemPushcart_" + PersistentSingleton<ManagerVariables>.Instance._dsc.initialDatabase.items.Find(x=>x.Name==PersistentSingleton<ManagerVariables>.Instance.BasementName).fields.Find(x=>x.title.Contains("BasementitemSlot_") && x.value == itemLua.articyId).title.Replace("BasementitemSlot_",string.Empty), "true");
                     break;
                 case Cell.TypeOutfit.Weapon1:
                     PersistentSingleton<ManagerVariables>.Instance.character.inventory.weaponMain = PersistentSingleton<ManagerVariables>.Instance.TakeWeapon(itemLua.Name);
                     DialogueLua.SetActorField(PersistentSingleton<ManagerVariables>.Instance.ManName,
                         "InventoryitemPlace_" + PersistentSingleton<ManagerVariables>.Instance._dsc.initialDatabase.actors.Find(x => x.Name==PersistentSingleton<ManagerVariables>.Instance.ManName).fields.Find(x=>x.title.Contains("InventoryitemSlot_") && x.value == itemLua.articyId).title.Replace("InventoryitemSlot_",string.Empty), "1");
                     break;
                 case Cell.TypeOutfit.Weapon2:
                     PersistentSingleton<ManagerVariables>.Instance.character.inventory.weaponSecond = PersistentSingleton<ManagerVariables>.Instance.TakeWeapon(itemLua.Name);
                     DialogueLua.SetActorField(PersistentSingleton<ManagerVariables>.Instance.ManName,
                         "InventoryitemPlace_" + PersistentSingleton<ManagerVariables>.Instance._dsc.initialDatabase.actors.Find(x => x.Name==PersistentSingleton<ManagerVariables>.Instance.ManName).fields.Find(x=>x.title.Contains("InventoryitemSlot_") && x.value == itemLua.articyId).title.Replace("InventoryitemSlot_",string.Empty), "2");
                     break;
             }
         }
    }
}
