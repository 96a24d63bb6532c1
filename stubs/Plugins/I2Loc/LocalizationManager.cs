// Stand-in for I2 Localization: LocalizationManager, the term lookup over the loaded sources and the current language.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace I2.Loc
{
    public static class LocalizationManager
    {
        public const string GlobalSourceCsv = "Localization/I2Languages";
        const string LanguagePref = "I2 Language";

        public delegate void OnLocalizeCallback();
        public static event OnLocalizeCallback OnLocalizeEvent;

        public static List<LanguageSource> Sources = new List<LanguageSource>();
        static string s_Language, s_LanguageCode;

        public static string CurrentLanguage
        {
            get { InitializeIfNeeded(); return s_Language; }
            set
            {
                InitializeIfNeeded();
                string name = GetSupportedLanguage(value);
                if (string.IsNullOrEmpty(name) || name == s_Language) return;
                SetLanguage(name);
                PlayerPrefs.SetString(LanguagePref, name);
                LocalizeAll();
            }
        }

        public static string CurrentLanguageCode
        {
            get { InitializeIfNeeded(); return s_LanguageCode; }
        }

        static void SetLanguage(string name)
        {
            s_Language = name;
            s_LanguageCode = GetLanguageCode(name);
        }

        static void InitializeIfNeeded()
        {
            if (s_Language != null && !Sources.Exists(s => s == null)) return;
            UpdateSources();
            if (s_Language != null) return;
            string saved = PlayerPrefs.GetString(LanguagePref, string.Empty);
            string name = GetSupportedLanguage(saved) ?? GetSupportedLanguage(GetDefaultLanguage());
            if (name == null)
            {
                List<string> all = GetAllLanguages();
                name = all.Count > 0 ? all[0] : string.Empty;
            }
            SetLanguage(name);
        }

        // Drops destroyed sources (a reboot destroys every root object) and loads the global CSV source from Resources when it is not
        // loaded, last: the sources that Patch adds are looked up before it.
        public static void UpdateSources()
        {
            Sources.RemoveAll(s => s == null);
            if (Sources.Exists(s => s.name == "I2Languages")) return;
            // Loads the global terms as a CSV text asset at GlobalSourceCsv; I2 Localization
            // instead loads a prefab named I2Languages from Resources that carries a
            // LanguageSource.
            TextAsset csv = Resources.Load<TextAsset>(GlobalSourceCsv);
            if (csv == null) return;
            GameObject go = new GameObject("I2Languages");
            UnityEngine.Object.DontDestroyOnLoad(go);
            LanguageSource source = go.AddComponent<LanguageSource>();
            source.Import_CSV(csv.text);
            AddSource(source);
            Sources.Remove(source);
            Sources.Add(source);
        }

        // A source added later (the patch's, from the CDN's pack) is looked up first: its terms are the ones shown, the global
        // source from Resources answers the rest.
        public static void AddSource(LanguageSource source)
        {
            if (source == null || Sources.Contains(source)) return;
            Sources.Insert(0, source);
            if (s_Language == string.Empty) s_Language = null;
        }

        public static string GetDefaultLanguage()
        {
            return Application.systemLanguage.ToString();
        }

        public static List<string> GetAllLanguages()
        {
            List<string> result = new List<string>();
            foreach (LanguageSource source in Sources)
                if (source != null)
                    foreach (LanguageData language in source.mLanguages)
                        if (!result.Contains(language.Name)) result.Add(language.Name);
            return result;
        }

        public static bool HasLanguage(string language, bool allowDiscartingRegion = true, bool initialize = true)
        {
            if (initialize) InitializeIfNeeded();
            foreach (LanguageSource source in Sources)
                if (source != null && source.GetLanguageIndex(language, allowDiscartingRegion) >= 0) return true;
            return false;
        }

        public static string GetSupportedLanguage(string language)
        {
            if (string.IsNullOrEmpty(language)) return null;
            foreach (LanguageSource source in Sources)
            {
                if (source == null) continue;
                int index = source.GetLanguageIndex(language, true);
                if (index >= 0) return source.mLanguages[index].Name;
            }
            return null;
        }

        public static string GetLanguageCode(string language)
        {
            foreach (LanguageSource source in Sources)
            {
                if (source == null) continue;
                int index = source.GetLanguageIndex(language, false);
                if (index >= 0) return source.mLanguages[index].Code;
            }
            return LanguageSource.CodeOf(language);
        }

        // A term that no source has, or has no text for in the current language, translates to an empty string.
        public static string GetTermTranslation(string term, bool fixForRTL = true)
        {
            // fixForRTL is ignored, so text in a right-to-left language such as Arabic comes back
            // as stored; I2 Localization reorders such text for display when the flag is set.
            string translation;
            return TryGetTermTranslation(term, out translation) ? translation : string.Empty;
        }

        public static bool TryGetTermTranslation(string term, out string translation)
        {
            translation = null;
            if (string.IsNullOrEmpty(term)) return false;
            InitializeIfNeeded();
            foreach (LanguageSource source in Sources)
                if (source != null && source.TryGetTermTranslation(term, s_Language, out translation)) return true;
            return false;
        }

        public static void LocalizeAll()
        {
            foreach (Localize localize in UnityEngine.Object.FindObjectsOfType(typeof(Localize)))
                localize.OnLocalize();
            if (OnLocalizeEvent != null) OnLocalizeEvent();
        }
    }
}
