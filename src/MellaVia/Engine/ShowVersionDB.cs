/*
 * Shows the dialogue database name and version, plus the current localization and its on-disk
 * version, in a child TextMeshPro label. The label is rewritten at Start and whenever the
 * localization service raises its change event. Awake finds the controller and the label, so Show
 * depends on Awake having run first. The event subscription lasts from OnEnable to OnDisable.
 */
using PixelCrushers.DialogueSystem;
using System;
using TMPro;
using UnityEngine;

namespace MellaVia.Engine
{
    public class ShowVersionDB : MonoBehaviour
    {
        private DialogueSystemController _dsc;
        public TextMeshProUGUI DescriptionText;

        private void OnEnable()
        {
            PersistentSingleton<LocalizationService>.Instance.OnChangeLocalization += OnChangeLocalization;
            // Keeps this object alive across scene loads so the label and its subscription survive
            // them.
            DontDestroyOnLoad(this);
        }

        private void OnDisable()
        {
            PersistentSingleton<LocalizationService>.Instance.OnChangeLocalization -= OnChangeLocalization;
        }

        private void Awake()
        {
            _dsc = FindObjectOfType<DialogueSystemController>();
            DescriptionText = GetComponentInChildren<TextMeshProUGUI>();
        }

        private void Start()
        {
            Show();
        }

        private void OnChangeLocalization()
        {
            Show();
        }

        public void Show()
        {
            DescriptionText.text = "DB: " + _dsc.initialDatabase.name + "<br> Date: " + _dsc.initialDatabase.version + " <br> Local: " + PersistentSingleton<LocalizationService>.Instance.Localization +" Version: " + PersistentSingleton<LocalizationService>.Instance.LocalizationVersion.Find(x => x.Item == PersistentSingleton<LocalizationService>.Instance.Localization).VersionOnDisk;
        }
    }
}
