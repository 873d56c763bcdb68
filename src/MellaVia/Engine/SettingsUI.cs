/*
 * Drives a settings window: Start restores the saved display mode, window size, language, mute
 * state and volumes into the UI controls, and handler methods then apply and save changes the
 * player makes. While Start runs, a flag makes every handler return early, so setting control
 * values from code is not applied or saved again. Screen resolutions are reduced to unique width
 * and height pairs in a shared array. The resolution dropdown lists them from index 4 onward, so
 * the dropdown index plus four equals the array index. Display settings go to PlayerPrefs, the
 * language to ZPlayerPrefs and the dialogue system, and audio to SoundManager.
 */
using DG.Tweening;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace MellaVia.Engine
{
    public class SettingsUI : MonoBehaviour
    {
        public GameObject Window;

        public TextMeshProUGUI HeaderName;
        public Slider MusicVolume;
        public Slider SoundVolume;
        public TextMeshProUGUI SoundVolumeText;
        public TextMeshProUGUI MusicVolumeText;
        public Button Exit;
        public Button Restart;
        public Button Load;
        public Button Save;
        public TextMeshProUGUI BackText;
        public TextMeshProUGUI RestartText;
        public TMP_Dropdown LanguageChoise;
        public Toggle Mute;

        /// <summary>
        /// Last applied size, read from PlayerPrefs in Start and updated by both display handlers;
        /// SetCurrentValueDropDownResolution matches it to choose the dropdown entry.
        /// </summary>
        protected Resolution ResolutionNowForWindow;
        public TMP_Dropdown ResolutionChoise;
        /// <summary>
        /// Unique resolutions in the order Screen.resolutions reports them; SetResolution fills it
        /// before any dropdown code reads it.
        /// </summary>
        private Resolution[] _resolutions;
        public Toggle FullScreen;
        /// <summary>
        /// Mirrors the FullScreen toggle; DropdownChangedResolution passes it to
        /// Screen.SetResolution and FullornotFull flips it.
        /// </summary>
        private bool isFull;
        /// <summary>
        /// True only while Start assigns control values; each change handler returns at once while
        /// it is set.
        /// </summary>
        private bool isValueChangedonScript;

        void Start()
        {
            //параметр который проверяет было ли инициация изменено скриптом или игроком
            isValueChangedonScript = true;
            //получить все неповторяющиеся разрешения в массив
            SetResolution();

            //проверяем были ли изменены настоки вывода в прошлый раз
            //если да - считываем последний рапспознанный размер окна в ResolutionNowForWindow и ставим бвибор на полноэкранный ли режим вывода
            if (PlayerPrefs.HasKey("SettingsFullScreen") && PlayerPrefs.HasKey("SettingsWindowsWidth") && PlayerPrefs.HasKey("SettingsWindowsHeight"))
            {
                // Any value other than 1 means windowed mode.
                if (PlayerPrefs.GetInt("SettingsFullScreen") == 1)
                {
                    isFull = true;
                    FullScreen.isOn = true;
                }
                else
                {
                    isFull = false;
                    FullScreen.isOn = false;
                }

                // If any of the three keys is missing, the struct keeps its default zero size and
                // no dropdown entry matches it.
                ResolutionNowForWindow.width = PlayerPrefs.GetInt("SettingsWindowsWidth");
                ResolutionNowForWindow.height = PlayerPrefs.GetInt("SettingsWindowsHeight");
            }

            #region Локализация языков выбора

            LanguageChoise.ClearOptions();
            // Option i stands for availableLanguages[i], which DropdownChangedLanguage and
            // SetCurrentValueDropDownLanguage rely on.
            for (int i = 0; i < PersistentSingleton<LocalizationService>.Instance.availableLanguages.Count; i++)
            {
                LanguageChoise.options.Add(new TMPro.TMP_Dropdown.OptionData(PersistentSingleton<LocalizationService>.Instance.GetTextByKey("Lang_" + PersistentSingleton<LocalizationService>.Instance.availableLanguages[i])));
            }
            #endregion Локализация языков выбора
            //устанавливаем язык как выбор в настройках. Не ставим в локализаций, тк не сохраняем ка ZPlayerPrefs изменения проводим в DropdownChangedLanguage
            PixelCrushers.DialogueSystem.DialogueManager.SetLanguage(ZPlayerPrefs.GetString("local") == null ? "ru" : ZPlayerPrefs.GetString("local"));
            PixelCrushers.DialogueSystem.DialogueManager.DialogueUI.Open();

            //выставляем значение выбора на последнее из настроек
            SetCurrentValueDropDownLanguage();
            LanguageChoise.RefreshShownValue();

            //заполняем значения возможных разрешений с установленных пункта выше

            ResolutionChoise.ClearOptions();
            // Starting at 4 leaves the first four unique resolutions out of the list, so option 0
            // shows _resolutions[4].
            for (int i = 4; i < _resolutions.Length; i++)
            {
                ResolutionChoise.options.Add(new TMPro.TMP_Dropdown.OptionData(_resolutions[i].width + " x " + _resolutions[i].height));
            }
            
            SetCurrentValueDropDownResolution();
            ResolutionChoise.RefreshShownValue();

            //ставим состоние выключателя(mute) звука в положение ,если все включены, то состояние включено, если хоть 1 выключен, то в выкл состоянии
            Mute.isOn = PlayerPrefs.GetInt("SM_SoundMute") == 1 && PlayerPrefs.GetInt("SM_MusicMute") == 1;
            //выставляем значения звука на последние из настроек
            MusicVolume.value = PlayerPrefs.GetFloat("SM_MusicVolume");
            SoundVolume.value = PlayerPrefs.GetFloat("SM_SoundVolume");
            //значения загружены
            isValueChangedonScript = false;
        }

        /// <summary>
        /// Grows the array by one slot for each new width and height pair, so have_Resolution
        /// always equals its length. For example, 1920x1080 at 60 Hz and at 144 Hz gives one entry,
        /// the first one seen.
        /// </summary>
        public void SetResolution()
        {
            Resolution[] Full_resolutions = new Resolution[0];
            int have_Resolution = 0;
            for (int i = 0; i < Screen.resolutions.Length; i++)
            {
                if (!isHaveResolution(Full_resolutions, Screen.resolutions[i]))
                {
                    Array.Resize(ref Full_resolutions, Full_resolutions.Length + 1);
                    Full_resolutions[have_Resolution] = Screen.resolutions[i];
                    have_Resolution++;
                }
            }

            _resolutions = Full_resolutions;
        }
    
        /// <summary>
        /// Linear scan that compares only width and height and ignores refresh rate; an empty array
        /// yields false.
        /// </summary>
        private bool isHaveResolution(Resolution[] _res, Resolution value)
        {
            bool haveRes = false;
            for (int i = 0; i < _res.Length; i++)
            {
                if (_res[i].width == value.width && _res[i].height == value.height)
                    haveRes = true;
            }
            return haveRes;
        }
        public void DropdownChangedResolution(Int32 number)
        {
            if (isValueChangedonScript) return;
            // Turns the dropdown index back into an array index, so option 2 becomes
            // _resolutions[6].
            number += 4;
            Screen.SetResolution(_resolutions[number].width, _resolutions[number].height, isFull);

            // Both branches store the chosen size and differ only in the saved full-screen flag.
            if (isFull)
            {
                ResolutionNowForWindow = _resolutions[number];
                PlayerPrefs.SetInt("SettingsWindowsWidth", ResolutionNowForWindow.width);
                PlayerPrefs.SetInt("SettingsWindowsHeight", ResolutionNowForWindow.height);
                PlayerPrefs.SetInt("SettingsFullScreen", 1);
            }
            else
            {
                ResolutionNowForWindow = _resolutions[number];
                PlayerPrefs.SetInt("SettingsWindowsWidth", ResolutionNowForWindow.width);
                PlayerPrefs.SetInt("SettingsWindowsHeight", ResolutionNowForWindow.height);
                PlayerPrefs.SetInt("SettingsFullScreen", 0);
            }
        }

        /// <summary>
        /// Leaving full screen restores the stored size in a window. Entering full screen uses the
        /// last entry in _resolutions and stores it as the current size.
        /// </summary>
        public void FullornotFull()
        {
            if (isValueChangedonScript) return;
            if (isFull)
            {
                Screen.SetResolution(ResolutionNowForWindow.width, ResolutionNowForWindow.height, false);
                PlayerPrefs.SetInt("SettingsFullScreen", 0);
                isFull = false;
            }
            else
            {
                // The last element of the unique list is taken as the full-screen size.
                Screen.SetResolution(_resolutions[_resolutions.Length - 1].width, _resolutions[_resolutions.Length - 1].height, true);
                ResolutionNowForWindow.width = _resolutions[_resolutions.Length - 1].width;
                ResolutionNowForWindow.height = _resolutions[_resolutions.Length - 1].height;
                PlayerPrefs.SetInt("SettingsFullScreen", 1);
                isFull = true;
            }

            SetCurrentValueDropDownResolution();
            ResolutionChoise.RefreshShownValue();
        }

        /// <summary>
        /// Selects the entry that matches ResolutionNowForWindow; when no entry from index 4 on
        /// matches, the selection is left unchanged.
        /// </summary>
        protected void SetCurrentValueDropDownResolution()
        {
            for (int i = 4; i < _resolutions.Length; i++)
            {
                if (ResolutionNowForWindow.width == _resolutions[i].width && ResolutionNowForWindow.height == _resolutions[i].height)
                {
                    ResolutionChoise.value = i - 4;
                    return;
                }
            }
        }

        public void DropdownChangedLanguage(Int32 number)
        {
            if (isValueChangedonScript) return;
            // The same index picks the localization language and the availableLang entry saved
            // under "local", so the two lists are indexed in parallel.
            PersistentSingleton<LocalizationService>.Instance.Localization = PersistentSingleton<LocalizationService>.Instance.availableLanguages[number];
            ZPlayerPrefs.SetString("local", PersistentSingleton<LocalizationService>.Instance.availableLang[number]);
            PixelCrushers.DialogueSystem.DialogueManager.SetLanguage(ZPlayerPrefs.GetString("local"));
            // Stops and restarts the last conversation so its lines are shown in the new language.
            PixelCrushers.DialogueSystem.DialogueManager.StopConversation();
            PixelCrushers.DialogueSystem.DialogueManager.StartConversation(PixelCrushers.DialogueSystem.DialogueManager.LastConversationStarted);
        }
        protected void SetCurrentValueDropDownLanguage()
        {
            // FindIndex returns -1 when the current localization is not in the list.
            LanguageChoise.value = PersistentSingleton<LocalizationService>.Instance.availableLanguages.FindIndex(x => x == PersistentSingleton<LocalizationService>.Instance.Localization);
        }

        public void OnChangedMusicVolume(Single value)
        {
            if (isValueChangedonScript) return;
            SoundManager.SetMusicVolume(value);
        }

        public void OnChangedSoundVolume(Single value)
        {
            if (isValueChangedonScript) return;
            SoundManager.SetSoundVolume(value);
            // Plays a sample so the player hears the new level.
            SoundManager.PlaySoundUI("soundHit");
        }

        public void OnMuteChanged(Boolean value)
        {
            if (isValueChangedonScript) return;

            // One toggle drives music and sound together.
            SoundManager.SetMusicMuted(value);
            SoundManager.SetSoundMuted(value);

            // The hit sound plays only when the toggle turns off.
            if (!value)
                SoundManager.PlaySoundUI("soundHit");

            // Stored as 1 when the toggle is on and 0 otherwise.
            PlayerPrefs.SetInt("SoundMute", !value ? 0 : 1);
        }
    }
}
