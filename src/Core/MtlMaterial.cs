/*
 * Reads and switches the material type declared in MTL text, keeping the texture slot name
 * consistent with it: envmap pairs with a mask slot, bump and simple with a bump slot. Every scan
 * ignores matches that follow an unquoted semicolon on the same line. TypeOf and TypesOf report
 * types, while ToLens and FromLens toggle between envmap and bump. Both toggles go through SetType
 * and RenameSlot, which rewrite the text without touching commented parts.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;

namespace TortaNor.Core
{
    /// <summary>
    /// MTL 的 {material x} 类型识别与切换：envmap 用 mask 槽，bump/simple 用 bump 槽。
    /// 分号之后（引号外）的内容视为注释，不参与判断和改写。
    /// </summary>
    public static class MtlMaterial
    {
        public const string Bump = "bump";
        public const string Simple = "simple";
        public const string Envmap = "envmap";

        /// <summary>
        /// Group 1 is the type word after "{material"; it allows letters, digits and underscore
        /// only, and matching is case-insensitive.
        /// </summary>
        private static readonly Regex MaterialName = new Regex(@"\{\s*material\s+([A-Za-z0-9_]+)", RegexOptions.IgnoreCase | RegexOptions.Compiled);
        /// <summary>
        /// The slot patterns end at the opening quote, so only slots with a quoted value are
        /// renamed.
        /// </summary>
        private static readonly Regex BumpSlot = new Regex(@"\{\s*bump\s+""", RegexOptions.IgnoreCase | RegexOptions.Compiled);
        private static readonly Regex MaskSlot = new Regex(@"\{\s*mask\s+""", RegexOptions.IgnoreCase | RegexOptions.Compiled);

        /// <summary>index 所在行、index 之前是否有引号外的分号。</summary>
        private static bool IsCommented(string text, int index)
        {
            // Index 0 is never commented, because nothing precedes it.
            if (string.IsNullOrEmpty(text) || index <= 0) return false;
            int lineStart = index;
            while (lineStart > 0 && text[lineStart - 1] != '\n') lineStart--;
            bool inQuote = false;
            for (int i = lineStart; i < index; i++)
            {
                char ch = text[i];
                if (ch == '"') inQuote = !inQuote;
                else if (!inQuote && ch == ';') return true;
            }
            return false;
        }

        /// <summary>第一个未注释的材质类型（小写）；没有返回 ""。</summary>
        public static string TypeOf(string text)
        {
            if (string.IsNullOrEmpty(text)) return "";
            foreach (Match m in MaterialName.Matches(text))
            {
                if (IsCommented(text, m.Index)) continue;
                // The type is lower-cased, so {material Bump} yields "bump".
                return m.Groups[1].Value.ToLowerInvariant();
            }
            return "";
        }

        /// <summary>所有未注释的材质类型（小写，去重，按出现顺序）。</summary>
        public static List<string> TypesOf(string text)
        {
            List<string> types = new List<string>();
            if (string.IsNullOrEmpty(text)) return types;
            foreach (Match m in MaterialName.Matches(text))
            {
                if (IsCommented(text, m.Index)) continue;
                string t = m.Groups[1].Value.ToLowerInvariant();
                if (!types.Contains(t)) types.Add(t);
            }
            return types;
        }

        public static bool CanBecomeLens(string text)
        {
            string t = TypeOf(text);
            // Only the first uncommented type decides, so a file with a bump first and other
            // materials later still qualifies.
            return t == Bump || t == Simple;
        }

        public static bool IsLens(string text)
        {
            return TypeOf(text) == Envmap;
        }

        public static string ToLens(string text)
        {
            if (string.IsNullOrEmpty(text) || IsLens(text)) return text;
            string changed = SetType(text, Envmap);
            // SetType already renames bump slots when the target is envmap, so this second pass
            // finds nothing left and returns its input.
            return RenameSlot(changed, BumpSlot, "mask");
        }

        public static string FromLens(string text)
        {
            if (string.IsNullOrEmpty(text) || !IsLens(text)) return text;
            // Mask slots are renamed before the type changes; SetType would also rename them,
            // because the text still contains envmap.
            string changed = RenameSlot(text, MaskSlot, Bump);
            return SetType(changed, Bump);
        }

        /// <summary>把所有未注释的 {material x} 改成 type，并同步 bump/mask 槽名。</summary>
        public static string SetType(string text, string type)
        {
            if (string.IsNullOrEmpty(text) || string.IsNullOrEmpty(type)) return text;
            MatchCollection found = MaterialName.Matches(text);
            if (found.Count == 0) return text;

            bool hadEnvmap = false;
            foreach (Match m in found)
            {
                // hadEnvmap looks at every match, commented ones included, and decides whether
                // mask slots are turned back into bump slots.
                if (string.Equals(m.Groups[1].Value, Envmap, StringComparison.OrdinalIgnoreCase)) hadEnvmap = true;
            }

            string result = text;
            // 从后往前改，前面匹配的位置不受影响
            for (int i = found.Count - 1; i >= 0; i--)
            {
                Match m = found[i];
                // Comment state and positions come from the original text; replacing later matches
                // first keeps the earlier indices valid in result.
                if (IsCommented(text, m.Index)) continue;
                string old = m.Groups[1].Value;
                // A type already equal ignoring case is left as written, so "Envmap" keeps its
                // capitalization.
                if (string.Equals(old, type, StringComparison.OrdinalIgnoreCase)) continue;
                result = result.Substring(0, m.Groups[1].Index) + type + result.Substring(m.Groups[1].Index + old.Length);
            }

            if (type == Envmap)
                result = RenameSlot(result, BumpSlot, "mask");
            else if (hadEnvmap)
                result = RenameSlot(result, MaskSlot, Bump);
            return result;
        }

        /// <summary>把未注释的 {slot "..."} 的槽名换成 newName；没有可换的原样返回。</summary>
        private static string RenameSlot(string text, Regex slot, string newName)
        {
            if (string.IsNullOrEmpty(text)) return text;
            StringBuilder sb = new StringBuilder();
            int copied = 0;
            foreach (Match m in slot.Matches(text))
            {
                if (IsCommented(text, m.Index)) continue;
                // nameStart skips the '{' and any spaces or tabs, and nameEnd stops at whitespace
                // or the quote, so only the slot word changes. Example: { bump "t.dds"} becomes {
                // mask "t.dds"}.
                int nameStart = m.Index + 1;
                while (nameStart < text.Length && (text[nameStart] == ' ' || text[nameStart] == '\t')) nameStart++;
                int nameEnd = nameStart;
                while (nameEnd < text.Length && text[nameEnd] != ' ' && text[nameEnd] != '\t' && text[nameEnd] != '"') nameEnd++;
                sb.Append(text, copied, nameStart - copied);
                sb.Append(newName);
                copied = nameEnd;
            }
            // copied stays 0 only when no uncommented slot matched, and then the original string
            // is returned unchanged.
            if (copied == 0) return text;
            sb.Append(text, copied, text.Length - copied);
            return sb.ToString();
        }
    }
}
