// Stand-in for I2 Localization's LocalizationManager (I2.Loc): terms and languages read from Resources/I2Languages.json; switching the language re-localizes every live Localize and keeps it in PlayerPrefs for the next start.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.RegularExpressions;
using UnityEngine;

namespace I2.Loc
{
    /// <summary>
    /// The term table is loaded on first use from Resources/I2Languages.json next to the program:
    /// <c>{"languages":["English",...],"terms":{"TERM":["English text",...]}}</c>, one text per
    /// language in the order of "languages". A missing or empty text counts as no translation.
    /// </summary>
    public static class LocalizationManager
    {
        private static readonly Regex ParameterPattern = new Regex(@"\{\[(.*?)\]\}", RegexOptions.Compiled);

        /// <summary>The PlayerPrefs key the chosen language is kept under between runs.</summary>
        private const string LanguagePref = "I2 Language";

        private static List<string> _languages;
        private static Dictionary<string, string[]> _terms;
        private static string _currentLanguage;

        private static readonly List<Localize> LiveLocalizes = new List<Localize>();
        private static readonly List<LocalizationParamsManager> GlobalParams = new List<LocalizationParamsManager>();

        /// <summary>Where the term table is read from.</summary>
        public static string DataFilePath
        {
            get { return Path.Combine(AppContext.BaseDirectory, "Resources", "I2Languages.json"); }
        }

        /// <summary>
        /// The language texts are taken from; at start the one kept in PlayerPrefs, else the first
        /// language of the file. Setting a language the file lists (any letter case) switches to it,
        /// keeps it in PlayerPrefs and re-localizes every enabled Localize on an active object; any
        /// other value is ignored.
        /// </summary>
        public static string CurrentLanguage
        {
            get
            {
                EnsureLoaded();
                return _currentLanguage;
            }
            set
            {
                EnsureLoaded();
                string language = FindLanguage(value);
                if (language == null || language == _currentLanguage)
                {
                    return;
                }

                _currentLanguage = language;
                PlayerPrefs.SetString(LanguagePref, language);
                LocalizeAll();
            }
        }

        /// <summary>The languages of the term table, in file order.</summary>
        public static List<string> GetAllLanguages()
        {
            EnsureLoaded();
            return new List<string>(_languages);
        }

        /// <summary>The term's text in the current language, or null when it has none.</summary>
        public static string GetTranslation(string Term)
        {
            EnsureLoaded();
            if (string.IsNullOrEmpty(Term) || !_terms.TryGetValue(Term, out var texts))
            {
                return null;
            }

            int index = _languages.IndexOf(_currentLanguage);
            if (index < 0 || index >= texts.Length || string.IsNullOrEmpty(texts[index]))
            {
                return null;
            }

            return texts[index];
        }

        /// <summary>Re-localizes every enabled Localize on an active object (forced: even in the same language).</summary>
        public static void LocalizeAll(bool Force = false)
        {
            foreach (var localize in LiveLocalizes.ToArray())
            {
                if (localize != null)
                {
                    localize.OnLocalize(Force);
                }
            }
        }

        /// <summary>
        /// Replaces each {[NAME]} in the text with the value of parameter NAME from the nearest
        /// LocalizationParamsManager on the object or its parents, else from a global one; unknown
        /// parameters stay as they are.
        /// </summary>
        public static string ApplyLocalizationParams(string translation, GameObject root)
        {
            if (string.IsNullOrEmpty(translation) || translation.IndexOf("{[", StringComparison.Ordinal) < 0)
            {
                return translation;
            }

            LocalizationParamsManager local = root != null ? root.GetComponentInParent<LocalizationParamsManager>() : null;
            return ParameterPattern.Replace(translation, match =>
            {
                string name = match.Groups[1].Value;
                string value = local != null ? local.GetParameterValue(name) : null;
                for (int i = 0; value == null && i < GlobalParams.Count; i++)
                {
                    if (GlobalParams[i] != null)
                    {
                        value = GlobalParams[i].GetParameterValue(name);
                    }
                }

                return value ?? match.Value;
            });
        }

        internal static void Register(Localize localize)
        {
            if (!LiveLocalizes.Contains(localize))
            {
                LiveLocalizes.Add(localize);
            }
        }

        internal static void Unregister(Localize localize)
        {
            LiveLocalizes.Remove(localize);
        }

        internal static void RegisterGlobalParams(LocalizationParamsManager manager)
        {
            if (!GlobalParams.Contains(manager))
            {
                GlobalParams.Add(manager);
            }
        }

        internal static void UnregisterGlobalParams(LocalizationParamsManager manager)
        {
            GlobalParams.Remove(manager);
        }

        private static string FindLanguage(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }

            foreach (var language in _languages)
            {
                if (string.Equals(language, name, StringComparison.OrdinalIgnoreCase))
                {
                    return language;
                }
            }

            return null;
        }

        private static void EnsureLoaded()
        {
            if (_terms != null)
            {
                return;
            }

            var languages = new List<string>();
            var terms = new Dictionary<string, string[]>(StringComparer.Ordinal);
            string path = DataFilePath;
            if (File.Exists(path))
            {
                using (var document = JsonDocument.Parse(File.ReadAllText(path)))
                {
                    var root = document.RootElement;
                    if (root.TryGetProperty("languages", out var languageArray))
                    {
                        foreach (var language in languageArray.EnumerateArray())
                        {
                            languages.Add(language.GetString());
                        }
                    }

                    if (root.TryGetProperty("terms", out var termTable))
                    {
                        foreach (var term in termTable.EnumerateObject())
                        {
                            var texts = new List<string>();
                            foreach (var text in term.Value.EnumerateArray())
                            {
                                texts.Add(text.ValueKind == JsonValueKind.String ? text.GetString() : null);
                            }

                            terms[term.Name] = texts.ToArray();
                        }
                    }
                }
            }
            else
            {
                Console.Error.WriteLine("[I2] no term table at " + path + "; every term shows as itself");
            }

            if (languages.Count == 0)
            {
                languages.Add("English");
            }

            _languages = languages;
            _currentLanguage = FindLanguage(PlayerPrefs.GetString(LanguagePref)) ?? languages[0];
            _terms = terms;
        }
    }
}
