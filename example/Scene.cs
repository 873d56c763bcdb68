/*
 * Builds the whole play scene from code under one root named "Scene", kept inactive until the last
 * step. Build adds the dialogue system, the UI skeleton and the managers, then calls each partial
 * Build step in a fixed order, passing the scene root and the GameManager. The steps share the
 * static _managerUI that BuildUI sets, so BuildUI has to come first. Small helpers make named
 * children, TextMeshPro texts, buttons, toggled panels and reflection-set fields, and ActivePages
 * reports which pages are on.
 */
using System.Collections.Generic;
using System.Reflection;
using MellaVia.Engine;
using PixelCrushers.DialogueSystem;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// Builds the scene that the engine would load from the scene file: the objects, their
    /// components and the serialized fields that the game's code dereferences. Everything is built
    /// under an inactive root, then the root is switched on, so that all objects exist before the
    /// first Awake, as in a loaded scene.
    /// </summary>
    public static partial class Scene
    {
        /// <summary>
        /// Set by BuildUI and read by every later step and by ActivePages; it is null until Build
        /// runs, so ActivePages called before that throws.
        /// </summary>
        static ManagerUI _managerUI;

        public static void Build()
        {
            GameObject root = new GameObject("Scene");
            root.SetActive(false);
            Transform scene = root.transform;

            GameObject dialogueManager = Add("Dialogue Manager", scene);
            // Unity throws when a tag is not in the project's tag list, so this tag has to be
            // defined there.
            dialogueManager.tag = "Dialogue Manager Custom";
            dialogueManager.AddComponent<DialogueSystemController>();
            Add("StarterConversation", scene).AddComponent<ConversationTrigger>();
            Add("GameSaver", scene).AddComponent<GameSaver>();

            // Runs before the Build steps below, which reach the UI through _managerUI.
            BuildUI(scene);

            Add("AnalyticManager", scene).AddComponent<AnalyticManager>();
            Add("LocalizationService", scene).AddComponent<LocalizationService>();
            Add("ManagerSkills", scene).AddComponent<ManagerSkills>();
            Add("ManagerVariables", scene).AddComponent<ManagerVariables>();
            Add("ManagerInventory", scene).AddComponent<ManagerInventory>();
            GameObject torture = Add("TortureChamberManager", scene);
            torture.AddComponent<GameConfiguration>();
            torture.AddComponent<TortureChamberManager>();
            Add("BattleManager", scene).AddComponent<BattleManager>();
            Add("MapManager", scene).AddComponent<MapManager>();
            GameManager gameManager = Add("GameManager", scene).AddComponent<GameManager>();

            // The call order decides sibling order: the start screen gets NewGame before BuildSave
            // adds Continue and StartDay1, and BuildSettings, the last step, adds its icons after
            // all the others.
            BuildStartScreen();
            BuildSave(scene, gameManager);
            BuildMap(scene, gameManager);
            BuildTorture(scene, gameManager);
            BuildBattle(scene, gameManager);
            BuildInventory(scene, gameManager);
            BuildSkills(scene, gameManager);
            BuildCharacter(scene, gameManager);
            BuildJournal(scene, gameManager);
            BuildGlossary(scene, gameManager);
            BuildSettings(scene, gameManager);

            // Activating the root wakes every active object below it in one go; children switched
            // off during the build stay off.
            root.SetActive(true);
        }

        // Each job's part of the scene, in its own file (Scene.<Job>.cs).
        static partial void BuildSave(Transform scene, GameManager gameManager);
        static partial void BuildMap(Transform scene, GameManager gameManager);
        static partial void BuildTorture(Transform scene, GameManager gameManager);
        static partial void BuildBattle(Transform scene, GameManager gameManager);
        static partial void BuildInventory(Transform scene, GameManager gameManager);
        static partial void BuildSkills(Transform scene, GameManager gameManager);
        static partial void BuildCharacter(Transform scene, GameManager gameManager);
        static partial void BuildJournal(Transform scene, GameManager gameManager);
        static partial void BuildGlossary(Transform scene, GameManager gameManager);
        static partial void BuildSettings(Transform scene, GameManager gameManager);

        /// <summary>
        /// ManagerUI's own object serves as the canvas that every page, the header and the start
        /// screen hang under; the pages start hidden.
        /// </summary>
        static void BuildUI(Transform scene)
        {
            _managerUI = Add("ManagerUI", scene).AddComponent<ManagerUI>();
            Transform canvas = _managerUI.transform;
            _managerUI.startScreen = Add("StartScreen", canvas);
            // Five slots for the five names below; their order is the index that other steps use,
            // e.g. 2 for Torture.
            _managerUI.Pages = new GameObject[5];
            string[] pages = { "Diary", "Map", "Torture", "Battle", "GameOver" };
            for (int i = 0; i < pages.Length; i++)
            {
                _managerUI.Pages[i] = Add(pages[i], canvas);
                _managerUI.Pages[i].SetActive(false);
            }
            Transform header = Add("Header", canvas).transform;
            _managerUI.HealthText = Text("Health", header);
            _managerUI.SanityText = Text("Sanity", header);
            _managerUI.StaminaText = Text("Stamina", header);
            _managerUI.MoneyText = Text("Money", header);
            _managerUI.WorldviewText = Text("Worldview", header);
            _managerUI.PoliticsText = Text("Politics", header);
            _managerUI.ConscienceText = Text("Conscience", header);
            _managerUI.ChaosLevelText = Text("Chaos", header);
            // Tip goes on page 0, Diary, and Lie on page 2, Torture.
            _managerUI.TipText = Text("Tip", _managerUI.Pages[0].transform);
            _managerUI.LieText = Text("Lie", _managerUI.Pages[2].transform);
        }

        static void BuildStartScreen()
        {
            Transform startScreen = _managerUI.startScreen.transform;
            Button("NewGame", startScreen, _managerUI.NewGame);
        }

        /// <summary>The names of the shown pages, the start screen first.</summary>
        public static List<string> ActivePages()
        {
            // Example: with the start screen and the Map page on, the result is ["StartScreen",
            // "Map"]; any other shown pages follow in array order.
            List<string> names = new List<string>();
            if (_managerUI.startScreen.activeSelf) names.Add(_managerUI.startScreen.name);
            foreach (GameObject page in _managerUI.Pages)
                if (page.activeSelf) names.Add(page.name);
            return names;
        }

        static GameObject Add(string name, Transform parent)
        {
            GameObject go = new GameObject(name);
            // With worldPositionStays false, the new object keeps its default local position,
            // rotation and scale under the parent.
            go.transform.SetParent(parent, false);
            return go;
        }

        static TextMeshProUGUI Text(string name, Transform parent, string text = "")
        {
            TextMeshProUGUI component = Add(name, parent).AddComponent<TextMeshProUGUI>();
            component.text = text;
            return component;
        }

        /// <summary>A hidden panel, shown and hidden again by a button.</summary>
        static GameObject Panel(string name, Transform parent, string buttonName, Transform buttonParent)
        {
            GameObject panel = Add(name, parent);
            panel.SetActive(false);
            // The lambda captures panel, so each click flips that panel's own active state.
            Button(buttonName, buttonParent, () => panel.SetActive(!panel.activeSelf));
            return panel;
        }

        /// <summary>A serialized field that the game's class keeps private, set as the scene file would.</summary>
        static void Set(object target, string field, object value)
        {
            // GetField with these flags finds public and non-public instance fields of the runtime
            // type, but not private fields declared in a base class; a field that is not found
            // returns null, and SetValue then throws.
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
        }

        static Button Button(string name, Transform parent, UnityAction onClick)
        {
            // The listener is added once, and the button is returned so callers can keep or extend
            // it.
            Button button = Add(name, parent).AddComponent<Button>();
            button.onClick.AddListener(onClick);
            return button;
        }
    }
}
