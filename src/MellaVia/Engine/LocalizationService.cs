/*
 * Serves UI texts for the current language from a JSON table in Resources. The table is loaded on
 * the first lookup and cached until the language changes. Setting Localization drops the cache and
 * raises OnChangeLocalization so listeners can read their texts again. Awake picks the starting
 * language from the saved setting.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using UnityEngine;

namespace MellaVia.Engine
{
    /// <summary>
    /// UI texts by key for the current language, from Resources/Localization/&lt;language&gt;.json:
    /// { "Version": "1.0", "Texts": { "key": "text" } }.
    /// </summary>
    public class LocalizationService : PersistentSingleton<LocalizationService>
    {
        public class LocalizationVersionEntry
        {
            public string Item;
            public string VersionOnDisk;
        }

        private class Table
        {
            public string Version { get; set; }
            public Dictionary<string, string> Texts { get; set; }
        }

        /// <summary>
        /// Language ids of the tables; availableLang holds the matching Dialogue System codes.
        /// </summary>
        public List<string> availableLanguages = new List<string> { "en", "ru" };
        public List<string> availableLang = new List<string> { "en", "ru" };

        public event Action OnChangeLocalization;

        private string _localization = "en";
        private Table _table;

        public string Localization
        {
            get { return _localization; }
            set
            {
                _localization = value;
                _table = null;
                OnChangeLocalization?.Invoke();
            }
        }

        /// <summary>
        /// Starts in the language the settings screen saved under "local" (an availableLang code).
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            // The saved code is looked up in availableLang and its index picks the entry in
            // availableLanguages, so both lists must stay in the same order: a saved "ru" gives
            // index 1 and language "ru". A code not in the list gives -1 and keeps "en". The field
            // is set directly, so no change event fires.
            int saved = availableLang.IndexOf(ZPlayerPrefs.GetString("local"));
            if (saved >= 0)
            {
                _localization = availableLanguages[saved];
            }
        }

        public List<LocalizationVersionEntry> LocalizationVersion
        {
            // Each read loads and parses every language's file again; nothing here is cached.
            get { return availableLanguages.Select(x => new LocalizationVersionEntry { Item = x, VersionOnDisk = LoadTable(x).Version }).ToList(); }
        }

        public string GetTextByKey(string key)
        {
            if (_table == null)
            {
                _table = LoadTable(_localization);
            }

            if (!_table.Texts.TryGetValue(key, out string text))
            {
                return string.Format("[ERROR KEY {0}]", key);
            }
            return string.IsNullOrEmpty(text) ? "[EMPTY]" : text;
        }

        private static Table LoadTable(string language)
        {
            // Default JsonSerializer options match names case-sensitively, so the file's keys must
            // be exactly Version and Texts.
            return JsonSerializer.Deserialize<Table>(Resources.Load<TextAsset>("Localization/" + language).text);
        }
    }
}
