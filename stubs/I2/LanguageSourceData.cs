// Replaces the missing LanguageSourceData of the I2 Localization library: a small replacement
// written for this project. It holds the terms of one CSV file: a key column, then one column per
// language headed "Name[code]".
using System.Collections.Generic;
using System.Text;

namespace I2.Loc
{
    public class LanguageSourceData
    {
        public readonly List<string> LanguageNames = new List<string>();
        public readonly List<string> LanguageCodes = new List<string>();

        readonly Dictionary<string, string[]> terms = new Dictionary<string, string[]>();

        public static LanguageSourceData FromCsv(string csv)
        {
            var source = new LanguageSourceData();
            var rows = ParseCsv(csv);
            if (rows.Count == 0)
                return source;

            for (int i = 1; i < rows[0].Count; ++i)
            {
                string header = rows[0][i].Trim();
                int open = header.IndexOf('[');
                int close = header.IndexOf(']', open + 1);
                bool hasCode = open >= 0 && close > open;
                source.LanguageNames.Add(hasCode ? header.Substring(0, open).Trim() : header);
                source.LanguageCodes.Add(hasCode ? header.Substring(open + 1, close - open - 1).Trim() : "");
            }

            for (int r = 1; r < rows.Count; ++r)
            {
                var row = rows[r];
                if (row.Count == 0 || string.IsNullOrEmpty(row[0]))
                    continue;
                var translations = new string[source.LanguageNames.Count];
                for (int i = 0; i < translations.Length && i + 1 < row.Count; ++i)
                    translations[i] = row[i + 1];
                source.terms[row[0].Trim()] = translations;
            }
            return source;
        }

        public int GetLanguageIndex(string language)
        {
            return LanguageNames.IndexOf(language);
        }

        /// <summary>
        /// False for an unknown term or language, and for an empty cell (not translated yet).
        /// </summary>
        public bool TryGetTranslation(string term, string language, out string translation)
        {
            translation = null;
            int index = GetLanguageIndex(language);
            if (term == null || index < 0 || !terms.TryGetValue(term, out var translations))
                return false;
            translation = translations[index];
            return !string.IsNullOrEmpty(translation);
        }

        /// <summary>
        /// RFC 4180 fields (quoted fields may hold commas, doubled quotes and line breaks); inside
        /// any field the two characters \n stand for a line break, which keeps a term on one line.
        /// </summary>
        static List<List<string>> ParseCsv(string csv)
        {
            var rows = new List<List<string>>();
            var row = new List<string>();
            var field = new StringBuilder();
            bool quoted = false;
            int i = 0;
            if (csv.Length > 0 && csv[0] == '\uFEFF')
                i = 1;

            for (; i < csv.Length; ++i)
            {
                char c = csv[i];
                if (quoted)
                {
                    if (c == '"' && i + 1 < csv.Length && csv[i + 1] == '"')
                    {
                        field.Append('"');
                        ++i;
                    }
                    else if (c == '"')
                        quoted = false;
                    else
                        field.Append(c);
                }
                else if (c == '"')
                    quoted = true;
                else if (c == ',')
                {
                    row.Add(Unescape(field));
                    field.Clear();
                }
                else if (c == '\n' || c == '\r')
                {
                    if (c == '\r' && i + 1 < csv.Length && csv[i + 1] == '\n')
                        ++i;
                    row.Add(Unescape(field));
                    field.Clear();
                    rows.Add(row);
                    row = new List<string>();
                }
                else
                    field.Append(c);
            }

            if (field.Length > 0 || row.Count > 0)
            {
                row.Add(Unescape(field));
                rows.Add(row);
            }
            // Blank lines give a row of one empty field; they carry nothing.
            rows.RemoveAll(r => r.Count == 1 && r[0].Length == 0);
            return rows;
        }

        static string Unescape(StringBuilder field)
        {
            return field.ToString().Replace("\\n", "\n");
        }
    }
}
