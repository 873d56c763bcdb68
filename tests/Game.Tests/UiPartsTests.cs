/*
 * Builds small UI objects in code and calls their components directly, without the game scene.
 * Modal creates a ModalWindow with a panel, a header Text, an icon and the given number of
 * buttons, each with a child Text label. Record returns an action that appends its name to _ran,
 * plus whether the panel was still shown when it ran. xUnit creates a new test class instance for
 * each test, so _ran starts empty every time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class UiPartsTests : GameTest
    {
        /// <summary>
        /// Filled by the actions Record builds and compared against whole expected lists.
        /// </summary>
        readonly List<string> _ran = new List<string>();

        ModalWindow Modal(int buttons)
        {
            ModalWindow modal = new GameObject("Modal").AddComponent<ModalWindow>();
            modal.ModalPanelContainer = new GameObject("Panel");
            // The panel is parented to the modal so its activeSelf reflects only the modal's own
            // show and hide.
            modal.ModalPanelContainer.transform.SetParent(modal.transform, false);
            modal.HeaderQuestion = modal.ModalPanelContainer.AddComponent<Text>();
            modal.Icon = new GameObject("Icon").AddComponent<Image>();
            modal.Buttons = Enumerable.Range(0, buttons).Select(i =>
            {
                Button button = new GameObject("Button" + i).AddComponent<Button>();
                new GameObject("Label").AddComponent<Text>().transform.SetParent(button.transform, false);
                return button;
            }).ToArray();
            return modal;
        }

        UnityAction Record(string name, ModalWindow modal)
        {
            // "shown" means the action ran before the panel was hidden.
            return () => _ran.Add(name + (modal.ModalPanelContainer.activeSelf ? " shown" : " hidden"));
        }

        static string Label(Button button)
        {
            return button.GetComponentInChildren<Text>().text;
        }

        [Fact]
        public void ModalQuestionShowsOneLabelledButtonPerEventAndClosesAfterItsAction()
        {
            ModalWindow modal = Modal(3);
            // The second call replaces the first: header, labels and actions come from it. The
            // unused third button is hidden, and so is the icon.
            modal.EnableModalUsingDescription("First?", new[] { Record("old", modal), Record("x", modal), Record("y", modal) }, new[] { "A", "B", "C" });
            modal.EnableModalUsingDescription("Learn?", new[] { Record("yes", modal), Record("no", modal) }, new[] { "Yes", "No" });

            Assert.True(modal.ModalPanelContainer.activeSelf);
            Assert.Equal("Learn?", modal.HeaderQuestion.text);
            Assert.Equal(("Yes", "No"), (Label(modal.Buttons[0]), Label(modal.Buttons[1])));
            Assert.Equal(new[] { true, true, false }, modal.Buttons.Select(b => b.gameObject.activeSelf));
            Assert.False(modal.Icon.gameObject.activeSelf);

            // Only the new yes action runs, while the panel is still shown, and the panel closes
            // afterwards.
            modal.Buttons[0].onClick.Invoke();
            Assert.Equal(new[] { "yes shown" }, _ran);
            Assert.False(modal.ModalPanelContainer.activeSelf);
        }

        [Fact]
        public void ModalDescriptionNeedsThreeButtonsAndHidesThoseWithoutDescription()
        {
            ModalWindow modal = Modal(3);
            // Button2 gets no description, so its button is hidden. Button3 maps to the button at
            // index 2.
            modal.EnableModalUsingDescription(new ModalWindowDescription("Title", "Sure?", null)
            {
                Button1 = new EventButtonDescription("Go", null, Record("go", modal)),
                Button3 = new EventButtonDescription("Stay", null, Record("stay", modal))
            });
            Assert.Equal("Sure?", modal.HeaderQuestion.text);
            Assert.Equal(new[] { true, false, true }, modal.Buttons.Select(b => b.gameObject.activeSelf));
            Assert.Equal("Stay", Label(modal.Buttons[2]));
            modal.Buttons[2].onClick.Invoke();
            Assert.Equal(new[] { "stay shown" }, _ran);
            Assert.False(modal.ModalPanelContainer.activeSelf);

            ModalWindow small = Modal(2);
            small.HeaderQuestion.text = "old";
            // With only two buttons the description call leaves the header text as it was.
            small.EnableModalUsingDescription(new ModalWindowDescription("Title", "Sure?", null));
            Assert.Equal("old", small.HeaderQuestion.text);
        }

        [Fact]
        public void ScrollbarsAreKeptAtTheTop()
        {
            GameObject list = new GameObject("List");
            // The object stays inactive while components are added and the wait time is set, so
            // both are in place before it becomes active.
            list.SetActive(false);
            Scrollbar bar = list.AddComponent<Scrollbar>();
            ScrollbarUI scrollbarUI = list.AddComponent<ScrollbarUI>();
            scrollbarUI.TimeToWaitBeforeValueSet = 0.1f;
            list.SetActive(true);
            // Construct puts the bar at the top, 1. A later change to 0.4 holds at 0.05 seconds
            // and is reset to 1 once the 0.1 second wait has passed.
            scrollbarUI.Construct();
            Assert.Equal(1f, bar.value);
            bar.value = 0.4f;
            Run("wait 0.05");
            Assert.Equal(0.4f, bar.value);
            Run("wait 0.05");
            Assert.Equal(1f, bar.value);

            GameObject panel = new GameObject("Panel");
            panel.SetActive(false);
            Scrollbar crutchBar = panel.AddComponent<Scrollbar>();
            crutchBar.interactable = false;
            // On activation, ScrollbarGlitchCrutch sets the value to 1 and makes the bar
            // interactable again.
            panel.AddComponent<ScrollbarGlitchCrutch>();
            panel.SetActive(true);
            Assert.Equal((1f, true), (crutchBar.value, crutchBar.interactable));
        }

        [Fact]
        public void UIRowWithoutLabelFieldLogsAndStillWritesTheValue()
        {
            UIRow row = new GameObject("Row").AddComponent<UIRow>();
            row.StatValue = new GameObject("Value").AddComponent<TextMeshProUGUI>();
            TextWriter error = Console.Error;
            StringWriter log = new StringWriter();
            Console.SetError(log);
            // Without a label field the row logs that a field is null and still writes the value.
            try { row.Construct("Health", "80"); }
            finally { Console.SetError(error); }
            Assert.Contains("In UI row MainText's data to show or field is null", log.ToString());
            Assert.Equal("80", row.StatValue.text);
        }
    }
}
