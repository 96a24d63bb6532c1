// Stand-in for I2 Localization: LanguageSource, a set of languages and terms imported from CSV (Key,Type,Desc,<Language>[ [code]],...).
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace I2.Loc
{
    [Serializable]
    public class LanguageData
    {
        public string Name;
        public string Code;
    }

    [Serializable]
    public class TermData
    {
        public string Term;
        public string Description;
        public string[] Languages;
    }

    public class LanguageSource : MonoBehaviour
    {
        public List<LanguageData> mLanguages = new List<LanguageData>();
        public List<TermData> mTerms = new List<TermData>();
        readonly Dictionary<string, TermData> mDictionary = new Dictionary<string, TermData>();

        void Awake()
        {
            LocalizationManager.AddSource(this);
        }

        public int GetLanguageIndex(string language, bool allowDiscartingRegion = true)
        {
            if (string.IsNullOrEmpty(language)) return -1;
            for (int i = 0; i < mLanguages.Count; i++)
                if (string.Equals(mLanguages[i].Name, language, StringComparison.OrdinalIgnoreCase)) return i;
            if (!allowDiscartingRegion) return -1;
            string bare = WithoutRegion(language);
            for (int i = 0; i < mLanguages.Count; i++)
                if (string.Equals(WithoutRegion(mLanguages[i].Name), bare, StringComparison.OrdinalIgnoreCase)) return i;
            return -1;
        }

        static string WithoutRegion(string language)
        {
            int cut = language.IndexOfAny(new[] { '(', '[' });
            return (cut > 0 ? language.Substring(0, cut) : language).Trim();
        }

        public TermData GetTermData(string term)
        {
            TermData data;
            return term != null && mDictionary.TryGetValue(term, out data) ? data : null;
        }

        public bool TryGetTermTranslation(string term, string language, out string translation)
        {
            translation = null;
            TermData data = GetTermData(term);
            int index = GetLanguageIndex(language, false);
            if (data == null || index < 0 || index >= data.Languages.Length) return false;
            translation = data.Languages[index] ?? string.Empty;
            return true;
        }

        // A prefab that carries a LanguageSource, in its stand-in form (what the game's term sources are in a bundle): its
        // terms as CSV. Other bytes are not a source (null).
        public static UnityEngine.Object FromBundle(byte[] bytes)
        {
            string text = Encoding.UTF8.GetString(bytes).TrimStart('\uFEFF');
            if (!text.StartsWith("Key,Type,Desc,", StringComparison.Ordinal)) return null;
            GameObject go = new GameObject("LanguageSource");
            go.AddComponent<LanguageSource>().Import_CSV(text);
            return go;
        }

        // Adds the CSV's languages and terms; a term already in the source takes the new texts.
        public string Import_CSV(string csv)
        {
            List<string[]> rows = ParseCsv(csv);
            // Takes only the CSV text. With no category and no update mode, every call merges into
            // the source. I2 Localization's Import_CSV takes both and can replace the terms or
            // only add new ones.
            if (rows.Count == 0 || rows[0].Length < 4 || rows[0][0].Trim() != "Key") return "Bad CSV header";
            string[] header = rows[0];
            int[] columnLanguage = new int[header.Length];
            for (int c = 3; c < header.Length; c++)
            {
                string name = header[c].Trim(), code = null;
                int open = name.IndexOf('[');
                if (open > 0 && name.EndsWith("]"))
                {
                    code = name.Substring(open + 1, name.Length - open - 2).Trim();
                    name = name.Substring(0, open).Trim();
                }
                int index = GetLanguageIndex(name, false);
                if (index < 0)
                {
                    mLanguages.Add(new LanguageData { Name = name, Code = code ?? CodeOf(name) });
                    index = mLanguages.Count - 1;
                    foreach (TermData term in mTerms) Array.Resize(ref term.Languages, mLanguages.Count);
                }
                columnLanguage[c] = index;
            }
            for (int r = 1; r < rows.Count; r++)
            {
                string[] row = rows[r];
                if (row.Length == 0 || string.IsNullOrEmpty(row[0])) continue;
                TermData data = GetTermData(row[0]);
                if (data == null)
                {
                    data = new TermData { Term = row[0], Languages = new string[mLanguages.Count] };
                    mTerms.Add(data);
                    mDictionary[data.Term] = data;
                }
                // The Type column (row[1]) is never read, so every term stays plain text; I2
                // Localization stores that column as the term's type.
                if (row.Length > 2) data.Description = row[2];
                for (int c = 3; c < row.Length && c < header.Length; c++)
                    data.Languages[columnLanguage[c]] = row[c];
            }
            return string.Empty;
        }

        static List<string[]> ParseCsv(string text)
        {
            List<string[]> rows = new List<string[]>();
            List<string> row = new List<string>();
            StringBuilder field = new StringBuilder();
            bool quoted = false;
            for (int i = 0; i < text.Length; i++)
            {
                char ch = text[i];
                if (quoted)
                {
                    if (ch != '"') field.Append(ch);
                    else if (i + 1 < text.Length && text[i + 1] == '"') { field.Append('"'); i++; }
                    else quoted = false;
                }
                else if (ch == '"') quoted = true;
                else if (ch == ',') { row.Add(field.ToString()); field.Length = 0; }
                else if (ch == '\r') { }
                else if (ch == '\n') { row.Add(field.ToString()); field.Length = 0; rows.Add(row.ToArray()); row.Clear(); }
                else field.Append(ch);
            }
            if (field.Length > 0 || row.Count > 0) { row.Add(field.ToString()); rows.Add(row.ToArray()); }
            return rows;
        }

        static readonly Dictionary<string, string> s_Codes = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { "English", "en" }, { "Korean", "ko" }, { "Japanese", "ja" }, { "Chinese", "zh" },
            { "ChineseSimplified", "zh-CN" }, { "ChineseTraditional", "zh-TW" }, { "German", "de" },
            { "French", "fr" }, { "Spanish", "es" }, { "Portuguese", "pt" }, { "Italian", "it" },
            { "Russian", "ru" }, { "Thai", "th" }, { "Vietnamese", "vi" }, { "Indonesian", "id" },
            { "Turkish", "tr" }, { "Arabic", "ar" },
        };

        /// <summary>
        /// Knows only the names in s_Codes and gives an empty string for any other language, where
        /// I2 Localization looks the name up in its much longer built-in list of languages.
        /// </summary>
        public static string CodeOf(string language)
        {
            string code;
            return language != null && s_Codes.TryGetValue(WithoutRegion(language).Replace(" ", ""), out code) ? code : string.Empty;
        }
    }
}
