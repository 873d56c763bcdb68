/*
 * A persistent singleton that runs the game's modes (dialogue, map, torture, battle, game over)
 * and the save and load flow. Awake prepares ZPlayerPrefs, finds the scene managers and subscribes
 * to events. A "LevelLoad" event sets isnowloadinglevel, removes the Lua observers, loads scene
 * "0" additively and starts the loading coroutine. While that flag is set, StartGame, LoadLastGame
 * and NewLoadGame pick a load type; NewLoadGame calls OnApplyPersistentData directly. That method
 * starts the day's conversation, re-adds the observers, returns to dialogue and sets
 * FinishLoadLevel, which lets the coroutine close the loading screen.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PixelCrushers.DialogueSystem;
using TMPro;
using Localization = PixelCrushers.Localization;
using UnityEngine.SceneManagement;



namespace MellaVia.Engine
{
    public class GameManager : PersistentSingleton<GameManager>
    {
        public enum TimeState
        {
            MainQuestMorning,
            Free,
            MainQuestEvening,
            Night,
        }

        public enum State
        {
            Dialogue,
            Map,
            Torture,
            GameOver,
            Fight
        }

        public enum LoadType
        {
            Continue,
            New,
            Load
        }

        /// <summary>
        /// state records the mode set by the Start methods and GameOver.
        /// </summary>
        public State state { get; private set; }
        public State currentState { get; private set; }

        public TimeState currentTimeState { get; private set; }
        public TimeState timeState = TimeState.MainQuestMorning;

         /// <summary>
         /// OnConversationLine fills this field. SaveGame stores it under "LastEntity".
         /// </summary>
         public string currentEntryId;


        public TortureChamberManager _tcm { get; private set; }
         public ManagerUI _mUI { get; private set; }
        public MapManager _mapMan { get; private set; }
        public BattleManager _batMan { get; private set; }
        private DialogueSystemController _dsc;
        private GameSaver _gamesaver;


         public ConversationTrigger conversationStarter;

        public float _timeSecSession;
        public float _timeSecLoadSession;
        public string Unique;

        /// <summary>
        /// FinishLoadLevel is the handshake between OnApplyPersistentData, which sets it, and
        /// StartLoadingScreen, which polls it.
        /// </summary>
        private bool FinishLoadLevel = false;

        public bool CleanEachTime;

        /// <summary>
        /// This flag is true only from StartlevelLoading until the loading coroutine ends. The
        /// public load methods return early whenever it is false.
        /// </summary>
        private bool isnowloadinglevel;

        float minLoadingScreenSeconds = 4f;

        /// <summary>
        /// loadType chooses the branch that OnApplyPersistentData takes.
        /// </summary>
        private LoadType loadType = LoadType.New;

        protected override void Awake()
        {
            base.Awake();

            // Deleting happens before Initialize, so LastDay and LastEntity start empty on every
            // launch when CleanEachTime is set.
            if (CleanEachTime) ZPlayerPrefs.DeleteAll();
            ZPlayerPrefs.Initialize("PLACEHOLDER_PASSWORD", "PLACEHOLDER_SALT");

            Initialized();
            // Cleared here, so no load method runs until a "LevelLoad" event arrives.
            isnowloadinglevel = false;
        }

        private void OnEnable()
        {
            // Each method is found by name through reflection, so these strings must match the
            // public method names. The Lua name "ChangeCorpses" maps to the method ChangeCorpse.
            // OnDisable unregisters the same Lua names.
            Lua.RegisterFunction("StartMapTravel", this, typeof(GameManager).GetMethod("StartMapTravel"));
            Lua.RegisterFunction("ChangeCorpses", this, typeof(GameManager).GetMethod("ChangeCorpse"));
            Lua.RegisterFunction("ChangeHouseUpgrade", this, typeof(GameManager).GetMethod("ChangeHouseUpgrade"));
            Lua.RegisterFunction("ChangeItems", this, typeof(GameManager).GetMethod("ChangeItems"));
        }

        private void OnDisable()
        {
            Lua.UnregisterFunction("StartMapTravel");
            Lua.UnregisterFunction("ChangeCorpses");
            Lua.UnregisterFunction("ChangeHouseUpgrade");
            Lua.UnregisterFunction("ChangeItems");
        }

        private void Initialized()
        {
            _timeSecLoadSession = Time.time;
            _timeSecSession = Time.time;

            // The ManagerUI, MapManager, the other managers and a GameObject named
            // "StarterConversation" must already be in the scene when Awake runs.
            _mUI = FindObjectOfType<ManagerUI>();
            _mUI.startScreen.gameObject.SetActive(true);

            _mapMan = FindObjectOfType<MapManager>();

            conversationStarter = GameObject.Find("StarterConversation").GetComponent<ConversationTrigger>();
            _dsc = FindObjectOfType<DialogueSystemController>();
            _tcm = FindObjectOfType<TortureChamberManager>();

            _gamesaver = FindObjectOfType<GameSaver>();
            _batMan = FindObjectOfType<BattleManager>();


            PersistentSingleton<AnalyticManager>.Instance.InitEvents();

            // Closing torture and stopping the map both return to dialogue. The event names must
            // match the strings the senders use, such as "BattleFinnished".
            EventManager.StartListening("TortureClosed", StartDialogue);
            EventManager.StartListening("MapStopped", StartDialogue);

            EventManager.StartListening("BattleFinnished", StopBattle);

            EventManager.StartListening("LevelLoad", StartlevelLoading);

            // Unique is a new GUID for each session, written as 32 hex digits without hyphens.
            Unique = System.Guid.NewGuid().ToString("N");
            
        }
        public void StartGame(int day = 0)
        {
            if (!isnowloadinglevel)
            {
                return;
            }

            // DayNumber is set here and again in LoadGame. The load type Load makes
            // OnApplyPersistentData start the day's conversation from its beginning.
            PersistentSingleton<ManagerVariables>.Instance.world.DayNumber = day;

            loadType = LoadType.Load;
            LoadGame(day);
        }

        
        public void LoadLastGame(int day = 0)
        {
            if (!isnowloadinglevel)
            {
                return;
            }

            // The day used comes from the stored "LastDay" value. The Continue type later makes
            // OnApplyPersistentData resume at the saved entry.
            day = ZPlayerPrefs.GetInt("LastDay");
            PersistentSingleton<ManagerVariables>.Instance.world.DayNumber = day;

            loadType = LoadType.Continue;
            _gamesaver.LoadGame(day);
        }
        public void SaveGame()
        {
            // The day number and the last dialogue entry are written first. GameSaver then saves
            // under that day number. OnApplicationQuit calls this as well.
            ZPlayerPrefs.SetInt("LastDay", PersistentSingleton<ManagerVariables>.Instance.world.DayNumber);
            ZPlayerPrefs.SetString("LastEntity", currentEntryId );
            _gamesaver.SaveGame(PersistentSingleton<ManagerVariables>.Instance.world.DayNumber);

            
        }

        /// <summary>
        /// The scene's dialogue events send each shown line here; SaveGame stores its Articy Id as
        /// LastEntity.
        /// </summary>
        public void OnConversationLine(DialogueEntry entry)
        {
            currentEntryId = entry.fields.Find(x => x.title == "Articy Id").value;
        }

        private void LoadGame(int day = 0)
        {
            PersistentSingleton<ManagerVariables>.Instance.world.DayNumber = day;
            _gamesaver.LoadGame(day);
        }

        public void NewLoadGame()
        {
            if (!isnowloadinglevel)
            {
                Debug.LogError("f1");
                return;
            }

            // New resets DayNumber to 0 and writes LastDay as 1. It then applies the data
            // directly, without going through GameSaver.
            PersistentSingleton<ManagerVariables>.Instance.world.DayNumber = 0;

            loadType = LoadType.New;
            ZPlayerPrefs.SetInt("LastDay", 1);
            OnApplyPersistentData();            
        }

        void OnApplicationQuit()
        {
            SaveGame();
        }

        private void AddLuaObserver()
        {
            //Torture
            DialogueManager.AddLuaObserver("Variable['World.StartTortureChamber']", LuaWatchFrequency.EveryDialogueEntry, StartTortureChamberListener);
            // Each observer checks its World variable at every dialogue entry and passes the new
            // value on. Torture and game over read it as an int, battle as a string.
            DialogueManager.AddLuaObserver("Variable['World.GameOver']", LuaWatchFrequency.EveryDialogueEntry, StartGameOverListener);

            DialogueManager.AddLuaObserver("Variable['World.StartBattle']", LuaWatchFrequency.EveryDialogueEntry, StartBattleListener);
            Debug.Log("AddLuaObserver");

        }

        private void RemoveLuaObserver()
        {
            //Torture
            DialogueManager.RemoveLuaObserver("Variable['World.StartTortureChamber']", LuaWatchFrequency.EveryDialogueEntry, StartTortureChamberListener);
            DialogueManager.RemoveLuaObserver("Variable['World.GameOver']", LuaWatchFrequency.EveryDialogueEntry, StartGameOverListener);

            DialogueManager.RemoveLuaObserver("Variable['World.StartBattle']", LuaWatchFrequency.EveryDialogueEntry, StartBattleListener);
            Debug.Log("RemoveLuaObserver");
        }

        private void StartlevelLoading()
        {
            isnowloadinglevel = true;
            // The observers are removed while a level loads. OnApplyPersistentData adds them back
            // once the data is applied.
            RemoveLuaObserver();
            SceneManager.LoadScene("0", LoadSceneMode.Additive);
            StartCoroutine(StartLoadingScreen());
        }

        /// <summary>
        /// Keeps the loading scene for at least minLoadingScreenSeconds (4), then polls once a
        /// second until OnApplyPersistentData sets FinishLoadLevel. Only then does it hide the
        /// start screen and unload scene "0".
        /// </summary>
        IEnumerator StartLoadingScreen()
        {
            FinishLoadLevel = false;
            yield return new WaitForSeconds(minLoadingScreenSeconds);
            while (!FinishLoadLevel )
            {
                yield return new WaitForSeconds(1f);
            }

            _mUI.startScreen.gameObject.SetActive(false);
            SceneManager.UnloadSceneAsync("0");
            // Clearing the flag makes StartGame, LoadLastGame and NewLoadGame ignore calls again
            // until the next "LevelLoad".
            isnowloadinglevel = false;
        }

        private void OnApplyPersistentData()
        {
            _timeSecLoadSession = Time.time;
            switch (loadType)
            {
                case LoadType.Continue:
                    // The day's conversation is the one whose "Articy Id" field equals the DaySet
                    // item's "Day_<DayNumber>" field. For example, DayNumber 3 reads Day_3. If no
                    // conversation matches, FindIndex gives -1 and the indexer throws.
                    conversationStarter.conversation = _dsc.initialDatabase.conversations[_dsc.initialDatabase.conversations.FindIndex(x => x.fields.Exists(y => (y.title == "Articy Id" && y.value == DialogueLua.GetItemField("DaySet", "Day_" + PersistentSingleton<ManagerVariables>.Instance.world.DayNumber).AsString)))]
                        .fields.Find(x => x.title == "Title").value;


                    // Continue finds the conversation again through "LastDay". Inside it, it takes
                    // the dialogue entry whose "Articy Id" equals the saved "LastEntity" and uses
                    // that entry's Title. OnUseEntity then resumes there instead of at the start.
                    conversationStarter.Entity = _dsc.initialDatabase.conversations[_dsc.initialDatabase.conversations.FindIndex(x => x.fields.Exists(y => (y.title == "Articy Id" && y.value == DialogueLua.GetItemField("DaySet", "Day_" + ZPlayerPrefs.GetInt("LastDay")).AsString)))]
                        .dialogueEntries.Find(x => x.fields.Find(y => y.title == "Articy Id").value == ZPlayerPrefs.GetString("LastEntity"))
                        .fields.Find(x => x.title == "Title").value;

                    conversationStarter.OnUseEntity();
                    break;
                case LoadType.New:
                case LoadType.Load:
                    // New and Load start the day's conversation from its beginning with OnUse.
                    conversationStarter.conversation = _dsc.initialDatabase.conversations[_dsc.initialDatabase.conversations.FindIndex(x => x.fields.Exists(y => (y.title == "Articy Id" && y.value == DialogueLua.GetItemField("DaySet", "Day_" + PersistentSingleton<ManagerVariables>.Instance.world.DayNumber).AsString)))]
                        .fields.Find(x => x.title == "Title").value;
                    conversationStarter.OnUse();
                    break;
            }

            // FinishLoadLevel is set last, so the loading screen hides only after the observers
            // are in place and dialogue is showing.
            AddLuaObserver();
            StartDialogue();
            FinishLoadLevel = true;
        }
        private void StopBattle()
        {
            // After a battle the starter conversation is used again and the UI goes back to the
            // diary page.
            conversationStarter.OnUse();
            StartDialogue();
        }
        public void StartDialogue()
        {
            // Dialogue is shown on the Diary page, and state becomes Dialogue.
            _mUI.Switcher(ManagerUI.MainPages.Diary);
            state = State.Dialogue;
        }
        void StartTortureChamberListener(LuaWatchItem luaWatchItem, Lua.Result newValue)
        {
            StartTorture(newValue.AsInt);
        }

        void StartBattleListener(LuaWatchItem luaWatchItem, Lua.Result newValue)
        {
            Debug.Log("StartBattle");
            StartBattle(newValue.AsString);
        }

        void StartGameOverListener(LuaWatchItem luaWatchItem, Lua.Result newValue)
        {
            GameOver(newValue.AsInt);
        }

        public void StartBattle(string value)
        {
            _mUI.Switcher(ManagerUI.MainPages.Battle);
            _batMan.StartBattle(value);
            state = State.Fight;
        }
        public void StartTorture(int value)
        {
            _mUI.Switcher(ManagerUI.MainPages.Torture);
            _tcm.StartTortureChamber(value);
            _mUI.ChangeLie(string.Empty);
            // ChangeLie is called with an empty string after the torture chamber starts.
            _mUI.ChangeLie(string.Empty);

            state = State.Torture;
        }
        public void StartMapByPlayer()
        {
            _mUI.Switcher(ManagerUI.MainPages.Map);
            state = State.Map;
            // Opening the map from the player only shows it. StartMapTravel also sets
            // "Map.TravelIsGenerallyPossible" and calls MapStart.
            _mapMan.MapJustShow();
        }

        public void StartMapTravel()
        {
            DialogueLua.SetVariable("Map.TravelIsGenerallyPossible", true);
            _mUI.Switcher(ManagerUI.MainPages.Map);
            state = State.Map;
            _mapMan.MapStart();
        }

        public void ChangeCorpse()
        {
            // ChangeCorpse, ChangeItems and ChangeHouseUpgrade are called from Lua under the names
            // registered in OnEnable.
            PersistentSingleton<ManagerVariables>.Instance.TakeBasement();
        }

        public void ChangeItems()
        {
            PersistentSingleton<ManagerVariables>.Instance.TakeCharacterInventory();
        }

        public void ChangeHouseUpgrade()
        {
            // Upgrades are reset before TakeHouse runs.
            PersistentSingleton<ManagerVariables>.Instance.ResetHouseUpgrades();

            PersistentSingleton<ManagerVariables>.Instance.TakeHouse();
        }



        public void GameOver(int value)
        {
            _mUI.Switcher(ManagerUI.MainPages.GameOver);
            // The game-over value from Lua is sent as "gameover_type" before state becomes
            // GameOver.
            PersistentSingleton<AnalyticManager>.Instance.ReportCustomEvent(AnalyticManager.AnalyticEventName.game_over,
            new Dictionary<string, object>
            {
                { "gameover_type", value }
            });
            state = State.GameOver;
        }
    }
}
