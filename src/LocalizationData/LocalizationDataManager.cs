/*
 * Loads the language list and one language's translations into static dictionaries, then answers
 * key lookups. Only the first Awake loads, because the _isLoaded flag is static; it registers
 * every language by Code, then calls LoadLanguage with the player's saved language or "en".
 * LoadLanguage caches each loaded LocalizationModel in Localizations and rebuilds the flat
 * _translations table that Translate reads, so switching language at runtime only needs another
 * LoadLanguage call.
 */
using System;
using System.Collections.Generic;
using GameData;
using UnityEngine;
using Debug = UnityEngine.Debug;
using System.Diagnostics;
using Utils;

namespace LocalizationData
{
    public class LocalizationDataManager : MonoBehaviour
    {
        private static bool _isLoaded;
        private static string _languageCode;
        /// <summary>
        /// Holds only the current language, mapping each key to its value with trailing newlines
        /// removed.
        /// </summary>
        private static readonly Dictionary<string, string> _translations = new Dictionary<string, string>();

        public static Dictionary<string, LocalizationModel> Localizations = new Dictionary<string, LocalizationModel>();
        public static Dictionary<string, LanguageModel> Languages = new Dictionary<string, LanguageModel>();

        public class Keys
        {
            public const string ExhaustCardDescription = "Exhaust_card_description";
            public const string DeckCards = "Deck_cards";
            public const string DiscardedCards = "Discarded_cards";
        }

        public void Awake() {
            // Because the flag is static, only the first instance to wake loads; a second load
            // would make Languages.Add throw on codes already present.
            if (_isLoaded) { return; }
            _isLoaded = true;

            var stopwatch = Stopwatch.StartNew();

            var languages =
                YamlLoader.LoadAll<LocalizationDataContainer>("LocalizationData").Languages;
            foreach (var language in languages) {
                Languages.Add(language.Code, language);
            }

            var languageCode = PlayerData.PlayerDataManager.Player.SelectedLanguageCode;
            LoadLanguage(languageCode ?? "en");

            stopwatch.Stop();
            var millis = stopwatch.ElapsedMilliseconds;
            Debug.Log($"Loading... Localization Data... {millis} ms passed");

        }

        public static string Translate(string key) {
            if (key == null) {
                throw new ArgumentOutOfRangeException("Translation key is NULL");
            }

            // A missing key is logged and returned unchanged, so the caller shows the raw key
            // instead of failing.
            if (!_translations.ContainsKey(key)) {
                Debug.LogError($"Translation for '{key.TrimEnd('\n')}' is missing in '{_languageCode}'");
                return key;
            }

            return _translations[key];
        }

        public static void LoadLanguage(string languageCode) {
            _languageCode = languageCode;

            var locModel = YamlLoader.LoadFromDirectory<LocalizationModel>(_languageCode, Localizations,
                "LocalizationData/Localizations");

            // The model is cached only the first time a code is loaded; after that the existing
            // cache entry is used and locModel is ignored.
            if (!Localizations.ContainsKey(_languageCode)) {
                Localizations.Add(_languageCode, locModel);
            }

            _translations.Clear();
            foreach (var translation in Localizations[_languageCode].Translations) {
                if (string.IsNullOrEmpty(translation.Key)) {
                    Debug.Log($"Translation key is {(translation.Key == null ? "NULL" : "EMPTY")} in '{_languageCode}'");
                    continue;
                }

                // When a key repeats, the first value wins.
                if (_translations.ContainsKey(translation.Key)) {
                    Debug.Log($"Translation with key '{translation.Key}' is duplicate in '{_languageCode}'");
                    continue;
                }

                // Values lose trailing newlines; for example, "Play\n" becomes "Play".
                _translations.Add(translation.Key, translation.Value.TrimEnd('\n'));
            }
        }


    }
}
