using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;

namespace TortaNor.Core
{
    /// <summary>One preset line: a param key and its values.</summary>
    public sealed class PresetItem
    {
        public string Key = "";
        public readonly List<string> Values = new List<string>();

        public string Display()
        {
            return Key + (Values.Count > 0 ? " " + string.Join(" ", Values.ToArray()) : "");
        }
    }

    /// <summary>
    /// The preset layer. Apply writes by TEXT EDIT only: a param the document already has is
    /// edited in place, so a file never ends up with two lines for the same key.
    /// </summary>
    public static class StuffPresets
    {
        private static readonly Regex NumberToken = new Regex(@"^-?\d+(?:\.\d+)?$",
            RegexOptions.Compiled);

        /// <summary>
        /// Applies a preset onto the loaded document. A param the document already has is edited
        /// in place; one it does not is inserted on its own line before the line holding the last
        /// closing brace. <paramref name="applied"/> counts the parameters found or added.
        /// </summary>
        public static bool Apply(StuffDocument doc, List<PresetItem> items, List<TextEdit> edits,
            out int applied, out string error)
        {
            applied = 0;
            error = "";
            if (doc == null || items == null || items.Count == 0) return false;

            bool any = false;
            var inserted = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);

            for (int n = 0; n < items.Count; n++)
            {
                PresetItem item = items[n];
                string problem = BadValue(item);
                if (problem.Length > 0) { error = item.Key + ": " + problem; continue; }

                StuffParam existing = doc.Find(item.Key);
                if (existing == null)
                {
                    if (item.Values.Count == 0) continue;
                    string block = "{" + item.Key + " " + string.Join(" ", item.Values.ToArray()) + "}";
                    int prior;
                    if (inserted.TryGetValue(item.Key, out prior))
                    {
                        // already inserted by this preset: the later line wins
                        TextEdit old = edits[prior];
                        old.Replacement = "\t" + block + "\r\n";
                        edits[prior] = old;
                        applied++;
                        any = true;
                        continue;
                    }
                    int before = edits.Count;
                    InsertBlock(doc, block, edits);
                    if (edits.Count > before) inserted[item.Key] = before;
                    applied++;
                    any = true;
                    continue;
                }

                applied++;

                if (existing.Values.Count == 0)
                {
                    // a flag: append the values just before its closing brace
                    if (item.Values.Count == 0) continue;
                    int close = existing.BlockStart + existing.BlockLength - 1; // the }
                    AddEdit(edits, close, 0, " " + string.Join(" ", item.Values.ToArray()));
                    any = true;
                    continue;
                }

                if (item.Values.Count == 0) continue;
                any |= WriteValues(existing, item.Values, edits);
            }

            return any;
        }

        public static List<PresetItem> Parse(string text)
        {
            var list = new List<PresetItem>();
            if (string.IsNullOrEmpty(text)) return list;

            string t = text.Replace("\r\n", "\n").Replace('\r', '\n');
            foreach (string raw in t.Split('\n'))
            {
                string line = raw.Trim();
                if (line.Length == 0) continue;
                if (line.StartsWith(";", StringComparison.Ordinal)
                    || line.StartsWith("//", StringComparison.Ordinal)) continue;

                // "key = value" reads the same as "key value"
                int eq = line.IndexOf('=');
                if (eq >= 0) line = line.Substring(0, eq).Trim() + " " + line.Substring(eq + 1).Trim();

                string[] toks = line.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                if (toks.Length == 0) continue;

                var item = new PresetItem();
                item.Key = toks[0].Trim().TrimStart('{');
                for (int i = 1; i < toks.Length; i++)
                {
                    string v = toks[i].Trim().TrimEnd('}');
                    if (v.Length > 0) item.Values.Add(v);
                }
                if (item.Key.Length > 0) list.Add(item);
            }

            return list;
        }

        /// <summary>
        /// Captures the current document's params as a preset block. This is the step that makes
        /// the editor iterative: load a real shell, read what it has, keep it as the template,
        /// change one thing at a time.
        /// </summary>
        public static string Capture(StuffDocument doc, IEnumerable<string> keys)
        {
            var sb = new StringBuilder();
            if (doc == null || keys == null) return sb.ToString();

            foreach (string key in keys)
            {
                StuffParam p = doc.Find(key);
                if (p == null) continue;
                if (sb.Length > 0) sb.Append(Environment.NewLine);

                var item = new PresetItem();
                item.Key = p.Key;
                for (int i = 0; i < p.Values.Count; i++) item.Values.Add(p.Values[i].Text);
                sb.Append(item.Display());
            }

            return sb.ToString();
        }

        // the params a preset usually moves, in the order a shell reads best
        public static List<string> SuggestedKeys(StuffDocument doc)
        {
            var keys = new List<string>();
            string[] candidates = new string[]
            {
                "caliber", "speed", "projectileDamage", "range", "rechargeTime", "recoveryTime",
                "gravity", "mass", "detonationThickness", "aimRange", "AimingTolerance",
                "ZeroingAccuracy", "SpreadXYRatio", "SpreadPower", "filling", "fireSound", "reloadSound"
            };
            for (int i = 0; i < candidates.Length; i++)
                if (doc != null && doc.Find(candidates[i]) != null) keys.Add(candidates[i]);
            return keys;
        }

        private static bool WriteValues(StuffParam p, List<string> values, List<TextEdit> edits)
        {
            bool changed = false;

            // values map one:one onto the tokens the document has — patch just those
            if (values.Count == p.Values.Count)
            {
                for (int i = 0; i < values.Count; i++)
                {
                    if (values[i] == p.Values[i].Text) continue;
                    AddEdit(edits, p.Values[i].Start, p.Values[i].Length, values[i]);
                    changed = true;
                }
                return changed;
            }

            // the shapes differ (2 tokens -> 3): replace the whole value span in one edit
            int start = p.Values[0].Start;
            int end = p.Values[p.Values.Count - 1].Start + p.Values[p.Values.Count - 1].Length;
            string replacement = string.Join(" ", values.ToArray());
            var current = new List<string>();
            for (int i = 0; i < p.Values.Count; i++) current.Add(p.Values[i].Text);
            if (string.Join(" ", current.ToArray()) == replacement) return false;

            AddEdit(edits, start, end - start, replacement);
            return true;
        }

        private static string BadValue(PresetItem item)
        {
            for (int i = 0; i < item.Values.Count; i++)
            {
                string v = item.Values[i];
                if (v.IndexOf('{') >= 0 || v.IndexOf('}') >= 0 || v.IndexOf('"') >= 0)
                    return "值里不能有花括号或引号：" + v;
            }
            return "";
        }

        private static void InsertBlock(StuffDocument doc, string block, List<TextEdit> edits)
        {
            string text = doc.Text ?? "";
            int close = text.LastIndexOf('}');
            if (close <= 0) return;

            // On its own line, before the line holding the last closing brace.
            int lineStart = text.LastIndexOfAny(new char[] { '\n' }, Math.Max(0, close - 1));
            AddEdit(edits, lineStart < 0 ? close : lineStart + 1, 0, "\t" + block + "\r\n");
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
