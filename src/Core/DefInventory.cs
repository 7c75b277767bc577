/*
 * Finds an inventory extender block in a definition text, the first box block inside it, the item
 * blocks in that box, and its Size and Weight values, recording each as an absolute character
 * offset into the whole text. The static edit methods each call Load on the text they are given,
 * splice new text at the recorded offsets and return a new string. When the target cannot be found
 * they return the input unchanged. Offsets are only valid for the exact text they were parsed
 * from, so every edit reparses first. Inserted lines reuse the text's newline style and nearby
 * indentation.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;

namespace TortaNor.Core
{
    /// <summary>
    /// One item block: Start is the absolute offset of its opening brace, Length runs through the
    /// matching closing brace, and Raw is that exact substring.
    /// </summary>
    public sealed class InventoryItem
    {
        public int Start;
        public int Length;
        public string Raw = "";
    }

    public sealed class DefInventory
    {
        public string Text = "";
        public readonly List<InventoryItem> Items = new List<InventoryItem>();
        public string Size = "";
        public string Weight = "";
        /// <summary>
        /// Size and Weight start offsets stay -1 until found; they point at the captured value text
        /// after the key, not at the braces.
        /// </summary>
        public int SizeStart = -1, SizeLength;
        public int WeightStart = -1, WeightLength;
        /// <summary>
        /// BoxStart is the box's opening brace and BoxEnd is one past its closing brace; both stay
        /// -1 when no box is parsed.
        /// </summary>
        public int BoxStart = -1, BoxEnd = -1;
        /// <summary>
        /// Set as soon as the extender header matches, even if no box follows, so callers also test
        /// BoxEnd.
        /// </summary>
        public bool HasInventory;

        private static readonly Regex ExtenderRx = new Regex(
            "\\{\\s*extender\\s+\"inventory\"", RegexOptions.IgnoreCase | RegexOptions.Compiled);
        /// <summary>
        /// The word boundary keeps longer words such as "boxes" from matching.
        /// </summary>
        private static readonly Regex BoxRx = new Regex(
            "\\{\\s*box\\b", RegexOptions.IgnoreCase | RegexOptions.Compiled);
        private static readonly Regex ItemRx = new Regex(
            "\\{\\s*item\\b", RegexOptions.IgnoreCase | RegexOptions.Compiled);
        /// <summary>
        /// The capture stops at any brace, so a value containing braces does not match at all.
        /// </summary>
        private static readonly Regex SizeRx = new Regex(
            @"\{\s*Size\s+([^{}]*)\}", RegexOptions.IgnoreCase | RegexOptions.Compiled);
        private static readonly Regex WeightRx = new Regex(
            @"\{\s*Weight\s+([^{}]*)\}", RegexOptions.IgnoreCase | RegexOptions.Compiled);

        public static DefInventory Load(string text)
        {
            DefInventory inv = new DefInventory();
            inv.Text = text ?? "";
            inv.Parse();
            return inv;
        }

        private void Parse()
        {
            Match em = ExtenderRx.Match(Text);
            if (!em.Success) return;
            HasInventory = true;
            // Each pattern begins with a brace, so the match index is the opening brace; a result
            // of -1 means the block never closes and fails this check.
            int extBlock = BlockEnd(Text, em.Index);
            if (extBlock <= em.Index) return;

            Match bm = BoxRx.Match(Text, em.Index);
            // A box found after the extender block has closed belongs elsewhere and is ignored.
            if (!bm.Success || bm.Index >= extBlock) return;
            int boxBlock = BlockEnd(Text, bm.Index);
            if (boxBlock <= bm.Index) return;

            BoxStart = bm.Index;
            BoxEnd = boxBlock;
            string boxBody = Text.Substring(bm.Index, boxBlock - bm.Index);

            MatchCollection its = ItemRx.Matches(boxBody);
            for (int i = 0; i < its.Count; i++)
            {
                // Indexes inside boxBody are relative to the box; for a box at 100 and an item at
                // 12 within it, s is 112.
                int s = bm.Index + its[i].Index;
                int e = BlockEnd(Text, s);
                if (e <= s) continue;
                InventoryItem ii = new InventoryItem();
                ii.Start = s; ii.Length = e - s;
                ii.Raw = Text.Substring(s, e - s);
                Items.Add(ii);
            }

            Match sm = SizeRx.Match(boxBody);
            if (sm.Success)
            {
                // Size is trimmed, but the stored range keeps the raw capture; for "{Size 3 }" the
                // range covers "3 ", so a replacement also drops that trailing space.
                Size = sm.Groups[1].Value.Trim();
                SizeStart = bm.Index + sm.Groups[1].Index;
                SizeLength = sm.Groups[1].Length;
            }
            Match wm = WeightRx.Match(boxBody);
            if (wm.Success)
            {
                Weight = wm.Groups[1].Value.Trim();
                WeightStart = bm.Index + wm.Groups[1].Index;
                WeightLength = wm.Groups[1].Length;
            }
        }

        public static string AddItem(string text, string raw)
        {
            DefInventory inv = Load(text);
            // An empty raw string or a missing box leaves the text untouched.
            if (!inv.HasInventory || inv.BoxEnd < 0 || String.IsNullOrEmpty(raw)) return text;
            string nl = inv.NewLine;
            string indent = inv.ItemIndent();
            string insert = indent + raw.Trim() + nl;
            // The item goes on its own line above the Size line, else the Weight line, else the
            // line holding the box's closing brace.
            int at = inv.InsertPoint(nl);
            return text.Substring(0, at) + insert + text.Substring(at);
        }

        public static string ModifyItem(string text, int index, string raw)
        {
            DefInventory inv = Load(text);
            // The index follows document order of the item matches found by Parse.
            if (index < 0 || index >= inv.Items.Count || String.IsNullOrEmpty(raw)) return text;
            InventoryItem it = inv.Items[index];
            List<TextEdit> edits = new List<TextEdit>();
            TextEdit e = new TextEdit();
            // Only the block itself is replaced, so the indentation before it and the line break
            // after it survive.
            e.Start = it.Start; e.Length = it.Length; e.Replacement = raw.Trim();
            edits.Add(e);
            return TextParams.Apply(text, edits);
        }

        public static string RemoveItem(string text, int index)
        {
            DefInventory inv = Load(text);
            if (index < 0 || index >= inv.Items.Count) return text;
            InventoryItem it = inv.Items[index];
            // The cut widens back over spaces and tabs and forward over one line break, so
            // removing "\t{item a}\r\n" leaves no blank line.
            int from = it.Start;
            while (from > 0 && (text[from - 1] == ' ' || text[from - 1] == '\t')) from--;
            int to = it.Start + it.Length;
            if (to < text.Length && text[to] == '\r') to++;
            if (to < text.Length && text[to] == '\n') to++;
            return text.Substring(0, from) + text.Substring(to);
        }

        public static string SetSize(string text, string value)
        {
            return SetBoxValue(text, "Size", value);
        }

        public static string SetWeight(string text, string value)
        {
            return SetBoxValue(text, "Weight", value);
        }

        private static string SetBoxValue(string text, string key, string value)
        {
            DefInventory inv = Load(text);
            if (!inv.HasInventory || inv.BoxEnd < 0 || String.IsNullOrEmpty(value)) return text;
            // The key is compared case-insensitively, and any key other than Size selects the
            // Weight fields.
            int start = String.Equals(key, "Size", StringComparison.OrdinalIgnoreCase) ? inv.SizeStart : inv.WeightStart;
            int len = String.Equals(key, "Size", StringComparison.OrdinalIgnoreCase) ? inv.SizeLength : inv.WeightLength;
            List<TextEdit> edits = new List<TextEdit>();
            // An existing value is replaced in place, keeping the braces and key.
            if (start >= 0)
            {
                TextEdit e = new TextEdit();
                e.Start = start; e.Length = len; e.Replacement = value.Trim();
                edits.Add(e);
                return TextParams.Apply(text, edits);
            }
            string nl = inv.NewLine;
            string childIndent = inv.ChildIndent(nl);
            // A missing key gets a new line one tab deeper than the box line; setting Weight while
            // Size exists inserts it above the Size line.
            string line = childIndent + "{" + key + " " + value.Trim() + "}" + nl;
            int at = inv.InsertPoint(nl);
            return text.Substring(0, at) + line + text.Substring(at);
        }

        private string NewLine
        {
            // A single CRLF anywhere makes every inserted line use CRLF.
            get { return Text.IndexOf("\r\n", StringComparison.Ordinal) >= 0 ? "\r\n" : "\n"; }
        }

        /// <summary>
        /// Copies the first item's leading whitespace; if that item is not first on its line, the
        /// copy is empty and the box-based indent is used instead.
        /// </summary>
        private string ItemIndent()
        {
            if (Items.Count > 0)
            {
                int s = Items[0].Start;
                int ls = s;
                while (ls > 0 && Text[ls - 1] != '\n' && Text[ls - 1] != '\r') ls--;
                StringBuilder sb = new StringBuilder();
                for (int i = ls; i < s; i++)
                    if (Text[i] == ' ' || Text[i] == '\t') sb.Append(Text[i]); else break;
                if (sb.Length > 0) return sb.ToString();
            }
            return ChildIndent(NewLine);
        }

        /// <summary>
        /// Leading spaces and tabs of the box's line plus one tab.
        /// </summary>
        private string ChildIndent(string nl)
        {
            int boxLine = BoxStart;
            int ls = boxLine;
            while (ls > 0 && Text[ls - 1] != '\n' && Text[ls - 1] != '\r') ls--;
            StringBuilder sb = new StringBuilder();
            for (int i = ls; i < boxLine; i++)
                if (Text[i] == ' ' || Text[i] == '\t') sb.Append(Text[i]); else break;
            return sb.ToString() + "\t";
        }

        private int InsertPoint(string nl)
        {
            int after = -1;
            if (SizeStart >= 0) after = LineStartOf(SizeStart);
            else if (WeightStart >= 0) after = LineStartOf(WeightStart);
            if (after >= 0) return after;
            // BoxEnd - 1 is the closing brace, so this is the start of the line it sits on.
            int closing = LineStartOf(BoxEnd - 1);
            return closing;
        }

        private int LineStartOf(int index)
        {
            // Clamped so an index at or past the end still scans back from the last character.
            int p = Math.Min(index, Text.Length);
            while (p > 0 && Text[p - 1] != '\n' && Text[p - 1] != '\r') p--;
            return p;
        }

        /// <summary>
        /// Counts brace depth from openBrace, toggling a quote flag on each double quote so quoted
        /// braces are skipped; for "{a {b} c}" depth goes 1, 2, 1, 0 and returns 9, and it returns
        /// -1 if depth never returns to zero.
        /// </summary>
        private static int BlockEnd(string text, int openBrace)
        {
            int depth = 0;
            bool inStr = false;
            for (int i = openBrace; i < text.Length; i++)
            {
                char c = text[i];
                if (c == '"') { inStr = !inStr; continue; }
                if (inStr) continue;
                if (c == '{') depth++;
                else if (c == '}')
                {
                    depth--;
                    if (depth == 0) return i + 1;
                }
            }
            return -1;
        }
    }
}
