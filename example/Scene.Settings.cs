/*
 * Builds the settings window as a hidden child of the ManagerUI canvas. The window has dropdowns,
 * toggles and sliders whose change events go to SettingsUI handlers, plus a database version
 * label. Four header texts and two new header objects then become icons at fixed spots in one row,
 * each with a HeaderVariableHandler, and all of them share one tooltip. The settings icon is also
 * a button: a click plays a sound, then flips the window.
 */
using MellaVia.Engine;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    public static partial class Scene
    {
        /// <summary>
        /// The settings panel (opened by the header's settings icon, which plays a click), the
        /// database version label, and the header icons with their shared tooltip.
        /// </summary>
        static partial void BuildSettings(Transform scene, GameManager gameManager)
        {
            Transform canvas = _managerUI.transform;
            SettingsUI settings = Add("Settings", canvas).AddComponent<SettingsUI>();
            settings.Window = Add("SettingsWindow", settings.transform);
            settings.Window.SetActive(false);
            Transform window = settings.Window.transform;
            settings.ResolutionChoise = Add("ResolutionDropdown", window).AddComponent<TMP_Dropdown>();
            settings.ResolutionChoise.onValueChanged.AddListener(settings.DropdownChangedResolution);
            settings.FullScreen = Add("FullScreenToggle", window).AddComponent<Toggle>();
            // FullornotFull takes no argument, so the lambda drops the toggle's new value.
            settings.FullScreen.onValueChanged.AddListener(isOn => settings.FullornotFull());
            settings.LanguageChoise = Add("LanguageDropdown", window).AddComponent<TMP_Dropdown>();
            settings.LanguageChoise.onValueChanged.AddListener(settings.DropdownChangedLanguage);
            settings.MusicVolume = Add("MusicVolume", window).AddComponent<Slider>();
            settings.MusicVolume.onValueChanged.AddListener(settings.OnChangedMusicVolume);
            settings.SoundVolume = Add("SoundVolume", window).AddComponent<Slider>();
            settings.SoundVolume.onValueChanged.AddListener(settings.OnChangedSoundVolume);
            settings.Mute = Add("MuteToggle", window).AddComponent<Toggle>();
            settings.Mute.onValueChanged.AddListener(settings.OnMuteChanged);
            // The version text starts empty and sits on a child of the object carrying
            // ShowVersionDB.
            Text("VersionText", Add("VersionDB", window).AddComponent<ShowVersionDB>().transform);

            PopUpWindow tooltip = Add("HeaderTooltip", canvas).AddComponent<PopUpWindow>();
            tooltip.gameObject.AddComponent<RectTransform>().sizeDelta = new Vector2(200, 50);
            tooltip._text = Text("HeaderTooltipText", tooltip.transform);
            // The header is the parent of HealthText, which is the "Header" object that BuildUI
            // makes.
            Transform header = _managerUI.HealthText.transform.parent;
            Icon(_managerUI.MoneyText.gameObject, HeaderVariableHandler.HeaderVariable.Money, 50, tooltip);
            Icon(_managerUI.HealthText.gameObject, HeaderVariableHandler.HeaderVariable.Health, 300, tooltip);
            Icon(_managerUI.SanityText.gameObject, HeaderVariableHandler.HeaderVariable.Sanity, 500, tooltip);
            Icon(_managerUI.StaminaText.gameObject, HeaderVariableHandler.HeaderVariable.Stamina, 700, tooltip);
            Icon(Add("MapDiaryIcon", header), HeaderVariableHandler.HeaderVariable.Map, 1700, tooltip);
            GameObject settingsIcon = Add("SettingsIcon", header);
            Icon(settingsIcon, HeaderVariableHandler.HeaderVariable.Settings, 1870, tooltip);
            PlaySound sound = settingsIcon.AddComponent<PlaySound>();
            Button button = settingsIcon.AddComponent<Button>();
            // Listeners run in the order added, so the click sound comes before the window flips;
            // the first click shows the window, since it starts hidden.
            button.onClick.AddListener(() => sound._PlaySound("ButtonClick"));
            button.onClick.AddListener(() => settings.Window.SetActive(!settings.Window.activeSelf));
        }

        /// <summary>
        /// For the four value texts, the handler and size go on the text object itself; x spreads
        /// the icons along y 1060, from 50 for Money to 1870 for Settings.
        /// </summary>
        static void Icon(GameObject icon, HeaderVariableHandler.HeaderVariable variable, float x, PopUpWindow tooltip)
        {
            icon.AddComponent<RectTransform>().sizeDelta = new Vector2(100, 40);
            // This position is local to the icon's parent, since Add keeps local values when
            // parenting.
            icon.transform.localPosition = new Vector3(x, 1060, 0);
            HeaderVariableHandler handler = icon.AddComponent<HeaderVariableHandler>();
            handler.headerVariable = variable;
            handler._popUpWindow = tooltip;
        }
    }
}
