using System;
using System.Collections.Generic;

namespace TortaNor.Core
{
    /// <summary>
    /// Built-in UI translations. Each language is a small key->text table whose keys
    /// are compared case-insensitively.
    /// 
    /// TEXT FORMAT: each block is one string per line, "english~translation" — the
    /// English text, then a TILDE, then the translated text. A newline inside a string
    /// is written as \n.
    /// </summary>
    internal static partial class LocPacks
    {
        public static void Install()
        {
            Add("ru", "Russian",              "Русский",    Ru());
            Add("uk", "Ukrainian",            "Українська", Uk());
            Add("de", "German",               "Deutsch",    De());
            Add("fr", "French",               "Français",   Fr());
            Add("es", "Spanish",              "Español",    Es());
            Add("it", "Italian",              "Italiano",   It());
            Add("pl", "Polish",               "Polski",     Pl());
            Add("pt", "Portuguese (Brazil)",  "Português (Brasil)", Pt());
            Add("cs", "Czech",                "Čeština",    Cs());
            Add("tr", "Turkish",              "Türkçe",     Tr());
            Add("ja", "Japanese",             "日本語",      Ja());
            Add("ko", "Korean",               "한국어",      Ko());
        }

        private static void Add(string code, string english, string native, Dictionary<string, string> table)
        {
            Loc.Register(code, english, native, table);
        }

        internal static Dictionary<string, string> New()
        {
            return new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        }

        internal static void P(Dictionary<string, string> d, string key, string text) { d[key] = text; }

        /// <summary>
        /// Parse the line-per-string format into the table: one "english~translation" pair
        /// per line, a tilde splitting them, newlines inside a string written as \n.
        /// Blank lines and lines without a key before the tilde are ignored.
        /// </summary>
        internal static void Load(Dictionary<string, string> d, string text)
        {
            foreach (string raw in text.Split('\n'))
            {
                string line = raw.TrimEnd('\r');
                if (line.Length == 0) continue;
                int tilde = line.IndexOf('~');
                if (tilde <= 0) continue;
                string key = line.Substring(0, tilde).Trim();
                string val = line.Substring(tilde + 1).Replace("\\n", "\n");
                d[key] = val;
            }
        }
    }
}
