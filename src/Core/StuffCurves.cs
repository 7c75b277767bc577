using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace TortaNor.Core
{
    /// <summary>
    /// The curve layer. It handles letter params <c>a(0) b(1) c(2) d(3) e(4)</c> and the damage
    /// tables <c>{projectileDamageTable {d accDistance} {d damage}}</c>, <c>{radiusTable {d radius}
    /// {d damage}}</c>, <c>{speedTable {d speed} {d accDistance}}</c>, <c>{spreadTable {d timeMs}
    /// {d spread}}</c> and <c>{damageTable {d timeMs} {d damage}}</c>.
    /// <para>All changes are text edits. A table keeps its exact formatting, and any sibling
    /// table that was not opened stays byte for byte.</para>
    /// </summary>
    public static class StuffCurves
    {
        /// <summary>Every table key this file knows how to show.</summary>
        public static readonly string[] TableKeys = new string[]
        {
            "projectileDamageTable", "radiusTable", "speedTable", "spreadTable", "damageTable"
        };

        private static readonly Regex LetterPair = new Regex(
            @"([a-z])\(\s*(-?\d+(?:\.\d+)?)\s*\)",
            RegexOptions.IgnoreCase);

        private static readonly Regex PointPair = new Regex(
            @"\{\s*(-?\d+(?:\.\d+)?)\s+(-?\d+(?:\.\d+)?)\s*\}",
            RegexOptions.IgnoreCase);

        /// <summary>True if the file has a parenthesised block that opens with the quoted name.</summary>
        public static bool HasLetterCurve(StuffDocument doc, string name)
        {
            return FindLetterBlock(doc, name) >= 0;
        }

        /// <summary>
        /// Reads the five letters in order, each as its string. A missing letter reads as "".
        /// </summary>
        public static string[] ReadLetterCurve(StuffDocument doc, string name)
        {
            var values = new string[5] { "", "", "", "", "" };
            string text = doc == null ? "" : (doc.Text ?? "");

            int at = FindLetterBlock(doc, name);
            if (at < 0) return values;

            int open = text.IndexOf('(', at);
            int close = ParenEnd(text, open);
            string body = text.Substring(open, close - open);

            foreach (Match m in LetterPair.Matches(body))
            {
                int index = LetterIndex(m.Groups[1].Value);
                if (index >= 0 && index < values.Length && values[index].Length == 0)
                    values[index] = m.Groups[2].Value;
            }
            return values;
        }

        /// <summary>
        /// Writes the letters back. A letter already present is replaced in place. A letter that
        /// is absent and set to a value is inserted in letter order.
        /// A letter set back to empty is left exactly as it was, so a curve the player never
        /// entered is never invented.
        /// </summary>
        public static bool WriteLetterCurve(StuffDocument doc, string name, string[] values,
            List<TextEdit> edits)
        {
            if (doc == null || values == null || values.Length == 0) return false;

            string text = doc.Text ?? "";
            int at = FindLetterBlock(doc, name);
            if (at < 0) return false;

            int open = text.IndexOf('(', at);
            int close = ParenEnd(text, open);
            string body = text.Substring(open, close - open);

            bool changed = false;

            for (int i = 0; i < values.Length && i < 5; i++)
            {
                string value = (values[i] ?? "").Trim();
                char letter = (char)('a' + i);

                Match found = null;
                foreach (Match m in LetterPair.Matches(body))
                {
                    if (char.ToLowerInvariant(m.Groups[1].Value[0]) == letter) { found = m; break; }
                }

                if (found != null)
                {
                    if (value.Length == 0) continue;
                    if (value == found.Groups[2].Value) continue;

                    AddEdit(edits, open + found.Groups[2].Index, found.Groups[2].Length, value);
                    changed = true;
                }
                else if (value.Length != 0 && IsNumber(value))
                {
                    // Insert in letter order, before the first letter that comes after this one.
                    int insertAt = close - 1;
                    foreach (Match m in LetterPair.Matches(body))
                    {
                        if (char.ToLowerInvariant(m.Groups[1].Value[0]) > letter)
                        {
                            insertAt = open + m.Index;
                            break;
                        }
                    }
                    AddEdit(edits, insertAt, 0, letter + "(" + value + ") ");
                    changed = true;
                }
            }

            return changed;
        }

        /// <summary>The damage-table keys this file actually contains, in key order.</summary>
        public static List<string> TablesIn(StuffDocument doc)
        {
            var found = new List<string>();
            if (doc == null) return found;

            for (int i = 0; i < TableKeys.Length; i++)
            {
                var points = ReadTable(doc, TableKeys[i]);
                if (points.Count > 0) found.Add(TableKeys[i]);
            }
            return found;
        }

        /// <summary>
        /// Every <c>{x y}</c> pair inside every block with the named key, in file order.
        /// </summary>
        public static List<CurvePoint> ReadTable(StuffDocument doc, string key)
        {
            var result = new List<CurvePoint>();
            if (doc == null || string.IsNullOrEmpty(key)) return result;

            string text = doc.Text ?? "";
            int from = 0;
            while (true)
            {
                int at = IndexOfBlock(text, key, from);
                if (at < 0) break;

                int open = text.IndexOf('{', at);
                int end = BlockEnd(text, open);
                string body = text.Substring(open, end - open);

                foreach (Match m in PointPair.Matches(body))
                {
                    var p = new CurvePoint();
                    p.X = m.Groups[1].Value;
                    p.Y = m.Groups[2].Value;
                    p.XStart = open + m.Groups[1].Index;
                    p.XLength = m.Groups[1].Length;
                    p.YStart = open + m.Groups[2].Index;
                    p.YLength = m.Groups[2].Length;
                    result.Add(p);
                }

                from = end;
                if (end <= at) break;
            }

            return result;
        }

        /// <summary>
        /// Writes the points back. When the table already has the same number of points, every
        /// value is patched in place, so a hand edit outside this module stays where it was.
        /// When the count changes, the whole table block is rewritten, keeping its one-line or
        /// multi-line layout, because a grid that adds or removes rows has no way to keep unknown ones.
        /// </summary>
        public static bool WriteTable(StuffDocument doc, string key, List<CurvePoint> points,
            List<TextEdit> edits)
        {
            if (doc == null || string.IsNullOrEmpty(key) || points == null) return false;

            List<CurvePoint> current = ReadTable(doc, key);
            if (current.Count == 0) return false;

            // A grid with every row cleared is the player wiping the table, not asking for a
            // table that has no points. Refusing here keeps that wipe from destroying the table.
            if (points.Count == 0) return false;

            if (points.Count == current.Count)
            {
                bool changed = false;

                for (int i = 0; i < points.Count; i++)
                {
                    string x = (points[i].X ?? "").Trim();
                    string y = (points[i].Y ?? "").Trim();
                    if (x.Length == 0 || y.Length == 0) continue;

                    if (!IsNumber(x) || !IsNumber(y)) return false;

                    if (x != current[i].X)
                    {
                        AddEdit(edits, current[i].XStart, current[i].XLength, x);
                        changed = true;
                    }
                    if (y != current[i].Y)
                    {
                        AddEdit(edits, current[i].YStart, current[i].YLength, y);
                        changed = true;
                    }
                }

                return changed;
            }

            // Row count changed: rewrite the whole block.
            string text = doc.Text ?? "";
            int at = IndexOfBlock(text, key, 0);
            if (at < 0) return false;

            int open = text.IndexOf('{', at);
            int end = BlockEnd(text, open);

            bool wasMultiline = text.Substring(open, end - open).IndexOf('\n') >= 0;
            string indent = IndentBefore(text, at);

            var sb = new System.Text.StringBuilder();
            sb.Append('{').Append(key);

            if (wasMultiline)
            {
                sb.Append('\r').Append('\n');
                for (int i = 0; i < points.Count; i++)
                {
                    sb.Append(indent).Append('\t');
                    sb.Append('{').Append(points[i].X.Trim()).Append(' ')
                      .Append(points[i].Y.Trim()).Append('}');
                    sb.Append('\r').Append('\n');
                }
                sb.Append(indent).Append('}');
            }
            else
            {
                sb.Append(' ');
                for (int i = 0; i < points.Count; i++)
                {
                    if (i > 0) sb.Append(' ');
                    sb.Append('{').Append(points[i].X.Trim()).Append(' ')
                      .Append(points[i].Y.Trim()).Append('}');
                }
                sb.Append('}');
            }

            AddEdit(edits, open, end - open, sb.ToString());
            return true;
        }

        /// <summary>
        /// Adds a table the file does not have yet. The block is placed on its own line just
        /// before the line holding the file's last <c>}</c>.
        /// </summary>
        public static bool AddTable(StuffDocument doc, string key, List<CurvePoint> points,
            List<TextEdit> edits)
        {
            if (doc == null || points == null || points.Count == 0) return false;
            if (ReadTable(doc, key).Count > 0) return WriteTable(doc, key, points, edits);

            var sb = new System.Text.StringBuilder();
            sb.Append('{').Append(key).Append(' ');
            for (int i = 0; i < points.Count; i++)
            {
                if (i > 0) sb.Append(' ');
                sb.Append('{').Append(points[i].X.Trim()).Append(' ').Append(points[i].Y.Trim())
                  .Append('}');
            }
            sb.Append('}');

            string text = doc.Text ?? "";
            int classEnd = text.LastIndexOf('}');
            if (classEnd <= 0) return false;

            int lineStart = text.LastIndexOf('\n', Math.Max(0, classEnd - 1));
            int insert = lineStart < 0 ? classEnd : lineStart + 1;

            AddEdit(edits, insert, 0, "\t" + sb + "\r\n");
            return true;
        }

        private static int LetterIndex(string letter)
        {
            if (string.IsNullOrEmpty(letter)) return -1;
            char c = char.ToLowerInvariant(letter[0]);
            if (c < 'a' || c > 'z') return -1;
            return c - 'a';
        }

        private static int FindLetterBlock(StuffDocument doc, string name)
        {
            if (doc == null || string.IsNullOrEmpty(name)) return -1;
            string text = doc.Text ?? "";

            // ( "name" — match the quoted name token, not a substring of a longer one.
            Match m = Regex.Match(text,
                @"\(\s*""" + Regex.Escape(name) + @"""",
                RegexOptions.IgnoreCase);

            return m.Success ? m.Index : -1;
        }

        /// <summary>Finds a table by key, requiring the key to end at a word boundary.</summary>
        private static int IndexOfBlock(string text, string key, int from)
        {
            if (text == null || from >= text.Length) return -1;

            Match m = Regex.Match(text.Substring(Math.Max(0, from)),
                @"\{\s*" + Regex.Escape(key) + @"\b",
                RegexOptions.IgnoreCase);

            if (!m.Success) return -1;
            return from + m.Index;
        }

        private static string IndentBefore(string text, int at)
        {
            int lineStart = text.LastIndexOf('\n', Math.Max(0, at));
            if (lineStart < 0) return "";

            int i = lineStart + 1;
            while (i < at && (text[i] == ' ' || text[i] == '\t')) i++;
            return text.Substring(lineStart + 1, i - lineStart - 1);
        }

        private static int ParenEnd(string text, int openParen)
        {
            if (openParen < 0 || openParen >= text.Length || text[openParen] != '(')
                return text.Length;

            int depth = 0;
            bool inString = false;
            for (int i = openParen; i < text.Length; i++)
            {
                char c = text[i];
                if (c == '"') inString = !inString;
                if (inString) continue;

                if (c == '(') depth++;
                else if (c == ')')
                {
                    depth--;
                    if (depth == 0) return i + 1;
                }
            }
            return text.Length;
        }

        private static int BlockEnd(string text, int openBrace)
        {
            int depth = 0;
            bool inString = false;
            for (int i = Math.Max(0, openBrace); i < text.Length; i++)
            {
                char c = text[i];
                if (c == '"') inString = !inString;
                if (inString) continue;

                if (c == '{') depth++;
                else if (c == '}')
                {
                    depth--;
                    if (depth == 0) return i + 1;
                }
            }
            return text.Length;
        }

        private static bool IsNumber(string v)
        {
            return Regex.IsMatch((v ?? "").Trim(), @"^-?\d+(?:\.\d+)?$");
        }

        private static void AddEdit(List<TextEdit> edits, int start, int length, string replacement)
        {
            var e = new TextEdit();
            e.Start = start;
            e.Length = length;
            e.Replacement = replacement;
            edits.Add(e);
        }
    }
}
