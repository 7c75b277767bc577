using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;

namespace TortaNor.Core {
    /// <summary>One replacement in a text: Length characters at Start become Replacement.</summary>
    public sealed class TextEdit {
        public int Start;
        public int Length;
        public string Replacement;
    }

    internal static class TextParams {
        static readonly Regex Param = new Regex(@"\{\s*([A-Za-z_][\w.]*)\s+(-?\d+(?:\.\d+)?)\s*\}");

        /// <summary>
        /// Applies the edits from last to first, so earlier offsets stay valid; a length past the
        /// end is clamped and an edit that overlaps one already applied is skipped.
        /// </summary>
        public static string Apply(string text, List<TextEdit> edits) {
            if (edits.Count == 0) return text;
            edits.Sort(delegate(TextEdit a, TextEdit b) { return b.Start.CompareTo(a.Start); });
            StringBuilder sb = new StringBuilder(text);
            int limit = text.Length + 1;
            for (int i = 0; i < edits.Count; i++) {
                TextEdit e = edits[i];
                if (e.Start < 0 || e.Start > sb.Length) continue;
                int length = e.Length;
                if (e.Start + length > sb.Length) length = sb.Length - e.Start;
                if (limit < e.Start + length) continue;
                sb.Remove(e.Start, length);
                sb.Insert(e.Start, e.Replacement);
                limit = e.Start;
            }
            return sb.ToString();
        }

        /// <summary>Every {Key number} in a block, with offsets relative to the block.</summary>
        public static List<NumericParam> Scan(string block) {
            List<NumericParam> list = new List<NumericParam>();
            foreach (Match m in Param.Matches(block)) {
                Group v = m.Groups[2];
                list.Add(new NumericParam { Key = m.Groups[1].Value, Value = v.Value, ValueStart = v.Index, ValueLength = v.Length });
            }
            return list;
        }
    }
}
