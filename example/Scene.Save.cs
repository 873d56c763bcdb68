/*
 * Hooks a DialogueEvents object's conversation-line event to the game manager and to
 * ManagerVariables' OnContentChanged. It adds the Continue and StartDay1 buttons to the start
 * screen, and a hidden loading text that any scene load switches on.
 */
using MellaVia.Engine;
using PixelCrushers.DialogueSystem;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Example
{
    public static partial class Scene
    {
        static partial void BuildSave(Transform scene, GameManager gameManager)
        {
            DialogueEvents events = Add("DialogueEvents", scene).AddComponent<DialogueEvents>();
            events.onConversationLine.AddListener(gameManager.OnConversationLine);
            events.onConversationLine.AddListener(entry => PersistentSingleton<ManagerVariables>.Instance.OnContentChanged());

            Transform startScreen = _managerUI.startScreen.transform;
            Button("Continue", startScreen, _managerUI.ContinueGame);
            // StartDay takes a day number, so a lambda fits it to the argument-less button
            // listener.
            Button("StartDay1", startScreen, () => _managerUI.StartDay(1));

            // Scene "0", loaded additively while a game loads, covers the start screen until it is hidden.
            GameObject loading = Text("LoadingScreen", startScreen, "Loading...").gameObject;
            loading.SetActive(false);
            SceneManager.sceneLoaded += (loaded, mode) => loading.SetActive(true);
        }
    }
}
