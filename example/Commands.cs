/*
 * Turns one typed line into a command word and an argument, then sends it to a helper. Most
 * helpers find an active object by name and drive its UI components or pointer handlers directly;
 * the others go to the dialogue manager or the engine host. After any recognised command other
 * than quit, the engine is stepped once, and any text the command produced is returned to Main for
 * printing. Show does not change the scene: it builds a text snapshot of pages, visible texts,
 * scrollbars, cell contents, the current dialogue and the screen mode.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using MellaVia.Engine;
using PixelCrushers.DialogueSystem;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// The player's input as typed commands, one a line (see README). Each returns what it prints.
    /// </summary>
    public static class Commands
    {
        /// <summary>
        /// Set on every non-empty line, true only when the command word is exactly quit; the read
        /// loop in Main stops as soon as it is true.
        /// </summary>
        public static bool Quit { get; private set; }

        public static string Execute(string line)
        {
            // At most two parts, the command word and everything after it, so an argument may hold
            // spaces: "set Volume Slider 0.5" gives "set" and "Volume Slider 0.5".
            string[] parts = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            // A blank or all-space line prints nothing, leaves Quit as it was and does not step
            // the engine.
            if (parts.Length == 0) return "";
            string arg = parts.Length > 1 ? parts[1].Trim() : "";
            string output = "";
            Quit = parts[0] == "quit";
            switch (parts[0])
            {
                case "show": output = Show(); break;
                case "click": output = Click(Find(arg)); break;
                case "set": Set(arg); break;
                case "hover": Pointer<IPointerEnterHandler>(arg, (h, e) => h.OnPointerEnter(e)); break;
                case "leave": Pointer<IPointerExitHandler>(arg, (h, e) => h.OnPointerExit(e)); break;
                case "press": Pointer<IPointerDownHandler>(arg, (h, e) => h.OnPointerDown(e)); break;
                case "drag": Drag(arg); break;
                case "next": DialogueManager.Continue(); break;
                // Show numbers responses from 1, so "choose 2" passes index 1.
                case "choose": DialogueManager.ChooseResponse(int.Parse(arg) - 1); break;
                case "lua": DialogueManager.RunLua(arg); break;
                // Parsed with the invariant culture, so "0.5" reads the same under any system
                // locale.
                case "wait": EngineHost.Run(float.Parse(arg, CultureInfo.InvariantCulture)); break;
                case "quit": EngineHost.Quit(); break;
                // An unknown command returns before the step below, so it leaves the scene as it
                // was.
                default: return "unknown command: " + parts[0];
            }
            // Skipped after quit. A command that throws, such as a missing object or a bad number,
            // never gets here either, and Main prints its message instead.
            if (!Quit) EngineHost.Step();
            return output;
        }

        static GameObject Find(string name)
        {
            // GameObject.Find sees only active objects, so nothing under the scene's inactive
            // prefab roots can be targeted by name.
            GameObject go = GameObject.Find(name);
            if (go == null) throw new ArgumentException("no active object named " + name);
            return go;
        }

        /// <summary>A pointer click: a button or toggle that is not interactable ignores it.</summary>
        static string Click(GameObject go)
        {
            Toggle toggle = go.GetComponent<Toggle>();
            Button button = go.GetComponent<Button>();
            // When both components are present, the Toggle decides interactability, and a click
            // flips isOn instead of invoking a Button's onClick.
            if (!(toggle != null ? toggle.interactable : button.interactable)) return go.name + " is not interactable\n";
            if (toggle != null) toggle.isOn = !toggle.isOn;
            else button.onClick.Invoke();
            return "";
        }

        static void Set(string arg)
        {
            // The last space splits the name from the value, so names may contain spaces: "Volume
            // Slider 0.5" gives object "Volume Slider" and value "0.5".
            int space = arg.LastIndexOf(' ');
            GameObject go = Find(arg.Substring(0, space));
            string value = arg.Substring(space + 1);
            // Components are tried in the order Slider, Scrollbar, TMP_Dropdown, Toggle. Floats
            // parse invariantly, a dropdown takes an option index, and a toggle takes true or
            // false.
            if (go.GetComponent<Slider>() != null) go.GetComponent<Slider>().value = float.Parse(value, CultureInfo.InvariantCulture);
            else if (go.GetComponent<Scrollbar>() != null) go.GetComponent<Scrollbar>().value = float.Parse(value, CultureInfo.InvariantCulture);
            else if (go.GetComponent<TMP_Dropdown>() != null) go.GetComponent<TMP_Dropdown>().value = int.Parse(value);
            else go.GetComponent<Toggle>().isOn = bool.Parse(value);
        }

        static void Pointer<T>(string name, Action<T, PointerEventData> send)
        {
            GameObject go = Find(name);
            // Only handlers on the object itself are called, not those on its parents or children,
            // and each one gets fresh event data with pointerEnter set to the object.
            foreach (T handler in go.GetComponents<T>()) send(handler, new PointerEventData(null) { pointerEnter = go });
        }

        static void Drag(string arg)
        {
            // Split on single spaces into dragged object and drop target, so neither name may
            // contain a space here.
            string[] names = arg.Split(' ');
            GameObject from = Find(names[0]);
            PointerEventData data = new PointerEventData(null) { pointerDrag = from };
            // Begin-drag and end-drag handlers share one event data. pointerEnter is set to the
            // target only between the two loops, so just the end-drag handlers see it.
            foreach (IBeginDragHandler handler in from.GetComponents<IBeginDragHandler>()) handler.OnBeginDrag(data);
            data.pointerEnter = Find(names[1]);
            foreach (IEndDragHandler handler in from.GetComponents<IEndDragHandler>()) handler.OnEndDrag(data);
        }

        static string Show()
        {
            StringBuilder sb = new StringBuilder();
            // Output order: pages, enabled non-empty TextMeshPro texts and legacy texts, scrollbar
            // values, cell contents, dialogue, screen.
            sb.AppendLine("pages: " + string.Join(", ", Scene.ActivePages()));
            foreach (TextMeshProUGUI text in UnityEngine.Object.FindObjectsOfType<TextMeshProUGUI>())
                if (text.enabled && !string.IsNullOrEmpty(text.text)) sb.AppendLine(text.gameObject.name + ": " + text.text);
            foreach (Text text in UnityEngine.Object.FindObjectsOfType<Text>())
                if (text.enabled && !string.IsNullOrEmpty(text.text)) sb.AppendLine(text.gameObject.name + ": " + text.text);
            foreach (Scrollbar bar in UnityEngine.Object.FindObjectsOfType<Scrollbar>())
                sb.AppendLine(bar.gameObject.name + ": " + bar.value.ToString(CultureInfo.InvariantCulture));
            // Each cell lists the technicalName of every item whose ItemHandler is a direct child
            // of it; an empty cell prints only its name and a colon.
            foreach (Cell cell in UnityEngine.Object.FindObjectsOfType<Cell>())
                sb.AppendLine(cell.gameObject.name + ":" + string.Concat(UnityEngine.Object.FindObjectsOfType<ItemHandler>()
                    .Where(x => x.transform.parent == cell.transform).Select(x => " " + x.item.technicalName)));
            if (DialogueManager.IsConversationActive)
            {
                sb.AppendLine("dialogue: " + DialogueManager.CurrentEntry.currentDialogueText);
                List<DialogueEntry> responses = DialogueManager.CurrentResponses;
                for (int i = 0; i < responses.Count; i++)
                {
                    string text = responses[i].currentMenuText;
                    // A response with empty menu text falls back to its dialogue text.
                    sb.AppendLine("  " + (i + 1) + ". " + (text == "" ? responses[i].currentDialogueText : text));
                }
            }
            sb.AppendLine("screen: " + Screen.width + " x " + Screen.height + (Screen.fullScreen ? ", full screen" : ", windowed"));
            return sb.ToString();
        }
    }
}
