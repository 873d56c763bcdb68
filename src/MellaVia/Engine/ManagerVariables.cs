/*
 * Keeps a C# copy of the player's state, which is stored in the Dialogue System's Lua variables
 * and actor and item fields, and keeps the copy and Lua in step. Initiliaze runs from Awake and
 * again after each scene load. It reads world values, character stats, basement corpses,
 * inventory, house upgrades and the assistant out of Lua, builds objects through the Take*
 * builders, and pushes the current values to ManagerUI. Lua observers added once in Awake catch
 * later changes: a handler adds the difference from the cached value to the open history fragment,
 * stores the new value and refreshes the UI. The Set* methods work the other way, changing the
 * cache, the fragment and Lua together, and OnContentChanged closes the open fragment into the
 * history list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using MellaVia;
using UnityEngine;

using MellaVia.Engine.Variables;
using UnityEngine.SceneManagement;

using PixelCrushers.DialogueSystem;

namespace MellaVia.Engine
{
    /// <summary>
    /// Singleton that owns the cached state. This class itself reaches its own members through
    /// PersistentSingleton&lt;ManagerVariables&gt;.Instance in ApplyCorpsePart and
    /// TakeAssistantLevel.
    /// </summary>
    public class ManagerVariables : PersistentSingleton<ManagerVariables>
    {

        #region fields
        /// <summary>
        /// Looked up again on every Initiliaze, so it always refers to the ManagerUI found when the
        /// last scene finished loading. Every handler and Set* method that refreshes the display
        /// goes through it.
        /// </summary>
        private ManagerUI _manUI;

        /// <summary>
        /// Actor name used for every GetActorField and SetActorField call on the player. Initiliaze
        /// replaces this default with the Name field of the actor whose Articy Id matches the
        /// constant given there.
        /// </summary>
        public string ManName = "Executioner";

        /// <summary>
        /// Name of the item whose fields hold the house slot table: HouseAvailableSlotsCount,
        /// HouseitemSlot_i and HouseitemHave_i, with slot numbers starting at 1.
        /// </summary>
        public string HouseName = "House";

        /// <summary>
        /// Name of the item whose fields hold the basement slot table: BasementAvailableSlotsCount
        /// and, per slot, BasementitemSlot_i, BasementitemHave_i, BasementitemCount_i and
        /// BasementitemPushcart_i.
        /// </summary>
        public string BasementName = "Basement";

        /// <summary>
        /// ResetHouseUpgrades replaces this on every character reload. It is null until the first
        /// TakeCharacterVariables run, so TakeHouse and ApplyHouseUpgrade depend on that run.
        /// </summary>
        public House house { get; private set; }

        /// <summary>
        /// TakeBasement replaces this. ApplyCorpsePart adds into its sumCorpsePart totals until the
        /// next reload resets them.
        /// </summary>
        public Basement basement { get; private set; }

        /// <summary>
        /// Cache of the player's Lua values. The observer handlers subtract the cached value from
        /// each new Lua value to get the delta they record.
        /// </summary>
        public Character character { get; private set; }

        /// <summary>
        /// Cache of the World.* Lua variables. SetWorldVariables fills it, and the world observers
        /// keep it current.
        /// </summary>
        public World world { get; private set; }

        /// <summary>
        /// Open fragment that collects stat deltas and item changes since it was opened.
        /// OnContentChangedCor moves it into the list and opens a new one.
        /// </summary>
        private HistoryByDialogueFragment _historyByOneDialogueFragment;

        /// <summary>
        /// Closed fragments, in the order they were closed. Each Initiliaze replaces it with an
        /// empty list, so history does not survive a scene load.
        /// </summary>
        private List<HistoryByDialogueFragment> _historyByDialogueFragments;

        /// <summary>
        /// Time.time of the last fragment close. OnContentChangedCor drops calls that come within
        /// one second of it. After Initiliaze it is 0, so the first close only needs the game clock
        /// to be past one second.
        /// </summary>
        private float lastContentChanged;
        /// <summary>
        /// Found by tag in Awake. Its initialDatabase is searched whenever an Articy Id must become
        /// an actor or item Name for the DialogueLua lookups.
        /// </summary>
        internal DialogueSystemController _dsc { get; private set; }

        #endregion

        #region functions
        
        private void OnEnable()
        {
        }

        /// <summary>
        /// The controller must be found before Initiliaze, because Initiliaze reads its database at
        /// once. sceneLoaded is subscribed only here, so every later load reruns Initiliaze without
        /// adding the Lua observers again.
        /// </summary>
        protected override void Awake()
        {
            // Needs a scene object with this tag that carries a DialogueSystemController.
            // FindGameObjectWithTag returns null when none exists, and the GetComponent call then
            // throws, so the rest of Awake never runs.
            _dsc = GameObject.FindGameObjectWithTag("Dialogue Manager Custom").GetComponent<DialogueSystemController>();
            Initiliaze();
            CharacterVariablesAddEvent();
            WorldVariablesAddEvent();
            SceneManager.sceneLoaded += OnSceneLoaded;
        }

        /// <summary>
        /// Each load rebuilds all cached state from Lua and discards both the history list and the
        /// open fragment.
        /// </summary>
        void OnSceneLoaded(Scene arg0, LoadSceneMode arg1)
        {
            Initiliaze();
        }


        /// <summary>
        /// Order matters here. _manUI must be found before TakeCharacterVariables and
        /// SetWorldVariables, because both push values to the UI. Awake registers the observers
        /// once, after it, so the cached values already match Lua when the first callback compares
        /// against them.
        /// </summary>
        public void Initiliaze()
        {
            lastContentChanged = 0;
            // New World and Character objects are created. Any bonuses that ApplyCorpsePart or
            // ApplyHouseUpgrade added to the old character.max are lost, because max is reread
            // from actor fields below.
            world = new World();
            character = new Character();
            // Precondition: the database holds an actor whose Articy Id field has this value and
            // which has a Name field. List.Find returns null otherwise, and the chained .fields
            // access throws.
            ManName = _dsc.initialDatabase.actors.Find(x => x.fields.Find(y => y.title == "Articy Id").value == "0x010000000000073F").fields.Find(y => y.title == "Name").value;
            
            _historyByDialogueFragments = new List<HistoryByDialogueFragment>();
            // The fragment opened here starts with empty item lists, as HistoryByDialogueFragment
            // creates them.
            _historyByOneDialogueFragment = new HistoryByDialogueFragment();
            _manUI = FindObjectOfType<ManagerUI>();
            TakeCharacterVariables();
            SetWorldVariables();


        }

        /// <summary>
        /// Starts a coroutine instead of closing the fragment at once; the coroutine applies the
        /// one-frame delay and the one-second gate.
        /// </summary>
        public void OnContentChanged()
        {
            StartCoroutine(OnContentChangedCor());
        }

        private IEnumerator OnContentChangedCor()
        {
            // Waits one frame, so changes made later in the current frame still land in the
            // fragment that is about to be closed.
            yield return null;
            // Gate example: lastContentChanged is 11.8 and Time.time is 12.4. Then 12.8 > 12.4, so
            // the call is dropped and changes keep going into the open fragment. At 12.9 the close
            // would go ahead.
            if (lastContentChanged + 1f > Time.time)
            {
                yield break;
            }

            // The list keeps a reference to this fragment object. The new fragment made next is a
            // separate object, so later deltas reach only the new one.
            _historyByDialogueFragments.Add(_historyByOneDialogueFragment);
            _historyByOneDialogueFragment = new HistoryByDialogueFragment();
            // The new fragment is stamped with the current day. OnDayNumberChanged restamps it if
            // the day changes while it is open.
            _historyByOneDialogueFragment.day = world.DayNumber;
            _historyByOneDialogueFragment.items = new List<ItemLua>();
            _historyByOneDialogueFragment.itemsCount = new List<int>();

            // Both branches pass the last fragment in the list, the one just closed, to
            // ManagerUI.ChangeTip.
            switch (_historyByDialogueFragments.Count)
            {
                case 0:
                    break;
                case 1:
                    _manUI.ChangeTip(_historyByDialogueFragments[_historyByDialogueFragments.Count - 1]);
                    break;
                default:
                    _manUI.ChangeTip(_historyByDialogueFragments[_historyByDialogueFragments.Count - 1]);
                    break;
            }

            // The time is only stamped when a fragment was really closed, so dropped calls do not
            // extend the one-second window.
            lastContentChanged = Time.time;

            yield break;
        }

        /// <summary>
        /// Each observer checks its Lua variable every update and calls its handler with the new
        /// value. These are added once from Awake. Each handler compares the value with the cache
        /// that Initiliaze has just filled.
        /// </summary>
        private void CharacterVariablesAddEvent()
        {
            PixelCrushers.DialogueSystem.DialogueManager.AddLuaObserver("Variable['Character.Experience']", LuaWatchFrequency.EveryUpdate, OnExperienceChanged);
            PixelCrushers.DialogueSystem.DialogueManager.AddLuaObserver("Variable['Character.Health']", LuaWatchFrequency.EveryUpdate, OnHealthChanged);
            PixelCrushers.DialogueSystem.DialogueManager.AddLuaObserver("Variable['Character.Sanity']", LuaWatchFrequency.EveryUpdate, OnSanityChanged);
            PixelCrushers.DialogueSystem.DialogueManager.AddLuaObserver("Variable['Character.Stamina']", LuaWatchFrequency.EveryUpdate, OnStaminaChanged);
            // Character.Update holds no stat: any change to it triggers the full reload in
            // OnCharacterUpdate.
            PixelCrushers.DialogueSystem.DialogueManager.AddLuaObserver("Variable['Character.Update']", LuaWatchFrequency.EveryUpdate, OnCharacterUpdate);
            // Money lives in Inventory.Money but is watched with the character group, and its
            // handler records the change in the fragment like the stats.
            PixelCrushers.DialogueSystem.DialogueManager.AddLuaObserver("Variable['Inventory.Money']", LuaWatchFrequency.EveryUpdate, OnMoneyChanged);

        }

        /// <summary>
        /// World observers. Four of them follow the delta pattern, and DayNumber has two observers
        /// (see below).
        /// </summary>
        private void WorldVariablesAddEvent()
        {
            PixelCrushers.DialogueSystem.DialogueManager.AddLuaObserver("Variable['World.ChaosLevel']", LuaWatchFrequency.EveryUpdate, OnChaosLevelChanged);
            PixelCrushers.DialogueSystem.DialogueManager.AddLuaObserver("Variable['World.Conscience']", LuaWatchFrequency.EveryUpdate, OnConscienceChanged);
            PixelCrushers.DialogueSystem.DialogueManager.AddLuaObserver("Variable['World.DayNumber']", LuaWatchFrequency.EveryUpdate, OnDayNumberChanged);
            PixelCrushers.DialogueSystem.DialogueManager.AddLuaObserver("Variable['World.Politics']", LuaWatchFrequency.EveryUpdate, OnPoliticsChanged);
            PixelCrushers.DialogueSystem.DialogueManager.AddLuaObserver("Variable['World.Worldview']", LuaWatchFrequency.EveryUpdate, OnWorldViewChanged);

            // A second observer on World.DayNumber. Both OnDayNumberChanged and OnDayChanged set
            // world.DayNumber, and only OnDayNumberChanged restamps the open fragment.
            PixelCrushers.DialogueSystem.DialogueManager.AddLuaObserver("Variable['World.DayNumber']", LuaWatchFrequency.EveryUpdate, OnDayChanged);

        }

        void OnDayChanged(LuaWatchItem luaWatchItem, Lua.Result newValue)
        {
            world.DayNumber = newValue.AsInt;
        }


        void OnMoneyChanged(LuaWatchItem luaWatchItem, Lua.Result newValue)
        {
            // Delta pattern shared by the handlers below: the fragment gets the new value minus
            // the cached value, then the cache takes the new value. Example: cached 40, new 25, so
            // the fragment's money changes by -15.
            _historyByOneDialogueFragment.money += newValue.AsInt - character.money;
            character.money = newValue.AsInt;

            _manUI.ChangeMoney(character.money);

        }

        void OnWorldViewChanged(LuaWatchItem luaWatchItem, Lua.Result newValue)
        {
            // Same delta pattern as money. The UI is given the raw Lua value.
            _historyByOneDialogueFragment.worldView += newValue.AsInt - world.Worldview;
            world.Worldview = newValue.AsInt;
            _manUI.ChangeWorldview(newValue.AsInt);
        }

        void OnPoliticsChanged(LuaWatchItem luaWatchItem, Lua.Result newValue)
        {
            _historyByOneDialogueFragment.politics += newValue.AsInt - world.Politics;
            world.Politics = newValue.AsInt;
            _manUI.ChangePolitics(newValue.AsInt);
        }

        void OnDayNumberChanged(LuaWatchItem luaWatchItem, Lua.Result newValue)
        {
            // No delta is kept for the day; the open fragment only records which day it belongs
            // to.
            world.DayNumber = newValue.AsInt;

            _historyByOneDialogueFragment.day = world.DayNumber;
        }

        void OnConscienceChanged(LuaWatchItem luaWatchItem, Lua.Result newValue)
        {
            _historyByOneDialogueFragment.conscience += newValue.AsInt - world.Conscience;
            world.Conscience = newValue.AsInt;

            _manUI.ChangeConsience(newValue.AsInt);
        }


        void OnChaosLevelChanged(LuaWatchItem luaWatchItem, Lua.Result newValue)
        {
            // Same delta pattern. The change is recorded and shown before the end check below.
            _historyByOneDialogueFragment.chaosLevel += newValue.AsInt - world.ChaosLevel;
            world.ChaosLevel = newValue.AsInt;
            _manUI.ChangeChaosLevel(newValue.AsInt);
            // The game-over call happens only when the new value is exactly 5, after the fragment
            // and UI have been updated.
            if (newValue.AsInt == 5)
            {
                GameManager.Instance.GameOver(0);
            }
        }

        internal void SetCorpseToPushcart(string name)
        {

            var slotInfo = _dsc.initialDatabase.items.Find(x => x.Name == BasementName).fields.Find(x => x.title.Contains("BasementitemSlot_"));
        }

        /// <summary>
        /// Reads the five world values straight into the cache without touching the fragment, so a
        /// reload records no deltas. DayNumber is cached but has no UI call.
        /// </summary>
        void SetWorldVariables()
        {
            world.ChaosLevel = DialogueLua.GetVariable("World.ChaosLevel").AsInt;
            _manUI.ChangeChaosLevel  (world.ChaosLevel);

            world.Conscience = DialogueLua.GetVariable("World.Conscience").AsInt;
            _manUI.ChangeConsience(world.Conscience);

            world.DayNumber = DialogueLua.GetVariable("World.DayNumber").AsInt;

            world.Politics = DialogueLua.GetVariable("World.Politics").AsInt;
            _manUI.ChangePolitics(world.Politics);

            world.Worldview = DialogueLua.GetVariable("World.Worldview").AsInt;
            _manUI.ChangeWorldview(world.Worldview);

        }

        /// <summary>
        /// Rebuilds the whole character from Lua and runs from both Initiliaze and
        /// OnCharacterUpdate. Base values (max, restore, battle and torture) come from actor fields
        /// on ManName, and current values come from Character.* variables. So max resets to
        /// database values on every run, dropping bonuses that ApplyCorpsePart or ApplyHouseUpgrade
        /// added.
        /// </summary>
        void TakeCharacterVariables()
        {
            #region characterLvl
            // Experience is cached without a UI call.
            character.Experience = DialogueLua.GetVariable("Character.Experience").AsInt;
            character.max = new Character.Internals();

            character.max.Health = DialogueLua.GetActorField(ManName, "MaxHealth").AsInt;
            character.max.Stamina = DialogueLua.GetActorField(ManName, "MaxStamina").AsInt;
            character.max.Mental = DialogueLua.GetActorField(ManName, "MaxMental").AsInt;

            // restore holds the actor's own Health, Mental and Stamina fields and restore
            // coefficients. These are separate from the Character.* current values read below.
            character.restore = new Character.Internals();
            character.restore.Health = DialogueLua.GetActorField(ManName, "Health").AsInt;
            character.restore.Mental = DialogueLua.GetActorField(ManName, "Mental").AsInt;
            character.restore.Stamina = DialogueLua.GetActorField(ManName, "Stamina").AsInt;

            character.restore.HealthKoeff = DialogueLua.GetActorField(ManName, "HealthRestoreKoeff").AsFloat;
            character.restore.MentalKoeff = DialogueLua.GetActorField(ManName, "MentalRestoreKoeff").AsFloat;
            character.restore.StaminaKoeff = DialogueLua.GetActorField(ManName, "StaminaRestoreKoeff").AsFloat;
            #endregion
            #region characterNow
            character.Health = DialogueLua.GetVariable("Character.Health").AsInt;
            _manUI.ChangeHealth(character.Health);

            character.Sanity = DialogueLua.GetVariable("Character.Sanity").AsInt;
            _manUI.ChangeSanity(character.Sanity);

            character.Stamina = DialogueLua.GetVariable("Character.Stamina").AsInt;
            _manUI.ChangeStamina(character.Stamina);

            // Cached only: there is no UI call and no observer for Character.Relative.
            character.relative = DialogueLua.GetVariable("Character.Relative").AsInt;

            character.money = DialogueLua.GetVariable("Inventory.Money").AsInt;
            _manUI.ChangeMoney(character.money);
            #endregion
            #region CharacterBattleVariables
            character.tortureVariables = new Character.Torture();

            // GetFromBaseActor receives the new Torture object, and its return value replaces the
            // field.
            character.tortureVariables = ExtensionMehods.GetFromBaseActor(character.tortureVariables, ManName);
            TakeCharacterBattleVariables();
            #endregion
            //CHARACTERSKILL
            PersistentSingleton<ManagerSkills>.Instance.Initiliaze();

            // Order matters. TakeBasement also resets the corpse-part totals. ResetHouseUpgrades
            // creates the House object that TakeHouse fills, so TakeHouse cannot run before it.
            TakeBasement();
            TakeCharacterInventory();
            ResetHouseUpgrades();

            TakeHouse();
            // InventoryAdded is raised only after the inventory and house lists have been rebuilt,
            // so its listeners read the new lists.
            EventManager.TriggerEvent("InventoryAdded");
            // The assistant comes last. Its level checks read character.skillsActive, which this
            // ordering places after the ManagerSkills.Initiliaze call above.
            TakeCharacterAssistant();
        }

        /// <summary>
        /// Battle stats are read straight from the player's actor fields: attack and armor for four
        /// kinds, a penalty with its coefficient, and four triumph attacks. Each call replaces the
        /// whole object.
        /// </summary>
        void TakeCharacterBattleVariables()
        {
            character.battleVariables = new Character.BattleVariables();

            character.battleVariables.mentalAttack = DialogueLua.GetActorField(ManName, "BattleMental_Attack").AsInt;
            character.battleVariables.intimidationAttack = DialogueLua.GetActorField(ManName, "BattleIntimidation_Attack").AsInt;
            character.battleVariables.physicAttack = DialogueLua.GetActorField(ManName, "BattlePhysic_Attack").AsInt;
            character.battleVariables.physicMeleeAttack = DialogueLua.GetActorField(ManName, "BattlePhysic_Melee_Attack").AsInt;

            character.battleVariables.mentalArmor = DialogueLua.GetActorField(ManName, "BattleMental_Armor").AsInt;
            character.battleVariables.intimidationArmor = DialogueLua.GetActorField(ManName, "BattleIntimidation_Armor").AsInt;
            character.battleVariables.physicArmor = DialogueLua.GetActorField(ManName, "BattlePhysic_Armor").AsInt;
            character.battleVariables.physicMeleeArmor = DialogueLua.GetActorField(ManName, "BattlePhysic_Melee_Armor").AsInt;

            character.battleVariables.penalty = DialogueLua.GetActorField(ManName, "BattlePenalty").AsInt;
            character.battleVariables.penaltyKoeff = DialogueLua.GetActorField(ManName, "BattlePenaltyKoeff").AsFloat;

            character.battleVariables.mentalTriumphAttack = DialogueLua.GetActorField(ManName, "BattleTriumphMental_Attack").AsInt;
            character.battleVariables.intimidationTriumphAttack = DialogueLua.GetActorField(ManName, "BattleTriumphIntimidation_Attack").AsInt;
            character.battleVariables.physicMeleeTriumphAttack = DialogueLua.GetActorField(ManName, "BattleTriumphPhysic_Melee_Attack").AsInt;
            character.battleVariables.physicTriumphAttack = DialogueLua.GetActorField(ManName, "BattleTriumphPhysic_Attack").AsInt;
        }

        /// <summary>
        /// Resolves the player's Assistant field, which holds an Articy Id, to an actor Name and
        /// builds that assistant. An id equal to the string compared first, or an empty field,
        /// gives the NullAssistant actor instead.
        /// </summary>
        public void TakeCharacterAssistant()
        {

            var assistantId = DialogueLua.GetActorField(ManName, "Assistant");

            if (assistantId.AsString != "0x0000000000000000")
            {
                // Precondition: some actor has an Articy Id field equal to this value. Otherwise
                // FindIndex gives -1, and indexing the actor list with it throws.
                if (DialogueLua.GetActorField(ManName, "Assistant").AsString != string.Empty)
                    character.assistant =
                        TakeAssistant(
                        _dsc.initialDatabase.actors[_dsc.initialDatabase.actors.FindIndex(x =>
                        x.fields.Exists(y => y.title == "Articy Id" && y.value ==
                        DialogueLua.GetActorField(ManName, "Assistant").AsString))].fields.Find(x => x.title == "Name").value);
                else
                    character.assistant = TakeAssistant("NullAssistant");
            }
            else
                character.assistant = TakeAssistant("NullAssistant");
        }

        /// <summary>
        /// Fills the house lists from the slot table on HouseName. Only filled slots get an entry,
        /// so the two lists match each other but not slot numbers: with slots 1 and 3 filled and 2
        /// empty, index 0 is slot 1 and index 1 is slot 3.
        /// </summary>
        internal void TakeHouse()
        {

            house.houseUpgrades = new List<HouseUpgrade>();
            house.isHouseUpgradesHave = new List<bool>();
            // The slot count is read from Lua again on every pass.
            for (int i = 1; i <= DialogueLua.GetItemField(HouseName, "HouseAvailableSlotsCount").AsInt; i++)
            {
                if (DialogueLua.GetItemField(HouseName, "HouseitemSlot_" + i).AsString != "0x0000000000000000")
                    if (DialogueLua.GetItemField(HouseName, "HouseitemSlot_" + i).AsString != string.Empty)
                    {
                        // The slot's id is turned into an item Name through the database, then
                        // built by TakeHouseUpgrade. An id that matches no item makes the index
                        // -1, and the lookup throws.
                        house.houseUpgrades.Add(TakeHouseUpgrade(_dsc.initialDatabase.items[_dsc.initialDatabase.items.FindIndex(x => x.fields.Exists(y => y.title == "Articy Id" && y.value == DialogueLua.GetItemField(HouseName, "HouseitemSlot_" + i).AsString))].fields.Find(x => x.title == "Name").value));
                        house.isHouseUpgradesHave.Add(DialogueLua.GetItemField(HouseName, "HouseitemHave_" + i).AsBool);
                    }
            }

        }

        /// <summary>
        /// Replaces house and sets the running totals that ApplyHouseUpgrade adds into. Added
        /// fields start at 0 and multiplied coefficients (the armor Koeffs and penaltyKoeff) start
        /// at 1, so the first factor stands alone: 1 × 0.8 = 0.8.
        /// </summary>
        internal void ResetHouseUpgrades()
        {
            house = new House();

            house.sumHouseUpgrade = new HouseUpgrade();

            house.sumHouseUpgrade.restore = new Character.Internals();
            house.sumHouseUpgrade.restore.Health = 0;
            house.sumHouseUpgrade.restore.Stamina = 0;
            house.sumHouseUpgrade.restore.Mental = 0;
            // Restore coefficients start at 0. ApplyHouseUpgrade never changes them, and in
            // MentalArmorRestore the house's 0 adds nothing to the coefficient sum tested there.
            house.sumHouseUpgrade.restore.HealthKoeff = 0;
            house.sumHouseUpgrade.restore.StaminaKoeff = 0;
            house.sumHouseUpgrade.restore.MentalKoeff = 0;

            house.sumHouseUpgrade.armor = new Character.Internals();
            // Only the armor coefficients are set; the armor amounts keep whatever the new
            // Internals holds.
            house.sumHouseUpgrade.armor.HealthKoeff = 1;
            house.sumHouseUpgrade.armor.StaminaKoeff = 1;
            house.sumHouseUpgrade.armor.MentalKoeff = 1;

            house.sumHouseUpgrade.max = new Character.Internals();
            house.sumHouseUpgrade.max.Health = 0;
            house.sumHouseUpgrade.max.Mental = 0;
            house.sumHouseUpgrade.max.Stamina = 0;

            house.sumHouseUpgrade.battle = new Character.BattleVariables();
            house.sumHouseUpgrade.battle.intimidationArmor = 0;
            house.sumHouseUpgrade.battle.intimidationAttack = 0;
            house.sumHouseUpgrade.battle.mentalArmor = 0;
            house.sumHouseUpgrade.battle.mentalAttack = 0;
            house.sumHouseUpgrade.battle.physicMeleeArmor = 0;
            house.sumHouseUpgrade.battle.physicMeleeAttack = 0;
            house.sumHouseUpgrade.battle.physicArmor = 0;
            house.sumHouseUpgrade.battle.physicAttack = 0;
            house.sumHouseUpgrade.battle.penalty = 0;
            house.sumHouseUpgrade.battle.penaltyKoeff = 1;

            // The torture and dotinfo totals start as new objects. ApplyHouseUpgrade adds torture
            // values into this object through ExtensionMehods.Add.
            house.sumHouseUpgrade.torture = new Character.Torture();
            house.sumHouseUpgrade.dotinfo = new TortureChamberManager.DOTinfo();

        }

        /// <summary>
        /// Builds one upgrade from the fields of the item with this name. It uses the same field
        /// names as the other item builders: restore amounts come from Health, Mental and Stamina,
        /// and max comes from MaxHealth, MaxStamina and MaxMental.
        /// </summary>
        private HouseUpgrade TakeHouseUpgrade(string name)
        {
            var v = new HouseUpgrade();
            v.Name = name;
            v.technicalName = DialogueLua.GetItemField(name, "technicalName").AsString;

            v.exp = DialogueLua.GetItemField(name, "Exp").AsInt;
            v.rank = DialogueLua.GetItemField(name, "Rank").AsInt;
            // The stored integer is cast straight to Tree. A number with no matching Tree member
            // still casts without error.
            v.tree = (Variables.Tree)DialogueLua.GetItemField(name, "Tree").AsInt;

            v.max = new Character.Internals();

            v.max.Health = DialogueLua.GetItemField(name, "MaxHealth").AsInt;
            v.max.Stamina = DialogueLua.GetItemField(name, "MaxStamina").AsInt;
            v.max.Mental = DialogueLua.GetItemField(name, "MaxMental").AsInt;

            v.armor = new Character.Internals();

            v.armor.Health = DialogueLua.GetItemField(name, "HealthArmor").AsInt;
            v.armor.Mental = DialogueLua.GetItemField(name, "MentalArmor").AsInt;
            v.armor.Stamina = DialogueLua.GetItemField(name, "StaminaArmor").AsInt;

            v.armor.HealthKoeff = DialogueLua.GetItemField(name, "HealthArmorKoeff").AsFloat;
            v.armor.MentalKoeff = DialogueLua.GetItemField(name, "MentalArmorKoeff").AsFloat;
            v.armor.StaminaKoeff = DialogueLua.GetItemField(name, "StaminaArmorKoeff").AsFloat;

            v.restore = new Character.Internals();

            v.restore.Health = DialogueLua.GetItemField(name, "Health").AsInt;
            v.restore.Mental = DialogueLua.GetItemField(name, "Mental").AsInt;
            v.restore.Stamina = DialogueLua.GetItemField(name, "Stamina").AsInt;

            v.restore.HealthKoeff = DialogueLua.GetItemField(name, "HealthRestoreKoeff").AsFloat;
            v.restore.MentalKoeff = DialogueLua.GetItemField(name, "MentalRestoreKoeff").AsFloat;
            v.restore.StaminaKoeff = DialogueLua.GetItemField(name, "StaminaRestoreKoeff").AsFloat;

            // grestore takes the whole-number G*Restore fields and has no coefficients.
            v.grestore = new Character.Internals();

            v.grestore.Health = DialogueLua.GetItemField(name, "GHealthRestore").AsInt;
            v.grestore.Mental = DialogueLua.GetItemField(name, "GMentalRestore").AsInt;
            v.grestore.Stamina = DialogueLua.GetItemField(name, "GStaminaRestore").AsInt;

            v.torture = new Character.Torture();
            // GetFromBaseItem fills the torture values from the item's fields, and its return
            // value replaces the field.
            v.torture = ExtensionMehods.GetFromBaseItem(v.torture, name);

            v.battle = new Character.BattleVariables();
            v.battle.intimidationArmor = DialogueLua.GetItemField(name, "BattleIntimidation_Armor").AsInt;
            v.battle.intimidationAttack = DialogueLua.GetItemField(name, "BattleIntimidation_Attack").AsInt;
            v.battle.mentalArmor = DialogueLua.GetItemField(name, "BattleMental_Armor").AsInt;
            v.battle.mentalAttack = DialogueLua.GetItemField(name, "BattleMental_Attack").AsInt;
            v.battle.physicMeleeArmor = DialogueLua.GetItemField(name, "BattlePhysic_Melee_Armor").AsInt;
            v.battle.physicMeleeAttack = DialogueLua.GetItemField(name, "BattlePhysic_Melee_Attack").AsInt;
            v.battle.physicArmor = DialogueLua.GetItemField(name, "BattlePhysic_Armor").AsInt;
            v.battle.physicAttack = DialogueLua.GetItemField(name, "BattlePhysic_Attack").AsInt;
            v.battle.penalty = DialogueLua.GetItemField(name, "BattlePenalty").AsInt;
            v.battle.penaltyKoeff = DialogueLua.GetItemField(name, "BattlePenaltyKoeff").AsFloat;

            v.dotinfo = new TortureChamberManager.DOTinfo();
            v.dotinfo = ExtensionMehods.GetFromBaseItem(v.dotinfo, name);

            return v;
        }

        /// <summary>
        /// Neutral start for the corpse-part totals: amounts at 0 and coefficients at 1, because
        /// ApplyCorpsePart adds the amounts and multiplies the armor coefficients and penaltyKoeff.
        /// Unlike the house totals, the restore coefficients here start at 1.
        /// </summary>
        private void ResetsumCorpsePart()
        {
            basement.sumCorpsePart = new CorpsePart();
            basement.sumCorpsePart.restore = new Character.Internals();
            basement.sumCorpsePart.restore.Health = 0;
            basement.sumCorpsePart.restore.Stamina = 0;
            basement.sumCorpsePart.restore.Mental = 0;
            basement.sumCorpsePart.restore.HealthKoeff = 1;
            basement.sumCorpsePart.restore.StaminaKoeff = 1;
            basement.sumCorpsePart.restore.MentalKoeff = 1;
            basement.sumCorpsePart.armor = new Character.Internals();
            basement.sumCorpsePart.armor.Health = 0;
            basement.sumCorpsePart.armor.Stamina = 0;
            basement.sumCorpsePart.armor.Mental = 0;
            basement.sumCorpsePart.armor.HealthKoeff = 1;
            basement.sumCorpsePart.armor.StaminaKoeff = 1;
            basement.sumCorpsePart.armor.MentalKoeff = 1;
            basement.sumCorpsePart.health = 0;
            basement.sumCorpsePart.sanity = 0;
            basement.sumCorpsePart.stamina = 0;

            basement.sumCorpsePart.max = new Character.Internals();
            basement.sumCorpsePart.max.Health = 0;
            basement.sumCorpsePart.max.Stamina = 0;
            basement.sumCorpsePart.max.Mental = 0;
            basement.sumCorpsePart.battle = new Character.BattleVariables();
            basement.sumCorpsePart.battle.intimidationArmor = 0;
            basement.sumCorpsePart.battle.intimidationAttack = 0;
            basement.sumCorpsePart.battle.mentalArmor = 0;
            basement.sumCorpsePart.battle.mentalAttack = 0;
            basement.sumCorpsePart.battle.physicMeleeArmor = 0;
            basement.sumCorpsePart.battle.physicMeleeAttack = 0;
            basement.sumCorpsePart.battle.physicArmor = 0;
            basement.sumCorpsePart.battle.physicAttack = 0;
            basement.sumCorpsePart.battle.penalty = 0;
            basement.sumCorpsePart.battle.penaltyKoeff = 1;
            basement.sumCorpsePart.torture = new Character.Torture();
        }

        /// <summary>
        /// Rebuilds basement from the BasementName slot table. The four lists get one entry per
        /// filled slot and match each other, as the house lists do. The corpse-part totals start
        /// over, so parts applied earlier no longer count.
        /// </summary>
        internal void TakeBasement()
        {
            basement = new Basement();

            basement.corpses = new List<Corpse>();
            basement.isCorpseHave = new List<bool>();
            basement.CorpseCount = new List<int>();
            basement.isCorpsePushcart = new List<bool>();
            ResetsumCorpsePart();
            // The count is only logged here; the loop reads it again on each pass.
            DebugLogging.LogError("Base Count:" + DialogueLua.GetItemField(BasementName, "BasementAvailableSlotsCount").AsInt);
            for (int i = 1; i <= DialogueLua.GetItemField(BasementName, "BasementAvailableSlotsCount").AsInt; i++)
            {

                // A slot whose id equals the compared string, or is null or empty, is skipped and
                // adds nothing to any list.
                if (DialogueLua.GetItemField(BasementName, "BasementitemSlot_" + i).AsString != "0x0000000000000000")
                {
                    if (!string.IsNullOrEmpty(DialogueLua.GetItemField(BasementName, "BasementitemSlot_" + i).AsString))
                    {
                        basement.corpses.Add(TakeCorpse(_dsc.initialDatabase.items[_dsc.initialDatabase.items.FindIndex(x => x.fields.Exists(y => y.title == "Articy Id" && y.value == DialogueLua.GetItemField(BasementName, "BasementitemSlot_" + i).AsString))].fields.Find(x => x.title == "Name").value));
                        basement.isCorpseHave.Add(DialogueLua.GetItemField(BasementName, "BasementitemHave_" + i).AsBool);
                        basement.CorpseCount.Add(DialogueLua.GetItemField(BasementName, "BasementitemCount_" + i).AsInt);
                        basement.isCorpsePushcart.Add(DialogueLua.GetItemField(BasementName, "BasementitemPushcart_" + i).AsBool);

                        // Extra logging only for slots whose corpse is in the basement or on the
                        // pushcart.
                        if (DialogueLua.GetItemField(BasementName, "BasementitemHave_" + i).AsBool || DialogueLua.GetItemField(BasementName, "BasementitemPushcart_" + i).AsBool)
                        {
                            DebugLogging.LogError("Slot:" + DialogueLua.GetItemField(BasementName, "BasementitemSlot_" + i).AsString);
                            DebugLogging.LogError("Have:" + DialogueLua.GetItemField(BasementName, "BasementitemHave_" + i).AsBool);
                            DebugLogging.LogError("isCorpsePushcart:" + DialogueLua.GetItemField(BasementName, "BasementitemPushcart_" + i).AsBool);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds a corpse from its item fields and up to four parts named by the ids in Part1 to
        /// Part4. corpsepart and isCorpsePartUsed match each other and get entries only for filled
        /// parts.
        /// </summary>
        public Corpse TakeCorpse(string name)
        {
            Corpse v = new Corpse();
            v.Name = name;
            v.articyId = DialogueLua.GetItemField(name, "Articy Id").AsString;
            v.technicalName = DialogueLua.GetItemField(name, "technicalName").AsString;

            // The cast applies before the subtraction, so the result is the ItemType one below the
            // stored number: TypeItem 3 gives the member whose value is 2. The other item builders
            // do the same.
            v.Type = (ItemType)DialogueLua.GetItemField(name, "TypeItem").AsInt - 1;
            v.durability = DialogueLua.GetItemField(name, "durability").AsInt;

            v.corpsepart = new List<CorpsePart>();
            v.isCorpsePartUsed = new List<bool>();

            v.imageType = DialogueLua.GetItemField(name, "Corpse_Image").AsInt;

            v.GreaseCount = DialogueLua.GetItemField(name, "GreaseCount").AsInt;

            // ApplyCorpsePart writes isUsedPart(index+1). This names the right Part only when no
            // lower Part is empty: with Part1 empty and Part2 filled, Part2 sits at index 0 and
            // its flag goes to isUsedPart1.
            for (int i = 1; i <= 4; i++)
            {
                string tn = string.Empty;
                if (DialogueLua.GetItemField(name, "Part" + i).AsString != "0x0000000000000000")
                    if (DialogueLua.GetItemField(name, "Part" + i).AsString != string.Empty)
                    {
                        tn = _dsc.initialDatabase.items[_dsc.initialDatabase.items.FindIndex(x => x.fields.Exists(y => y.title == "Articy Id" && y.value == DialogueLua.GetItemField(name, "Part" + i).AsString))].fields.Find(x => x.title == "Name").value;
                        v.corpsepart.Add(TakeCorpsePart(tn));
                        v.isCorpsePartUsed.Add(DialogueLua.GetItemField(name, "isUsedPart" + i).AsBool);
                    }
            }
            return v;
        }

        /// <summary>
        /// Marks the house slot that holds this item's Articy Id as owned. The loop does not break,
        /// so if several slots hold the id, the last one is marked. The value "nope" means no slot
        /// matched, and nothing is written.
        /// </summary>
        public void AddHouseUpgrades(string name)
        {

            string haveField = "nope";
            for (int i = 1; i <= DialogueLua.GetItemField(HouseName, "HouseAvailableSlotsCount").AsInt; i++)
            {
                if (DialogueLua.GetItemField(HouseName, "HouseitemSlot_" + i).AsString == DialogueLua.GetItemField(name, "Articy Id").AsString)
                    haveField = "HouseitemHave_" + i;

            }

            if (haveField != "nope")
            {
                DialogueLua.SetItemField(HouseName, haveField, "True");
            }
        }

        /// <summary>
        /// Same last-match search as AddHouseUpgrades, but the Have field is set to False. The
        /// upgrade objects in house stay as they are until the next TakeHouse.
        /// </summary>
        public void DeleteHouseUpgrades(string name)
        {
            string haveField = "nope";
            for (int i = 1; i <= DialogueLua.GetItemField(HouseName, "HouseAvailableSlotsCount").AsInt; i++)
            {
                if (DialogueLua.GetItemField(HouseName, "HouseitemSlot_" + i).AsString == DialogueLua.GetItemField(name, "Articy Id").AsString)
                    haveField = "HouseitemHave_" + i;

            }
            if (haveField != "nope")
            {
                DialogueLua.SetItemField(HouseName, haveField, "False");
            }
        }

        /// <summary>
        /// Builds a part from item fields. The Health, Sanity and Stamina fields feed the one-time
        /// changes in ApplyCorpsePart, and the same Health and Stamina fields, with Mental, also
        /// fill restore.
        /// </summary>
        private CorpsePart TakeCorpsePart(string name)
        {
            var v = new CorpsePart();
            // Name is taken from the item's Name field, not from the name passed in.
            v.Name = DialogueLua.GetItemField(name, "Name").AsString;
            v.technicalName = DialogueLua.GetItemField(name, "technicalName").AsString;

            v.price = DialogueLua.GetItemField(name, "price").AsInt;

            v.health = DialogueLua.GetItemField(name, "Health").AsInt;
            v.sanity = DialogueLua.GetItemField(name, "Sanity").AsInt;
            v.stamina = DialogueLua.GetItemField(name, "Stamina").AsInt;
            v.Additem = DialogueLua.GetItemField(name, "AddItem").AsString;

            #region skill
            // Precondition: conditionSkill holds an id that matches an item, whose Name goes to
            // ManagerSkills.TakeSkillFromBase. An unmatched id makes the index -1, and the lookup
            // throws.
            v.skillCondition = PersistentSingleton<ManagerSkills>.Instance.TakeSkillFromBase(_dsc.initialDatabase.items[_dsc.initialDatabase.items.FindIndex(x => x.fields.Exists(y => y.title == "Articy Id" && y.value == DialogueLua.GetItemField(name, "conditionSkill").AsString))].fields.Find(x => x.title == "Name").value);
            #endregion
            #region characterLvl
            v.max = new Character.Internals();

            v.max.Health = DialogueLua.GetItemField(name, "MaxHealth").AsInt;
            v.max.Stamina = DialogueLua.GetItemField(name, "MaxStamina").AsInt;
            v.max.Mental = DialogueLua.GetItemField(name, "MaxMental").AsInt;
            #endregion
            #region armor
            v.armor = new Character.Internals();

            v.armor.Health = DialogueLua.GetItemField(name, "HealthArmor").AsInt;
            v.armor.Mental = DialogueLua.GetItemField(name, "MentalArmor").AsInt;
            v.armor.Stamina = DialogueLua.GetItemField(name, "StaminaArmor").AsInt;

            v.armor.HealthKoeff = DialogueLua.GetItemField(name, "HealthArmorKoeff").AsFloat;
            v.armor.MentalKoeff = DialogueLua.GetItemField(name, "MentalArmorKoeff").AsFloat;
            v.armor.StaminaKoeff = DialogueLua.GetItemField(name, "StaminaArmorKoeff").AsFloat;
            #endregion
            #region restore
            v.restore = new Character.Internals();

            v.restore.Health = DialogueLua.GetItemField(name, "Health").AsInt;
            v.restore.Mental = DialogueLua.GetItemField(name, "Mental").AsInt;
            v.restore.Stamina = DialogueLua.GetItemField(name, "Stamina").AsInt;

            v.restore.HealthKoeff = DialogueLua.GetItemField(name, "HealthRestoreKoeff").AsFloat;
            v.restore.MentalKoeff = DialogueLua.GetItemField(name, "MentalRestoreKoeff").AsFloat;
            v.restore.StaminaKoeff = DialogueLua.GetItemField(name, "StaminaRestoreKoeff").AsFloat;
            #endregion
            #region grestore
            v.grestore = new Character.Internals();
            v.grestore.Health = DialogueLua.GetItemField(name, "GHealthRestore").AsInt;
            v.grestore.Mental = DialogueLua.GetItemField(name, "GMentalRestore").AsInt;
            v.grestore.Stamina = DialogueLua.GetItemField(name, "GStaminaRestore").AsInt;
            #endregion

            // Torture values come from the item's own fields through GetFromBaseItem.
            v.torture = new Character.Torture();
            v.torture = ExtensionMehods.GetFromBaseItem(v.torture, name);

            #region battle
            v.battle = new Character.BattleVariables();


            v.battle.intimidationArmor = DialogueLua.GetItemField(name, "BattleIntimidation_Armor").AsInt;
            v.battle.intimidationAttack = DialogueLua.GetItemField(name, "BattleIntimidation_Attack").AsInt;
            v.battle.mentalArmor = DialogueLua.GetItemField(name, "BattleMental_Armor").AsInt;
            v.battle.mentalAttack = DialogueLua.GetItemField(name, "BattleMental_Attack").AsInt;
            v.battle.physicMeleeArmor = DialogueLua.GetItemField(name, "BattlePhysic_Melee_Armor").AsInt;
            v.battle.physicMeleeAttack = DialogueLua.GetItemField(name, "BattlePhysic_Melee_Attack").AsInt;
            v.battle.physicArmor = DialogueLua.GetItemField(name, "BattlePhysic_Armor").AsInt;
            v.battle.physicAttack = DialogueLua.GetItemField(name, "BattlePhysic_Attack").AsInt;
            v.battle.penalty = DialogueLua.GetItemField(name, "BattlePenalty").AsInt;
            v.battle.penaltyKoeff = DialogueLua.GetItemField(name, "BattlePenaltyKoeff").AsFloat;
            #endregion
            return v;
        }

        /// <summary>
        /// Rebuilds equipment, quick consumables and the backpack from the player's inventory slot
        /// table. Each slot has an item id, a Have flag, a count and a place number. Places 0, 1
        /// and 2 fill armor, the main weapon and the second weapon; 3, 8 and 9 fill consumable
        /// slots 0, 1 and 2; 5 is the backpack. Slots with any other place number add nothing.
        /// </summary>
        internal void TakeCharacterInventory()
        {
            character.inventory = new Inventory();
            character.inventory.consumables = new List<Consumable>();
            character.inventory.backpack = new List<ItemLua>();

            bool ArmorExist = false;
            bool WeaponMainExist = false;
            bool WeaponSecondExist = false;
            int index = 0;
            // Three NullConsumable entries go in first, so the place 3, 8 and 9 branches can index
            // 0 to 2 and spot a free slot by its Name.
            while (character.inventory.consumables.Count < 3)
            {
                character.inventory.consumables.Add(TakeConsumable("NullConsumable"));
                index++;
            }

            int count = -1;
            // A slot is skipped when its id matches no item, when Have is false, or when its count
            // is below 1. count holds the slot's value for the copy loops.
            for (int i = 1; i <= DialogueLua.GetActorField(ManName, "InventoryAvailableSlotsCount").AsInt; i++)
            {
                int itemNum = _dsc.initialDatabase.items.FindIndex(x => x.fields.Exists(y => y.title == "Articy Id" && y.value == DialogueLua.GetActorField(ManName, "InventoryitemSlot_" + i).AsString));
                if (itemNum == -1) continue;

                if (!DialogueLua.GetActorField(ManName, "InventoryitemHave_" + i).AsBool) continue;
                count = DialogueLua.GetActorField(ManName, "InventoryitemCount_" + i).AsInt;
                if (count < 1) continue;

                // Each equip branch follows the same pattern: the first slot for a place is
                // equipped, and count - 1 more copies go to the backpack. A count of 3 gives one
                // equipped item and two backpack copies.
                if (DialogueLua.GetActorField(ManName, "InventoryitemPlace_" + i).AsInt == 0)
                {
                    if (DialogueLua.GetActorField(ManName, "InventoryitemSlot_" + i).AsString != "0x0000000000000000")
                        if (DialogueLua.GetActorField(ManName, "InventoryitemSlot_" + i).AsString != string.Empty)
                        {
                            if (!ArmorExist)
                            {
                                character.inventory.armor = TakeArmor(_dsc.initialDatabase.items[itemNum].fields.Find(x => x.title == "Name").value);
                                ArmorExist = true;
                                if (count > 1)
                                {
                                    for (int k = 0; k < count - 1; k++)
                                    {
                                        character.inventory.backpack.Add(TakeArmor(_dsc.initialDatabase.items[itemNum].fields.Find(x => x.title == "Name").value));
                                    }
                                }
                            }
                            else
                            {
                                // The place is rewritten in Lua, so the next load treats this slot
                                // as backpack.
                                DialogueLua.SetActorField(ManName, "InventoryitemPlace_" + i, 5);
                                for (int k = 0; k < count - 1; k++)
                                {
                                    character.inventory.backpack.Add(TakeArmor(_dsc.initialDatabase.items[itemNum].fields.Find(x => x.title == "Name").value));
                                }
                            }
                        }
                }
                else if (DialogueLua.GetActorField(ManName, "InventoryitemPlace_" + i).AsInt == 1)
                {
                    if (DialogueLua.GetActorField(ManName, "InventoryitemSlot_" + i).AsString != "0x0000000000000000")
                        if (DialogueLua.GetActorField(ManName, "InventoryitemSlot_" + i).AsString != string.Empty)
                        {
                            if (!WeaponMainExist)
                            {
                                WeaponMainExist = true;

                                character.inventory.weaponMain = TakeWeapon(_dsc.initialDatabase.items[itemNum].fields.Find(x => x.title == "Name").value);

                                if (count > 1)
                                {
                                    for (int k = 0; k < count - 1; k++)
                                    {
                                        character.inventory.backpack.Add(TakeWeapon(_dsc.initialDatabase.items[itemNum].fields.Find(x => x.title == "Name").value));
                                    }
                                }
                            }
                            else
                            {
                                DialogueLua.SetActorField(ManName, "InventoryitemPlace_" + i, 5);
                                for (int k = 0; k < count - 1; k++)
                                {
                                    character.inventory.backpack.Add(TakeWeapon(_dsc.initialDatabase.items[itemNum].fields.Find(x => x.title == "Name").value));
                                }
                            }
                        }
                }
                else if (DialogueLua.GetActorField(ManName, "InventoryitemPlace_" + i).AsInt == 2)
                {
                    if (DialogueLua.GetActorField(ManName, "InventoryitemSlot_" + i).AsString != "0x0000000000000000")
                        if (DialogueLua.GetActorField(ManName, "InventoryitemSlot_" + i).AsString != string.Empty)
                        {
                            if (!WeaponSecondExist)
                            {
                                character.inventory.weaponSecond = TakeWeapon(_dsc.initialDatabase.items[itemNum].fields.Find(x => x.title == "Name").value);
                                WeaponSecondExist = true;
                                if (count > 1)
                                {
                                    for (int k = 0; k < count - 1; k++)
                                    {
                                        character.inventory.backpack.Add(TakeWeapon(_dsc.initialDatabase.items[itemNum].fields.Find(x => x.title == "Name").value));
                                    }
                                }
                            }
                            else
                            {
                                DialogueLua.SetActorField(ManName, "InventoryitemPlace_" + i, 5);
                                for (int k = 0; k < count - 1; k++)
                                {
                                    character.inventory.backpack.Add(TakeWeapon(_dsc.initialDatabase.items[itemNum].fields.Find(x => x.title == "Name").value));
                                }
                            }
                        }
                }
                else if (DialogueLua.GetActorField(ManName, "InventoryitemPlace_" + i).AsInt == 3)
                {
                    if (DialogueLua.GetActorField(ManName, "InventoryitemSlot_" + i).AsString != "0x0000000000000000")
                        if (!string.IsNullOrEmpty(DialogueLua.GetActorField(ManName, "InventoryitemSlot_" + i).AsString))
                        {
                            // The slot counts as free while it still holds the NullConsumable
                            // entry, checked by Name.
                            if (character.inventory.consumables[0].Name == "NullConsumable")
                            {
                                character.inventory.consumables[0] = TakeConsumable(_dsc.initialDatabase.items[itemNum].fields.Find(x => x.title == "Name").value);
                                if (count > 1)
                                {
                                    for (int k = 0; k < count - 1; k++)
                                    {
                                        character.inventory.backpack.Add(TakeConsumable(_dsc.initialDatabase.items[itemNum].fields.Find(x => x.title == "Name").value));
                                    }
                                }
                            }
                            else
                            {
                                DialogueLua.SetActorField(ManName, "InventoryitemPlace_" + i, 5);
                                for (int k = 0; k < count - 1; k++)
                                {
                                    character.inventory.backpack.Add(TakeConsumable(_dsc.initialDatabase.items[itemNum].fields.Find(x => x.title == "Name").value));
                                }
                            }
                        }
                }
                else if (DialogueLua.GetActorField(ManName, "InventoryitemPlace_" + i).AsInt == 8)
                {
                    if (DialogueLua.GetActorField(ManName, "InventoryitemSlot_" + i).AsString != "0x0000000000000000")
                        if (!string.IsNullOrEmpty(DialogueLua.GetActorField(ManName, "InventoryitemSlot_" + i).AsString))
                        {
                            if (character.inventory.consumables[1].Name == "NullConsumable")
                            {
                                character.inventory.consumables[1] = TakeConsumable(_dsc.initialDatabase.items[itemNum].fields.Find(x => x.title == "Name").value);
                                if (count > 1)
                                {
                                    for (int k = 0; k < count - 1; k++)
                                    {
                                        character.inventory.backpack.Add(TakeConsumable(_dsc.initialDatabase.items[itemNum].fields.Find(x => x.title == "Name").value));
                                    }
                                }
                            }
                            else
                            {
                                DialogueLua.SetActorField(ManName, "InventoryitemPlace_" + i, 5);
                                for (int k = 0; k < count - 1; k++)
                                {
                                    character.inventory.backpack.Add(TakeConsumable(_dsc.initialDatabase.items[itemNum].fields.Find(x => x.title == "Name").value));
                                }
                            }
                        }
                }
                else if (DialogueLua.GetActorField(ManName, "InventoryitemPlace_" + i).AsInt == 9)
                {
                    if (DialogueLua.GetActorField(ManName, "InventoryitemSlot_" + i).AsString != "0x0000000000000000")
                        if (!string.IsNullOrEmpty(DialogueLua.GetActorField(ManName, "InventoryitemSlot_" + i).AsString))
                        {
                            if (character.inventory.consumables[2].Name == "NullConsumable")
                            {
                                character.inventory.consumables[2] = TakeConsumable(_dsc.initialDatabase.items[itemNum].fields.Find(x => x.title == "Name").value);
                                if (count > 1)
                                {
                                    for (int k = 0; k < count - 1; k++)
                                    {
                                        character.inventory.backpack.Add(TakeConsumable(_dsc.initialDatabase.items[itemNum].fields.Find(x => x.title == "Name").value));
                                    }
                                }
                            }
                            else
                            {
                                DialogueLua.SetActorField(ManName, "InventoryitemPlace_" + i, 5);
                                for (int k = 0; k < count - 1; k++)
                                {
                                    character.inventory.backpack.Add(TakeConsumable(_dsc.initialDatabase.items[itemNum].fields.Find(x => x.title == "Name").value));
                                }
                            }
                        }
                }
                else if (DialogueLua.GetActorField(ManName, "InventoryitemPlace_" + i).AsInt == 5)
                {
                    if (DialogueLua.GetActorField(ManName, "InventoryitemSlot_" + i).AsString != "0x0000000000000000")
                        if (DialogueLua.GetActorField(ManName, "InventoryitemSlot_" + i).AsString != string.Empty)
                        {
                            // A backpack slot adds count entries, each built as its concrete type
                            // through TakeItemByType.
                            for (int k = 0; k < count; k++)
                            {
                                character.inventory.backpack.Add(TakeItemByType(TakeItemLua(_dsc.initialDatabase.items[itemNum].fields.Find(x => x.title == "Name").value)));
                            }
                        }
                }
            }

            // Empty equip slots get the Null items, so armor and both weapons are set after every
            // load.
            if (!ArmorExist)
            {
                character.inventory.armor = TakeArmor("NullArmor");
            }
            if (!WeaponMainExist)
            {
                character.inventory.weaponMain = TakeWeapon("NullWeapon");
            }
            if (!WeaponSecondExist)
            {
                character.inventory.weaponSecond = TakeWeapon("NullWeapon");
            }

            // Applied consumables always restart as three NullConsumable entries; nothing is read
            // from Lua for them.
            character.inventory.consumablesApplied = new List<Consumable>();
            for (int i = 0; i < 3; i++)
            {
                character.inventory.consumablesApplied.Add(TakeConsumable("NullConsumable"));
            }
        }

        /// <summary>
        /// Changes the count of the inventory slot holding the item's Articy Id by value and puts
        /// that slot at place 5. Only the first matching slot changes. If none matches, nothing is
        /// written and no history entry is made.
        /// </summary>
        public void SetItemInBackpack(ItemLua item, int value, bool addToHistory = true)
        {
            bool ItemInInventory = false;
            int itemCount = 0;
            int itemCountOnResult = 0;
            for (int i = 1; i <= DialogueLua.GetActorField(ManName, "InventoryAvailableSlotsCount").AsInt; i++)
            {
                if (DialogueLua.GetActorField(ManName, "InventoryitemSlot_" + i).AsString == DialogueLua.GetItemField(item.Name, "Articy Id").AsString)
                {
                    itemCount = DialogueLua.GetActorField(ManName, "InventoryitemCount_" + i).AsInt;
                    // The count is clamped at zero: count 2 with value -5 gives 0, and count 2
                    // with value 3 gives 5. The fragment below still records -5, the requested
                    // change, not the clamped one.
                    itemCountOnResult = itemCount + value <= 0 ? 0 : itemCount + value;
                    DialogueLua.SetActorField(ManName, "InventoryitemCount_" + i, itemCountOnResult);
                    DebugLogging.LogError("SetItemToBackpack - " + item.technicalName);
                    // Either way the place becomes 5, and Have shows whether any of the item
                    // remain.
                    if (itemCountOnResult > 0)
                    {
                        DialogueLua.SetActorField(ManName, "InventoryitemPlace_" + i, 5);
                        DialogueLua.SetActorField(ManName, "InventoryitemHave_" + i, true);
                    }
                    else
                    {
                        DialogueLua.SetActorField(ManName, "InventoryitemPlace_" + i, 5);
                        DialogueLua.SetActorField(ManName, "InventoryitemHave_" + i, false);
                    }
                    ItemInInventory = true;
                    break;
                }
            }

            if (ItemInInventory)
            {
                if (addToHistory)
                {
                    _historyByOneDialogueFragment.items.Add(item);
                    _historyByOneDialogueFragment.itemsCount.Add(value);
                }
            }
        }

        /// <summary>
        /// Like SetItemInBackpack, except that a slot that still has items is put in the place
        /// given by typeOutfit; more of a held item for the backpack keeps its place, so a worn
        /// one stays worn. A slot that drops to zero goes back to place 5.
        /// </summary>
        public void SetItemInInventory(ItemLua item, int value, Cell.TypeOutfit typeOutfit, bool addToHistory = true)
        {
            bool ItemInInventory = false;
            int itemCount = 0;
            int itemCountOnResult = 0;
            for (int i = 1; i <= DialogueLua.GetActorField(ManName, "InventoryAvailableSlotsCount").AsInt; i++)
            {
                if (DialogueLua.GetActorField(ManName, "InventoryitemSlot_" + i).AsString == DialogueLua.GetItemField(item.Name, "Articy Id").AsString)
                {
                    itemCount = DialogueLua.GetActorField(ManName, "InventoryitemCount_" + i).AsInt;
                    itemCountOnResult = itemCount + value <= 0 ? 0 : itemCount + value;
                    DialogueLua.SetActorField(ManName, "InventoryitemCount_" + i, itemCountOnResult);
                    DebugLogging.LogError("SetItemTo " + typeOutfit.ToString() + " - " + item.technicalName);
                    if (itemCountOnResult > 0)
                    {
                        // Example: equipping always sets the place. Adding one more of an item
                        // whose count was 2 to Inventory keeps its current place. Adding to
                        // Inventory when the count was 0 sets the Inventory place.
                        if (typeOutfit != Cell.TypeOutfit.Inventory || itemCount == 0)
                            DialogueLua.SetActorField(ManName, "InventoryitemPlace_" + i, Cell.TypeOutfitToArticy(typeOutfit));
                        DialogueLua.SetActorField(ManName, "InventoryitemHave_" + i, true);
                    }
                    else
                    {
                        DialogueLua.SetActorField(ManName, "InventoryitemPlace_" + i, 5);
                        DialogueLua.SetActorField(ManName, "InventoryitemHave_" + i, false);
                    }
                    ItemInInventory = true;
                    break;
                }
            }

            if (ItemInInventory)
            {
                if (addToHistory)
                {
                    _historyByOneDialogueFragment.items.Add(item);
                    _historyByOneDialogueFragment.itemsCount.Add(value);
                }
            }
        }

        /// <summary>
        /// Applies one part's bonuses to the basement totals and the character. Precondition: the
        /// part is in corpse.corpsepart, matched by technicalName; otherwise FindIndex gives -1 and
        /// the list index throws. The part at index 0 is applied once per grease unit. Every other
        /// part is marked used the first time it is applied.
        /// </summary>
        public void ApplyCorpsePart(CorpsePart corpsePart, Corpse corpse)
        {
            // A part already marked used has no effect.
            if (corpse.isCorpsePartUsed[corpse.corpsepart.FindIndex(x => x.technicalName == corpsePart.technicalName)] || corpse.isCorpsePartUsed[corpse.corpsepart.FindIndex(x => x.technicalName == corpsePart.technicalName)])
            {
                return;
            }

            // Example for the first part with GreaseCount 2. The first call drops the count to 1,
            // gives one Grease item and applies the bonuses. The second drops it to 0, marks the
            // part used and applies them again. A third call returns at the used check.
            if (corpse.corpsepart.FindIndex(x => x.technicalName == corpsePart.technicalName) == 0)
            {
                if (corpse.GreaseCount > 0)
                {
                    DialogueLua.SetItemField(corpse.Name, "GreaseCount", corpse.GreaseCount - 1);
                    corpse.GreaseCount--;
                    // Needs an item whose Name field is Grease. Find returns null otherwise, and
                    // the chained access throws. The count is lowered both in Lua and on the
                    // corpse object.
                    PersistentSingleton<ManagerInventory>.Instance.ChangeItem(PersistentSingleton<ManagerVariables>.Instance.TakeItemLua(_dsc.initialDatabase.items.Find(x => x.fields.Exists(y => y.title == "Name" && y.value == "Grease")).fields.Find(x => x.title == "Name").value), 1, false);
                }
                else
                {
                    // With no grease left, nothing is applied and no bonus is added.
                    return;
                }

                if (corpse.GreaseCount == 0)
                {
                    corpse.isCorpsePartUsed[corpse.corpsepart.FindIndex(x => x.technicalName == corpsePart.technicalName)] = true;
                    DialogueLua.SetItemField(corpse.Name, "isUsedPart" + (corpse.corpsepart.FindIndex(x => x.technicalName == corpsePart.technicalName) + 1), true);
                }


            }
            else
            {
                corpse.isCorpsePartUsed[corpse.corpsepart.FindIndex(x => x.technicalName == corpsePart.technicalName)] = true;
                DialogueLua.SetItemField(corpse.Name, "isUsedPart" + (corpse.corpsepart.FindIndex(x => x.technicalName == corpsePart.technicalName) + 1), true);
            }
            // Restore amounts add up; the restore coefficients are not changed.
            basement.sumCorpsePart.restore.Health = basement.sumCorpsePart.restore.Health + corpsePart.restore.Health;
            basement.sumCorpsePart.restore.Stamina = basement.sumCorpsePart.restore.Stamina + corpsePart.restore.Stamina;
            basement.sumCorpsePart.restore.Mental = basement.sumCorpsePart.restore.Mental + corpsePart.restore.Mental;

            // Armor coefficients multiply: starting from 1, parts with 0.9 and then 0.8 give 0.72.
            basement.sumCorpsePart.armor.HealthKoeff = basement.sumCorpsePart.armor.HealthKoeff * corpsePart.armor.HealthKoeff;
            basement.sumCorpsePart.armor.StaminaKoeff = basement.sumCorpsePart.armor.StaminaKoeff * corpsePart.armor.StaminaKoeff;
            basement.sumCorpsePart.armor.MentalKoeff = basement.sumCorpsePart.armor.MentalKoeff * corpsePart.armor.MentalKoeff;

            // Max and current values change only when the part has a max or one-time value for
            // that stat. SetCharacterHealth subtracts its argument, so passing -health raises
            // health: a part with health 5 adds 5.
            if (corpsePart.max.Health != 0 || corpsePart.health != 0)
            {
                basement.sumCorpsePart.max.Health = basement.sumCorpsePart.max.Health + corpsePart.max.Health;
                character.max.Health = character.max.Health + corpsePart.max.Health;
                SetCharacterHealth(-corpsePart.health);
                _manUI.ChangeHealth(character.Health);
            }

            if (corpsePart.max.Mental != 0 || corpsePart.sanity != 0)
            {
                basement.sumCorpsePart.max.Mental = basement.sumCorpsePart.max.Mental + corpsePart.max.Mental;
                character.max.Mental = character.max.Mental + corpsePart.max.Mental;
                // Sanity goes through MentalArmorRestore inside SetCharacterSanity, so the amount
                // added can differ from corpsePart.sanity.
                SetCharacterSanity(corpsePart.sanity);
                _manUI.ChangeSanity(character.Sanity);
            }
            if (corpsePart.max.Stamina != 0 || corpsePart.stamina != 0)
            {
                basement.sumCorpsePart.max.Stamina = basement.sumCorpsePart.max.Stamina + corpsePart.max.Stamina;
                character.max.Stamina = character.max.Stamina + corpsePart.max.Stamina;
                // A negative stamina change that passes zero moves half of the overflow into
                // health inside SetCharacterStamina.
                SetCharacterStamina(corpsePart.stamina);
                _manUI.ChangeStamina(character.Stamina);
            }

            basement.sumCorpsePart.battle.intimidationArmor = basement.sumCorpsePart.battle.intimidationArmor + corpsePart.battle.intimidationArmor;
            basement.sumCorpsePart.battle.intimidationAttack = basement.sumCorpsePart.battle.intimidationAttack + corpsePart.battle.intimidationAttack;
            basement.sumCorpsePart.battle.mentalArmor = basement.sumCorpsePart.battle.mentalArmor + corpsePart.battle.mentalArmor;
            basement.sumCorpsePart.battle.mentalAttack = basement.sumCorpsePart.battle.mentalAttack + corpsePart.battle.mentalAttack;
            basement.sumCorpsePart.battle.physicMeleeArmor = basement.sumCorpsePart.battle.physicMeleeArmor + corpsePart.battle.physicMeleeArmor;
            basement.sumCorpsePart.battle.physicMeleeAttack = basement.sumCorpsePart.battle.physicMeleeAttack + corpsePart.battle.physicMeleeAttack;
            basement.sumCorpsePart.battle.physicArmor = basement.sumCorpsePart.battle.physicArmor + corpsePart.battle.physicArmor;
            basement.sumCorpsePart.battle.physicAttack = basement.sumCorpsePart.battle.physicAttack + corpsePart.battle.physicAttack;
            basement.sumCorpsePart.battle.penalty = basement.sumCorpsePart.battle.penalty + corpsePart.battle.penalty;
            // penaltyKoeff multiplies like the armor coefficients; the other battle values add.
            basement.sumCorpsePart.battle.penaltyKoeff = basement.sumCorpsePart.battle.penaltyKoeff * corpsePart.battle.penaltyKoeff;

            // Torture values are added into the totals object through ExtensionMehods.Add.
            ExtensionMehods.Add(basement.sumCorpsePart.torture, corpsePart.torture);


        }

        /// <summary>
        /// Changes the count of the basement slot holding the item's id, clamped at 0; only the
        /// first matching slot changes. Have is set true whatever the result, and Pushcart is true
        /// only when the new count is above 0: count 1 with value -1 gives count 0 and Pushcart
        /// false. History is recorded whenever a slot matches.
        /// </summary>
        public void SetCorpse(ItemLua item, int value)
        {
            bool ItemInBasement = false;
            int itemCount = 0;

            for (int i = 1; i <= DialogueLua.GetItemField(BasementName, "BasementAvailableSlotsCount").AsInt; i++)
            {
                if (DialogueLua.GetItemField(BasementName, "BasementitemSlot_" + i).AsString == DialogueLua.GetItemField(item.Name, "Articy Id").AsString)
                {
                    itemCount = DialogueLua.GetItemField(BasementName, "BasementitemCount_" + i).AsInt;
                    DialogueLua.SetItemField(BasementName, "BasementitemCount_" + i, (itemCount + value <= 0 ? 0 : itemCount + value));

                    DialogueLua.SetItemField(BasementName, "BasementitemHave_" + i, true);
                    DialogueLua.SetItemField(BasementName, "BasementitemPushcart_" + i, (itemCount + value <= 0 ? 0 : 1) != 0);

                    ItemInBasement = true;
                    break;
                }
            }
            if (ItemInBasement)
            {
                _historyByOneDialogueFragment.items.Add(item);
                _historyByOneDialogueFragment.itemsCount.Add(value);
            }
        }

        /// <summary>
        /// Moves a corpse between basement and pushcart by setting Have and Pushcart to opposite
        /// values. The count stays the same and no history is recorded.
        /// </summary>
        public void ChangePositionCorpse(ItemLua item, bool isToPushcart)
        {
            for (int i = 1; i <= DialogueLua.GetItemField(BasementName, "BasementAvailableSlotsCount").AsInt; i++)
            {
                if (DialogueLua.GetItemField(BasementName, "BasementitemSlot_" + i).AsString == DialogueLua.GetItemField(item.Name, "Articy Id").AsString)
                {

                    DialogueLua.SetItemField(BasementName, "BasementitemHave_" + i, !isToPushcart);
                    DialogueLua.SetItemField(BasementName, "BasementitemPushcart_" + i, isToPushcart);
                    break;
                }
            }
        }

        /// <summary>
        /// Reads only the base fields. TakeItemByType(string) uses it to learn an item's type
        /// before building the full object.
        /// </summary>
        public ItemLua TakeItemLua(string name)
        {
            ItemLua v = new ItemLua

            {

                articyId= DialogueLua.GetItemField(name, "Articy Id").AsString,
                Name = DialogueLua.GetItemField(name, "Name").AsString,
                technicalName = DialogueLua.GetItemField(name, "technicalName").AsString,
                Type = (ItemType)DialogueLua.GetItemField(name, "TypeItem").AsInt - 1
            };
            return v;
        }

        /// <summary>
        /// Builds the assistant from actor fields; Weapon and Armor hold the Articy Ids of items.
        /// Missing weapon or armor ids give NullWeapon or NullArmor.
        /// </summary>
        private Assistant TakeAssistant(string name)
        {
            Assistant v = new Assistant();
            v.Name = name;
            v.TechnicalName = DialogueLua.GetActorField(name, "technicalName").AsString;
            v.TrustLevel = DialogueLua.GetActorField(name, "AssistantTrustLevel").AsInt;
            v.Level = DialogueLua.GetActorField(name, "AssistantLevel").AsInt;


            v.BattleStats = new BattleStats();
            // Base battle values come from ManagerAssistants, keyed by the assistant's actor Name.
            v.BattleStats.BattleBase = ManagerAssistants.TakeCharacterBattleVariables(v.Name);

            v.tortureStats = new TortureStats();
            v.tortureStats.TortureBase = new Character.Torture();
            v.tortureStats.TortureBase = ExtensionMehods.GetFromBaseActor(v.tortureStats.TortureBase, v.Name);

            v.dotinfo = new TortureChamberManager.DOTinfo();

            v.dotinfo = ExtensionMehods.GetFromBaseActor(v.dotinfo, name);
            // Levels are tried from 3 down. The && chain stops at the first level that applies, so
            // only the highest qualifying level's stats are loaded. When none applies, the four
            // level stat objects are set to empty ones.
            if (!TakeAssistantLevel(ref v, "3") && !TakeAssistantLevel(ref v, "2") && !TakeAssistantLevel(ref v, "1"))
            {
                v.BattleStats.BattleAssistantLevel = new Character.BattleVariables();
                v.tortureStats.TortureAssistantLevel = new Character.Torture();
                v.ArmorStats.ArmorAssistantLevel = new Character.Internals();
                v.RestoreStats.RestoreAssistantLevel = new Character.Internals();
            }
            if (DialogueLua.GetActorField(name, "Weapon").AsString != "0x0000000000000000")
                if (DialogueLua.GetActorField(name, "Weapon").AsString != string.Empty)
                {
                    // An id that matches no item makes the index -1, and the lookup throws.
                    v.Weapon = TakeWeapon(_dsc.initialDatabase.items[_dsc.initialDatabase.items.FindIndex(x => x.fields.Exists(y => y.title == "Articy Id" && y.value == DialogueLua.GetActorField(name, "Weapon").AsString))].fields.Find(x => x.title == "Name").value);
                }
                else
                {
                    v.Weapon = TakeWeapon("NullWeapon");
                }
            else
            {
                v.Weapon = TakeWeapon("NullWeapon");
            }

            //Armor
            if (DialogueLua.GetActorField(name, "Armor").AsString != "0x0000000000000000")
                if (DialogueLua.GetActorField(name, "Armor").AsString != string.Empty)
                {
                    v.Armor = TakeArmor(_dsc.initialDatabase.items[_dsc.initialDatabase.items.FindIndex(x => x.fields.Exists(y => y.title == "Articy Id" && y.value == DialogueLua.GetActorField(name, "Armor").AsString))].fields.Find(x => x.title == "Name").value);
                }
                else
                {
                    v.Armor = TakeArmor("NullArmor");
                }
            else
            {
                v.Armor = TakeArmor("NullArmor");
            }
            return v;
        }

        /// <summary>
        /// Returns whether the given level applies and, if so, loads its stats. The level is an
        /// actor reached through the assistant's AssistantLevelSlot&lt;n&gt; id. It applies when
        /// its SkillNeededSlot is empty, or when character.skillsActive has an entry whose key's
        /// technicalName matches the needed skill and whose Value is true.
        /// </summary>
        private bool TakeAssistantLevel(ref Assistant assistant, string levelNumber)
        {
            string assistantLevelDataArticyID = DialogueLua.GetActorField(assistant.Name, "AssistantLevelSlot" + levelNumber).AsString;

            if (assistantLevelDataArticyID == "0x0000000000000000" || assistantLevelDataArticyID == string.Empty)
                return false;

            // Precondition: an actor with this Articy Id exists. Find returns null otherwise, and
            // .Name throws.
            string assistantLevelDataName = _dsc.initialDatabase.actors.Find(x => x.fields.Exists(y => y.title == "Articy Id" && y.value == assistantLevelDataArticyID)).Name;
            string skillNeededArticyID = DialogueLua.GetActorField(assistantLevelDataName, "SkillNeededSlot").AsString;
            // The ?. gives null when no item has this id, instead of throwing.
            string skillNeededTechnicalName = _dsc.initialDatabase.items.Find(x => x.fields.Exists(y => y.title == "Articy Id" && y.value == skillNeededArticyID))?.fields.Find(x => x.title == "technicalName").value;

            // A level that needs no skill is taken at once.
            if (skillNeededArticyID == "0x0000000000000000" || skillNeededArticyID == string.Empty)
            {
                TakeAssistantLevelStat(ref assistant, assistantLevelDataName);

                return true;
            }

            if (PersistentSingleton<ManagerVariables>.Instance.character.skillsActive.FirstOrDefault(x => x.Key.technicalName == skillNeededTechnicalName).Value)
            {
                TakeAssistantLevelStat(ref assistant, assistantLevelDataName);

                return true;
            }


            return false;
        }

        /// <summary>
        /// Loads one level actor's battle, torture, armor and restore values into the assistant's
        /// level slots. The restore amounts here come from HealthRestore, MentalRestore and
        /// StaminaRestore, not from the Health, Mental and Stamina field names that the item
        /// builders use.
        /// </summary>
        private void TakeAssistantLevelStat(ref Assistant assistant, string assistantLevelDataName)
        {
            assistant.BattleStats.BattleAssistantLevel = ManagerAssistants.TakeCharacterBattleVariables(assistantLevelDataName);
            // GetFromBaseActor receives the assistant's current TortureAssistantLevel object, and
            // its return value replaces it.
            assistant.tortureStats.TortureAssistantLevel = ExtensionMehods.GetFromBaseActor(assistant.tortureStats.TortureAssistantLevel, assistantLevelDataName);

            Character.Internals armorLevel = new Character.Internals();
            armorLevel.Health = DialogueLua.GetActorField(assistantLevelDataName, "HealthArmor").AsInt;
            armorLevel.Mental = DialogueLua.GetActorField(assistantLevelDataName, "MentalArmor").AsInt;
            armorLevel.Stamina = DialogueLua.GetActorField(assistantLevelDataName, "StaminaArmor").AsInt;

            armorLevel.HealthKoeff = DialogueLua.GetActorField(assistantLevelDataName, "HealthArmorKoeff").AsFloat;
            armorLevel.MentalKoeff = DialogueLua.GetActorField(assistantLevelDataName, "MentalArmorKoeff").AsFloat;
            armorLevel.StaminaKoeff = DialogueLua.GetActorField(assistantLevelDataName, "StaminaArmorKoeff").AsFloat;
            assistant.ArmorStats.ArmorAssistantLevel = armorLevel;

            Character.Internals restoreLevel = new Character.Internals();

            restoreLevel.Health = DialogueLua.GetActorField(assistantLevelDataName, "HealthRestore").AsInt;
            restoreLevel.Mental = DialogueLua.GetActorField(assistantLevelDataName, "MentalRestore").AsInt;
            restoreLevel.Stamina = DialogueLua.GetActorField(assistantLevelDataName, "StaminaRestore").AsInt;

            restoreLevel.HealthKoeff = DialogueLua.GetActorField(assistantLevelDataName, "HealthRestoreKoeff").AsFloat;
            restoreLevel.MentalKoeff = DialogueLua.GetActorField(assistantLevelDataName, "MentalRestoreKoeff").AsFloat;
            restoreLevel.StaminaKoeff = DialogueLua.GetActorField(assistantLevelDataName, "StaminaRestoreKoeff").AsFloat;
            assistant.RestoreStats.RestoreAssistantLevel = restoreLevel;
        }

        /// <summary>
        /// Builds a weapon by item name: base fields, battle values, type (the stored number minus
        /// one), dotinfo and torture values. NullWeapon is built the same way to fill empty weapon
        /// slots.
        /// </summary>
        internal Weapon TakeWeapon(string name)
        {
            Weapon v = new Weapon();
            v.articyId = DialogueLua.GetItemField(name, "Articy Id").AsString;
            v.Name = DialogueLua.GetItemField(name, "Name").AsString;
            v.technicalName = DialogueLua.GetItemField(name, "technicalName").AsString;
            #region Battle       

            v.battle = new Character.BattleVariables();
            v.battle.intimidationArmor = DialogueLua.GetItemField(name, "BattleIntimidation_Armor").AsInt;
            v.battle.intimidationAttack = DialogueLua.GetItemField(name, "BattleIntimidation_Attack").AsInt;
            v.battle.mentalArmor = DialogueLua.GetItemField(name, "BattleMental_Armor").AsInt;
            v.battle.mentalAttack = DialogueLua.GetItemField(name, "BattleMental_Attack").AsInt;
            v.battle.physicMeleeArmor = DialogueLua.GetItemField(name, "BattlePhysic_Melee_Armor").AsInt;
            v.battle.physicMeleeAttack = DialogueLua.GetItemField(name, "BattlePhysic_Melee_Attack").AsInt;
            v.battle.physicArmor = DialogueLua.GetItemField(name, "BattlePhysic_Armor").AsInt;
            v.battle.physicAttack = DialogueLua.GetItemField(name, "BattlePhysic_Attack").AsInt;
            v.battle.penalty = DialogueLua.GetItemField(name, "BattlePenalty").AsInt;
            v.battle.penaltyKoeff = DialogueLua.GetItemField(name, "BattlePenaltyKoeff").AsFloat;
            #endregion

            v.Type = (ItemType)DialogueLua.GetItemField(name, "TypeItem").AsInt - 1;


            v.dotinfo = new TortureChamberManager.DOTinfo();
            v.dotinfo = ExtensionMehods.GetFromBaseItem(v.dotinfo, name);
            v.torture = new Character.Torture();
            v.torture = ExtensionMehods.GetFromBaseItem(v.torture, name);
            return v;
        }

        /// <summary>
        /// Builds a consumable with the full stat set: max, armor with coefficients, restore,
        /// grestore, torture, battle and dotinfo. Name comes from the Name field, which
        /// TakeCharacterInventory and its quick slots compare with NullConsumable.
        /// </summary>
        internal Consumable TakeConsumable(string name)
        {
            Consumable v = new Consumable();
            v.Name = DialogueLua.GetItemField(name, "Name").AsString;
            v.articyId = DialogueLua.GetItemField(name, "Articy Id").AsString;
            v.technicalName = DialogueLua.GetItemField(name, "technicalName").AsString;

            v.Type = (ItemType)DialogueLua.GetItemField(name, "TypeItem").AsInt - 1;

            v.max = new Character.Internals();

            v.max.Health = DialogueLua.GetItemField(name, "MaxHealth").AsInt;
            v.max.Stamina = DialogueLua.GetItemField(name, "MaxStamina").AsInt;
            v.max.Mental = DialogueLua.GetItemField(name, "MaxMental").AsInt;

            v.armor = new Character.Internals();

            v.armor.Health = DialogueLua.GetItemField(name, "HealthArmor").AsInt;
            v.armor.Mental = DialogueLua.GetItemField(name, "MentalArmor").AsInt;
            v.armor.Stamina = DialogueLua.GetItemField(name, "StaminaArmor").AsInt;

            v.armor.HealthKoeff = DialogueLua.GetItemField(name, "HealthArmorKoeff").AsFloat;
            v.armor.MentalKoeff = DialogueLua.GetItemField(name, "MentalArmorKoeff").AsFloat;
            v.armor.StaminaKoeff = DialogueLua.GetItemField(name, "StaminaArmorKoeff").AsFloat;

            v.restore = new Character.Internals();

            v.restore.Health = DialogueLua.GetItemField(name, "Health").AsInt;
            v.restore.Mental = DialogueLua.GetItemField(name, "Mental").AsInt;
            v.restore.Stamina = DialogueLua.GetItemField(name, "Stamina").AsInt;

            v.restore.HealthKoeff = DialogueLua.GetItemField(name, "HealthRestoreKoeff").AsFloat;
            v.restore.MentalKoeff = DialogueLua.GetItemField(name, "MentalRestoreKoeff").AsFloat;
            v.restore.StaminaKoeff = DialogueLua.GetItemField(name, "StaminaRestoreKoeff").AsFloat;

            v.grestore = new Character.Internals();

            v.grestore.Health = DialogueLua.GetItemField(name, "GHealthRestore").AsInt;
            v.grestore.Mental = DialogueLua.GetItemField(name, "GMentalRestore").AsInt;
            v.grestore.Stamina = DialogueLua.GetItemField(name, "GStaminaRestore").AsInt;

            v.torture = new Character.Torture();
            v.torture = ExtensionMehods.GetFromBaseItem(v.torture, name);

            v.battle = new Character.BattleVariables();
            v.battle.intimidationArmor = DialogueLua.GetItemField(name, "BattleIntimidation_Armor").AsInt;
            v.battle.intimidationAttack = DialogueLua.GetItemField(name, "BattleIntimidation_Attack").AsInt;
            v.battle.mentalArmor = DialogueLua.GetItemField(name, "BattleMental_Armor").AsInt;
            v.battle.mentalAttack = DialogueLua.GetItemField(name, "BattleMental_Attack").AsInt;
            v.battle.physicMeleeArmor = DialogueLua.GetItemField(name, "BattlePhysic_Melee_Armor").AsInt;
            v.battle.physicMeleeAttack = DialogueLua.GetItemField(name, "BattlePhysic_Melee_Attack").AsInt;
            v.battle.physicArmor = DialogueLua.GetItemField(name, "BattlePhysic_Armor").AsInt;
            v.battle.physicAttack = DialogueLua.GetItemField(name, "BattlePhysic_Attack").AsInt;
            v.battle.penalty = DialogueLua.GetItemField(name, "BattlePenalty").AsInt;
            v.battle.penaltyKoeff = DialogueLua.GetItemField(name, "BattlePenaltyKoeff").AsFloat;

            v.dotinfo = new TortureChamberManager.DOTinfo();
            v.dotinfo = ExtensionMehods.GetFromBaseItem(v.dotinfo, name);

            return v;
        }

        /// <summary>
        /// Rebuilds an item as its concrete type, chosen by the type it already carries. Misc
        /// becomes a Consumable, and any type not listed gives a plain ItemLua. Fields are read
        /// again using _item.Name, so that Name must also work as an item lookup name.
        /// </summary>
        internal ItemLua TakeItemByType(ItemLua _item)
        {
            ItemLua v = null;

            switch (_item.Type)
            {
                case ItemType.WeaponMain:
                    {
                        v = TakeWeapon(_item.Name);
                        break;
                    }
                case ItemType.WeaponSecond:
                    {
                        v = TakeWeapon(_item.Name);
                        break;
                    }
                case ItemType.Misc:
                    {
                        v = TakeConsumable(_item.Name);
                        break;
                    }
                case ItemType.Armor:
                    {
                        v = TakeArmor(_item.Name);
                        break;
                    }
                case ItemType.Quest:
                    {
                        v = TakeQuestItem(_item.Name);
                        break;
                    }
                default:
                    {
                        v = TakeItemLua(_item.Name);
                        break;
                    }
            }
            return v;
        }

        /// <summary>
        /// Same choice of builder, but the type is first read from Lua through TakeItemLua, so the
        /// base fields are read twice for the listed types.
        /// </summary>
        internal ItemLua TakeItemByType(string name)
        {
            var v1 = TakeItemLua(name);
            ItemLua v = null;
            switch (v1.Type)
            {
                case ItemType.WeaponMain:
                    {
                        v = TakeWeapon(v1.Name);
                        break;
                    }
                case ItemType.WeaponSecond:
                    {
                        v = TakeWeapon(v1.Name);
                        break;
                    }
                case ItemType.Misc:
                    {
                        v = TakeConsumable(v1.Name);
                        break;
                    }
                case ItemType.Armor:
                    {
                        v = TakeArmor(v1.Name);
                        break;
                    }
                case ItemType.Quest:
                    {
                        v = TakeQuestItem(v1.Name);
                        break;
                    }
                default:
                    {
                        v = TakeItemLua(v1.Name);
                        break;
                    }
            }
            return v;
        }

        /// <summary>
        /// Quest items carry only the base fields and type.
        /// </summary>
        internal QuestItem TakeQuestItem(string name)
        {
            QuestItem v = new QuestItem();
            v.articyId = DialogueLua.GetItemField(name, "Articy Id").AsString;
            v.Name = DialogueLua.GetItemField(name, "Name").AsString;
            v.technicalName = DialogueLua.GetItemField(name, "technicalName").AsString;

            v.Type = (ItemType)DialogueLua.GetItemField(name, "TypeItem").AsInt - 1;
            return v;
        }

        /// <summary>
        /// Builds armor with the same stat set as a consumable. NullArmor fills an empty armor slot
        /// for both the player and the assistant.
        /// </summary>
        internal Armor TakeArmor(string name)
        {
            Armor v = new Armor();
            v.articyId = DialogueLua.GetItemField(name, "Articy Id").AsString;
            v.Name = DialogueLua.GetItemField(name, "Name").AsString;
            v.technicalName = DialogueLua.GetItemField(name, "technicalName").AsString;

            v.Type = (ItemType)DialogueLua.GetItemField(name, "TypeItem").AsInt - 1;

            v.max = new Character.Internals();

            v.max.Health = DialogueLua.GetItemField(name, "MaxHealth").AsInt;
            v.max.Stamina = DialogueLua.GetItemField(name, "MaxStamina").AsInt;
            v.max.Mental = DialogueLua.GetItemField(name, "MaxMental").AsInt;

            v.armor = new Character.Internals();

            v.armor.Health = DialogueLua.GetItemField(name, "HealthArmor").AsInt;
            v.armor.Mental = DialogueLua.GetItemField(name, "MentalArmor").AsInt;
            v.armor.Stamina = DialogueLua.GetItemField(name, "StaminaArmor").AsInt;

            v.armor.HealthKoeff = DialogueLua.GetItemField(name, "HealthArmorKoeff").AsFloat;
            v.armor.MentalKoeff = DialogueLua.GetItemField(name, "MentalArmorKoeff").AsFloat;
            v.armor.StaminaKoeff = DialogueLua.GetItemField(name, "StaminaArmorKoeff").AsFloat;

            v.restore = new Character.Internals();

            v.restore.Health = DialogueLua.GetItemField(name, "Health").AsInt;
            v.restore.Mental = DialogueLua.GetItemField(name, "Mental").AsInt;
            v.restore.Stamina = DialogueLua.GetItemField(name, "Stamina").AsInt;

            v.restore.HealthKoeff = DialogueLua.GetItemField(name, "HealthRestoreKoeff").AsFloat;
            v.restore.MentalKoeff = DialogueLua.GetItemField(name, "MentalRestoreKoeff").AsFloat;
            v.restore.StaminaKoeff = DialogueLua.GetItemField(name, "StaminaRestoreKoeff").AsFloat;

            v.grestore = new Character.Internals();

            v.grestore.Health = DialogueLua.GetItemField(name, "GHealthRestore").AsInt;
            v.grestore.Mental = DialogueLua.GetItemField(name, "GMentalRestore").AsInt;
            v.grestore.Stamina = DialogueLua.GetItemField(name, "GStaminaRestore").AsInt;

            v.battle = new Character.BattleVariables();

            v.battle.intimidationArmor = DialogueLua.GetItemField(name, "BattleIntimidation_Armor").AsInt;
            v.battle.intimidationAttack = DialogueLua.GetItemField(name, "BattleIntimidation_Attack").AsInt;
            v.battle.mentalArmor = DialogueLua.GetItemField(name, "BattleMental_Armor").AsInt;
            v.battle.mentalAttack = DialogueLua.GetItemField(name, "BattleMental_Attack").AsInt;
            v.battle.physicMeleeArmor = DialogueLua.GetItemField(name, "BattlePhysic_Melee_Armor").AsInt;
            v.battle.physicMeleeAttack = DialogueLua.GetItemField(name, "BattlePhysic_Melee_Attack").AsInt;
            v.battle.physicArmor = DialogueLua.GetItemField(name, "BattlePhysic_Armor").AsInt;
            v.battle.physicAttack = DialogueLua.GetItemField(name, "BattlePhysic_Attack").AsInt;
            v.battle.penalty = DialogueLua.GetItemField(name, "BattlePenalty").AsInt;
            v.battle.penaltyKoeff = DialogueLua.GetItemField(name, "BattlePenaltyKoeff").AsFloat;
            v.dotinfo = new TortureChamberManager.DOTinfo();
            v.dotinfo = ExtensionMehods.GetFromBaseItem(v.dotinfo, name);
            v.torture = new Character.Torture();
            v.torture = ExtensionMehods.GetFromBaseItem(v.torture, name);


            return v;
        }

        /// <summary>
        /// Adds a skill's bonuses to the house totals and to the character's max values. Unlike
        /// ApplyCorpsePart, every max is raised even when its bonus is zero, and current values
        /// stay the same. The UI is only refreshed with the current values. Coefficients multiply,
        /// starting from the 1 set in ResetHouseUpgrades.
        /// </summary>
        internal void ApplyHouseUpgrade(Skill skill)
        {
            house.sumHouseUpgrade.restore.Health = house.sumHouseUpgrade.restore.Health + skill.restore.Health;
            house.sumHouseUpgrade.restore.Stamina = house.sumHouseUpgrade.restore.Stamina + skill.restore.Stamina;
            house.sumHouseUpgrade.restore.Mental = house.sumHouseUpgrade.restore.Mental + skill.restore.Mental;

            house.sumHouseUpgrade.armor.HealthKoeff = house.sumHouseUpgrade.armor.HealthKoeff * skill.armor.HealthKoeff;
            house.sumHouseUpgrade.armor.StaminaKoeff = house.sumHouseUpgrade.armor.StaminaKoeff * skill.armor.StaminaKoeff;
            house.sumHouseUpgrade.armor.MentalKoeff = house.sumHouseUpgrade.armor.MentalKoeff * skill.armor.MentalKoeff;

            house.sumHouseUpgrade.max.Health = house.sumHouseUpgrade.max.Health + skill.max.Health;
            character.max.Health = character.max.Health + skill.max.Health;
            _manUI.ChangeHealth(character.Health);

            house.sumHouseUpgrade.max.Mental = house.sumHouseUpgrade.max.Mental + skill.max.Mental;
            character.max.Mental = character.max.Mental + skill.max.Mental;
            _manUI.ChangeSanity(character.Sanity);

            house.sumHouseUpgrade.max.Stamina = house.sumHouseUpgrade.max.Stamina + skill.max.Stamina;
            character.max.Stamina = character.max.Stamina + skill.max.Stamina;
            _manUI.ChangeStamina(character.Stamina);

            house.sumHouseUpgrade.battle.intimidationArmor = house.sumHouseUpgrade.battle.intimidationArmor + skill.battle.intimidationArmor;
            house.sumHouseUpgrade.battle.intimidationAttack = house.sumHouseUpgrade.battle.intimidationAttack + skill.battle.intimidationAttack;
            house.sumHouseUpgrade.battle.mentalArmor = house.sumHouseUpgrade.battle.mentalArmor + skill.battle.mentalArmor;
            house.sumHouseUpgrade.battle.mentalAttack = house.sumHouseUpgrade.battle.mentalAttack + skill.battle.mentalAttack;
            house.sumHouseUpgrade.battle.physicMeleeArmor = house.sumHouseUpgrade.battle.physicMeleeArmor + skill.battle.physicMeleeArmor;
            house.sumHouseUpgrade.battle.physicMeleeAttack = house.sumHouseUpgrade.battle.physicMeleeAttack + skill.battle.physicMeleeAttack;
            house.sumHouseUpgrade.battle.physicArmor = house.sumHouseUpgrade.battle.physicArmor + skill.battle.physicArmor;
            house.sumHouseUpgrade.battle.physicAttack = house.sumHouseUpgrade.battle.physicAttack + skill.battle.physicAttack;
            house.sumHouseUpgrade.battle.penalty = house.sumHouseUpgrade.battle.penalty + skill.battle.penalty;
            house.sumHouseUpgrade.battle.penaltyKoeff = house.sumHouseUpgrade.battle.penaltyKoeff * skill.battle.penaltyKoeff;

            // Torture values are added into the house totals object through ExtensionMehods.Add.
            ExtensionMehods.Add(house.sumHouseUpgrade.torture, skill.torture);

        }
        #region Events

        /// <summary>
        /// Delta pattern, with no UI update.
        /// </summary>
        void OnExperienceChanged(LuaWatchItem luaWatchItem, Lua.Result newValue)
        {
            _historyByOneDialogueFragment.expirience += newValue.AsInt - character.Experience;
            character.Experience = newValue.AsInt;
        }

        void OnHealthChanged(LuaWatchItem luaWatchItem, Lua.Result newValue)
        {
            _historyByOneDialogueFragment.health += newValue.AsInt - character.Health;
            character.Health = newValue.AsInt;
            _manUI.ChangeHealth(newValue.AsInt);
            // Game over fires at zero or below, after the change has been stored and shown.
            // SetCharacterHealth writes reach this handler with a delta of 0, because the cache
            // already moved, but the check still runs.
            if (newValue.AsInt <= 0)
            {
                GameManager.Instance.GameOver(2001);
            }
        }

        /// <summary>
        /// Unlike the other handlers, the raw delta goes through MentalArmorRestore first, and only
        /// the adjusted amount reaches the cache and fragment. The Lua variable keeps the raw
        /// value, and the next change is measured against the cache. Example: cached 50, Lua 40,
        /// adjusted delta -13, so the cache becomes 37.
        /// </summary>
        void OnSanityChanged(LuaWatchItem luaWatchItem, Lua.Result newValue)
        {
            int currSanity = newValue.AsInt - character.Sanity;

            currSanity = MentalArmorRestore(currSanity);
            _historyByOneDialogueFragment.sanity += currSanity;
            DebugLogging.LogError("OnSanityChange()" + newValue.AsInt + " sanity " + character.Sanity);
            character.Sanity += currSanity;
            _manUI.ChangeSanity(character.Sanity);
            // The check uses the cached, adjusted value, not the raw Lua value.
            if (character.Sanity <= 0)
            {
                GameManager.Instance.GameOver(2002);
            }
        }

        void OnStaminaChanged(LuaWatchItem luaWatchItem, Lua.Result newValue)
        {
            int helper = 0;
            // Lowering stamina below 0 through Lua takes this branch. Stamina is clamped to 0 and
            // half of the overflow is taken from health.
            if (newValue.AsInt < 0)
            {
                helper = newValue.AsInt;
                // Integer halving truncates toward zero. An overflow of -7 takes 3.
                helper /= 2;
                // The fragment records the drop to zero and the health part. The Lua variable
                // itself keeps its negative value.
                _historyByOneDialogueFragment.stamina += -character.Stamina;
                character.Stamina = 0;
                _historyByOneDialogueFragment.health += helper;
                character.Health += helper;

                _manUI.ChangeStamina(0);
                _manUI.ChangeHealth(character.Health);
                if (character.Health <= 0)
                {
                    GameManager.Instance.GameOver(2002);
                }
            }
            else
            {
                // At zero or above, the plain delta pattern applies.
                _historyByOneDialogueFragment.stamina += newValue.AsInt - character.Stamina;
                character.Stamina = newValue.AsInt;
                _manUI.ChangeStamina(character.Stamina);
            }
        }

        /// <summary>
        /// Any change to Character.Update reruns the full rebuild, including skills, basement,
        /// inventory, house and assistant.
        /// </summary>
        void OnCharacterUpdate(LuaWatchItem luaWatchItem, Lua.Result newValue)
        {
            TakeCharacterVariables();
        }

        #endregion

        #region characterMethods

        /// <summary>
        /// The cache moves before the Lua write, so the observer then finds no difference, and this
        /// call does not change the fragment's experience total.
        /// </summary>
        internal void SetExperience(int value)
        {
            character.Experience += value;
            DialogueLua.SetVariable("Character.Experience", character.Experience);
        }

        /// <summary>
        /// A positive value lowers health: 10 with value 4 gives 6. The cache and fragment change
        /// first, so OnHealthChanged then sees a delta of 0 but still runs its game-over check.
        /// </summary>
        internal void SetCharacterHealth(int value)
        {
            if (value == 0) return;
            character.Health -= value;
            _historyByOneDialogueFragment.health -= value;
            DialogueLua.SetVariable("Character.Health", character.Health);

        }

        /// <summary>
        /// The value is adjusted by MentalArmorRestore before use. The cache moves before the Lua
        /// write, so OnSanityChanged then sees a zero delta, which MentalArmorRestore leaves at
        /// zero.
        /// </summary>
        internal void SetCharacterSanity(int value)
        {
            if (value == 0) return;
            value = MentalArmorRestore(value);
            character.Sanity += value;
            _historyByOneDialogueFragment.sanity += value;
            DialogueLua.SetVariable("Character.Sanity", character.Sanity);
        }

        /// <summary>
        /// Adjusts a sanity change using assistant, skill and house totals. For a loss, the three
        /// armor Mental values are subtracted, plus |Conscience| when the three armor MentalKoeffs
        /// sum below zero. For a gain, the three restore Mental values are added, plus half of
        /// |Conscience| when the restore MentalKoeffs sum below zero. Zero comes back unchanged.
        /// </summary>
        private int MentalArmorRestore(int value)
        {
            if (value < 0)
            {
                // Example: value -10, armor Mental values 2, 1 and 0, coefficient sum 0.5, giving
                // -13. With a coefficient sum of -0.5 and Conscience -4, the result is -17.
                value = Mathf.CeilToInt(value - character.assistant.GetEffectiveArmor().Mental - character.skillSumVariables.armor.Mental - house.sumHouseUpgrade.armor.Mental - Mathf.Abs(world.Conscience) * ((character.assistant.GetEffectiveArmor().MentalKoeff + character.skillSumVariables.armor.MentalKoeff + house.sumHouseUpgrade.armor.MentalKoeff) < 0 ? 1 : 0));
            }
            else if (value > 0)
            {

                // Example: value 10, restore Mental values 2, 1 and 0, coefficient sum -1,
                // Conscience 5. That gives 10 + 3 + 2.5 = 15.5, and the ceiling is 16.
                value = Mathf.CeilToInt(value + character.assistant.GetEffectiveRestore().Mental + character.skillSumVariables.restore.Mental + house.sumHouseUpgrade.restore.Mental + 0.5f * Mathf.Abs(world.Conscience) * ((character.assistant.GetEffectiveRestore().MentalKoeff + character.skillSumVariables.restore.MentalKoeff + house.sumHouseUpgrade.restore.MentalKoeff) < 0 ? 1 : 0));
            }

            return value;
        }

        /// <summary>
        /// If the change would take stamina below zero, stamina is set to 0 and half of the
        /// overflow goes to SetCharacterHealth. Integer division truncates toward zero. Example:
        /// stamina 3, value -10: overflow -7, helper -3, and SetCharacterHealth(3) takes 3 health.
        /// </summary>
        internal void SetCharacterStamina(int value)
        {
            if (value == 0) return;
            int helper = 0;
            if (character.Stamina + value < 0)
            {

                helper = value + character.Stamina;
                helper /= 2;

                // The fragment records only the drop to zero. SetCharacterHealth records the
                // health part itself.
                _historyByOneDialogueFragment.stamina += -character.Stamina;

                character.Stamina = 0;
                // Writing 0 rather than the negative sum keeps OnStaminaChanged on its
                // non-negative path, where the delta from the cleared cache is 0.
                DialogueLua.SetVariable("Character.Stamina", 0);

                SetCharacterHealth(-helper);
            }
            else
            {
                // A rise is added as is; there is no upper cap here.
                character.Stamina += value;
                _historyByOneDialogueFragment.stamina += value;
                DialogueLua.SetVariable("Character.Stamina", character.Stamina);
            }
        }

        #endregion
        #endregion

    }
}
