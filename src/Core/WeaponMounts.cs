/*
 * Reads and rewrites the Weaponry section of a brace-structured text format, in which each {place
 * "name"} block holds a required {weapon ...} child and optional quoted or flag children. Parse
 * records each mount's values together with their character offsets in the original text. Apply
 * patches those recorded value spans in place, while ApplyFields rebuilds a single place block so
 * that children can be added or removed. ApplyAll, AddPlace and RemovePlace regenerate, append or
 * cut whole blocks while leaving the surrounding text as it was. Locating searches run on a copy
 * from MaskComments, which has the same length as the input, so offsets found there index the
 * original text directly. Offsets held in a WeaponMount fit only the text Parse read, so after any
 * edit that shifts that text the mounts must be parsed again.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;

namespace TortaNor.Core
{
    public static class WeaponMounts
    {
        /// <summary>
        /// These read patterns are matched against comment-masked text. Each looks for '{',
        /// optional whitespace and a keyword. The quoted ones capture the value without its quotes,
        /// so a group's Index points at the value itself.
        /// </summary>
        private static readonly Regex WeaponryRx = new Regex(@"\{\s*Weaponry\b", RegexOptions.IgnoreCase);
        private static readonly Regex PlaceRx = new Regex(@"\{\s*place\s+""([^""]+)""", RegexOptions.IgnoreCase);
        /// <summary>
        /// Group 1 is the weapon name, group 2 the filling item and group 3 the count, and the
        /// count can only match after a filling. {weapon "mg" filling "belt" 200} yields mg, belt
        /// and 200, while {weapon "mg" filled} yields only mg.
        /// </summary>
        private static readonly Regex WeaponRx = new Regex(@"\{\s*weapon\s+""([^""]+)""(?:\s+filling\s+""([^""]+)""(?:\s+(\d+))?)?", RegexOptions.IgnoreCase);
        /// <summary>
        /// Unlike the other quoted patterns, type accepts an empty value, so {type ""} parses as a
        /// present but empty Type.
        /// </summary>
        private static readonly Regex TypeRx = new Regex(@"\{\s*type\s+""([^""]*)""", RegexOptions.IgnoreCase);
        private static readonly Regex ForesightRx = new Regex(@"\{\s*foresight\s+""([^""]+)""", RegexOptions.IgnoreCase);
        private static readonly Regex GunnerRx = new Regex(@"\{\s*gunner\s+""([^""]+)""", RegexOptions.IgnoreCase);
        private static readonly Regex ChargerRx = new Regex(@"\{\s*charger\s+""([^""]+)""", RegexOptions.IgnoreCase);
        private static readonly Regex BasicRx = new Regex(@"\{\s*basic\s*\}", RegexOptions.IgnoreCase);
        private static readonly Regex RestoreIkRx = new Regex(@"\{\s*RestoreIKAfterAim\s*\}", RegexOptions.IgnoreCase);
        private static readonly Regex LinkBoneRx = new Regex(@"\{\s*LinkBone\s+""([^""]*)""", RegexOptions.IgnoreCase);
        private static readonly Regex LinkAnimRx = new Regex(@"\{\s*LinkAnimation\s+""([^""]*)""", RegexOptions.IgnoreCase);

        // patterns for writing (inserting) the weaponry block
        private static readonly Regex PlaceLineRx = new Regex(@"\r?\n([ \t]*)\{\s*place\b", RegexOptions.IgnoreCase);
        /// <summary>
        /// DetectStyle uses this to take the child indentation from the first known child keyword
        /// line after the Weaponry brace. Group 1 holds that line's leading spaces and tabs.
        /// </summary>
        private static readonly Regex ChildLineRx = new Regex(
            @"\r?\n([ \t]*)\{\s*(?:type|weapon|RestoreIKAfterAim|foresight|gunner|charger|basic|LinkBone|LinkAnimation)\b",
            RegexOptions.IgnoreCase);
        /// <summary>
        /// This is the anchor for ApplyAll's insert path: a new Weaponry block goes on the line
        /// before the first Extension block.
        /// </summary>
        private static readonly Regex ExtensionRx = new Regex(@"\{\s*Extension\b", RegexOptions.IgnoreCase);
        /// <summary>
        /// Captures the leading spaces and tabs, possibly none, of the first line after a line
        /// break whose first non-blank character is '{'.
        /// </summary>
        private static readonly Regex ChildIndentRx = new Regex(
            @"\r?\n([ \t]*)\{",
            RegexOptions.IgnoreCase);

        #region Parsing

        /// <summary>
        /// Only the first Weaponry block is read, and a place without a weapon child is left out of
        /// the result, so list positions need not match the order of places in the text. Null or
        /// empty input, or a Weaponry block with no matching closing brace, gives an empty list.
        /// </summary>
        public static List<WeaponMount> Parse(string text)
        {
            List<WeaponMount> result = new List<WeaponMount>();
            if (string.IsNullOrEmpty(text)) return result;

            // The masked copy has the same length as text, which lets matches in s and
            // FindBlockEnd on text share one set of indexes.
            string s = MaskComments(text);
            Match wm = WeaponryRx.Match(s);
            if (!wm.Success) return result;

            int blockStart = wm.Index;
            int blockEnd = FindBlockEnd(text, blockStart);
            if (blockEnd <= blockStart) return result;

            // Place matches are relative to the Weaponry substring, so blockStart is added back to
            // every index taken from them.
            MatchCollection places = PlaceRx.Matches(s.Substring(blockStart, blockEnd - blockStart));
            for (int i = 0; i < places.Count; i++)
            {
                Match pm = places[i];
                int pStart = blockStart + pm.Index;
                int pEnd = FindBlockEnd(text, pStart);
                if (pEnd <= pStart) continue;

                // Because children are matched on the masked slice, a child commented out with ';'
                // is ignored.
                string block = s.Substring(pStart, pEnd - pStart);

                Match wp = WeaponRx.Match(block);
                if (!wp.Success) continue;

                WeaponMount m = new WeaponMount();
                m.Place = pm.Groups[1].Value;
                m.PlaceStart = pStart;
                m.PlaceEnd = pEnd;

                m.Weapon = wp.Groups[1].Value;
                // Start offsets are absolute positions in text. Apply later uses them to replace
                // just the quoted value.
                m.WeaponStart = pStart + wp.Groups[1].Index;
                m.WeaponLength = wp.Groups[1].Length;

                if (wp.Groups[2].Success)
                {
                    m.Ammo = wp.Groups[2].Value;
                    m.AmmoStart = pStart + wp.Groups[2].Index;
                    m.AmmoLength = wp.Groups[2].Length;
                }
                if (wp.Groups[3].Success)
                {
                    m.Count = wp.Groups[3].Value;
                    m.CountStart = pStart + wp.Groups[3].Index;
                    m.CountLength = wp.Groups[3].Length;
                }
                else if (m.Ammo.Length > 0)
                {
                    // A filling without a count is read as count 1, but no count span is recorded,
                    // so Apply has nothing to overwrite for it. AppendPlace writes a filling only
                    // when both Ammo and Count are set, so this default keeps the filling when the
                    // block is regenerated.
                    m.Count = "1";
                }

                // Each child pattern takes its first match anywhere in the place block, nested
                // blocks included. Type, gunner, charger and the link values keep no offsets, so
                // only weapon, filling, count and foresight can be patched by Apply.
                Match tm = TypeRx.Match(block);
                if (tm.Success) m.Type = tm.Groups[1].Value;

                m.RestoreIk = RestoreIkRx.IsMatch(block);

                Match fm = ForesightRx.Match(block);
                if (fm.Success)
                {
                    m.Foresight = fm.Groups[1].Value;
                    m.ForesightStart = pStart + fm.Groups[1].Index;
                    m.ForesightLength = fm.Groups[1].Length;
                }

                Match gm = GunnerRx.Match(block);
                if (gm.Success) m.Gunner = gm.Groups[1].Value;

                Match cm = ChargerRx.Match(block);
                if (cm.Success) m.Charger = cm.Groups[1].Value;

                Match lb = LinkBoneRx.Match(block);
                if (lb.Success) m.LinkBone = lb.Groups[1].Value;

                Match la = LinkAnimRx.Match(block);
                if (la.Success) m.LinkAnimation = la.Groups[1].Value;
                m.Basic = BasicRx.IsMatch(block);

                result.Add(m);
            }
            return result;
        }
        #endregion

        #region Editing an existing place block

        /// <summary>
        /// Replaces only the quoted values whose spans Parse recorded, handing one edit per span to
        /// TextParams.Apply. A null argument leaves that value as it is, and a value that is absent
        /// from the text cannot be added here. The offsets come from m, so text must be the same
        /// string that was parsed.
        /// </summary>
        public static string Apply(string text, WeaponMount m, string weapon, string ammo, string count, string foresight)
        {
            if (text == null || m == null) return text;
            List<TextEdit> edits = new List<TextEdit>();

            AddEdit(edits, m.WeaponStart, m.WeaponLength, weapon);
            if (m.AmmoStart >= 0) AddEdit(edits, m.AmmoStart, m.AmmoLength, ammo);
            if (m.CountStart >= 0) AddEdit(edits, m.CountStart, m.CountLength, count);
            if (m.ForesightStart >= 0) AddEdit(edits, m.ForesightStart, m.ForesightLength, foresight);

            return TextParams.Apply(text, edits);
        }

        /// <summary>
        /// Same as the six-argument form with foresight null, which leaves the foresight value
        /// unchanged.
        /// </summary>
        public static string Apply(string text, WeaponMount m, string weapon, string ammo, string count)
        {
            return Apply(text, m, weapon, ammo, count, null);
        }

        /// <summary>
        /// Writes the fields of a weaponry mount: weapon, filling,
        /// foresight, gunner, charger, type, basic. Unlike Apply (which only
        /// replaces values that already exist in the text), this inserts a
        /// missing child and removes a line whose value was cleared.
        /// </summary>
        public static string ApplyFields(string text, WeaponMount original, WeaponMount updated)
        {
            // The place must start after index 0 and end inside text; otherwise the text comes
            // back unchanged.
            if (text == null || original == null || updated == null) return text;
            if (original.PlaceStart <= 0 || original.PlaceEnd <= original.PlaceStart
                || original.PlaceEnd > text.Length) return text;

            // All changes below are made to a copy of the original, unmasked place slice. The
            // result replaces that whole span once, at the end.
            string oldBlock = text.Substring(original.PlaceStart, original.PlaceEnd - original.PlaceStart);
            // A single CRLF anywhere in text makes every inserted line use CRLF.
            bool isCrlf = text.IndexOf("\r\n", StringComparison.Ordinal) >= 0;
            string nl = isCrlf ? "\r\n" : "\n";
            string baseIndent = LeadingIndent(text, original.PlaceStart);
            // childIndent comes from the block itself (first child line after the
            // opening line); only without one does it fall back to baseIndent + "\t".
            string childIndent = ChildIndentOf(oldBlock, baseIndent);

            string block = oldBlock;

            // weapon is always present; foresight may be absent
            // and must be able to be both added and removed.
            if (!string.IsNullOrEmpty(updated.Weapon) &&
                !string.Equals(updated.Weapon, original.Weapon, StringComparison.Ordinal))
            {
                // The name is swapped by finding the literal text {weapon "old" with case ignored,
                // so only the first such occurrence in the block changes.
                block = ReplaceFirst(block, "{weapon \"" + original.Weapon + "\"",
                    "{weapon \"" + updated.Weapon + "\"");
            }

            // A non-empty Ammo keeps or creates a filling. An empty Ammo turns an existing filling
            // back into 'filled'.
            if (!string.IsNullOrEmpty(updated.Ammo))
            {
                if (original.AmmoStart >= 0)
                {
                    if (!string.Equals(updated.Ammo, original.Ammo, StringComparison.Ordinal))
                    {
                        block = ReplaceFirst(block, "filling \"" + original.Ammo + "\"",
                            "filling \"" + updated.Ammo + "\"");
                    }
                    if (!string.IsNullOrEmpty(updated.Count) &&
                        !string.Equals(updated.Count, original.Count, StringComparison.Ordinal))
                    {
                        // This runs after the ammo swap, and the pattern accepts any filling
                        // value, so it sees the new item. It rewrites every weapon-filling token
                        // in the block, keeping the whitespace before an existing count or
                        // supplying one space. {weapon "mg" filling "belt"} with Count 50 becomes
                        // {weapon "mg" filling "belt" 50}, and an existing 5 becomes 50.
                        block = Regex.Replace(block,
                            @"(\{\s*weapon\s+""[^""]*""\s+filling\s+""[^""]*"")(?:(\s+)\d+)?",
                            delegate(Match wm) { return wm.Groups[1].Value + (wm.Groups[2].Success ? wm.Groups[2].Value : " ") + updated.Count; },
                            RegexOptions.IgnoreCase);
                    }
                }
                else
                {
                    // Previously "filled" — replace with filling.
                    block = AddFilling(block, updated.Ammo, updated.Count);
                }
            }
            else if (original.AmmoStart >= 0)
            {
                // RemoveFilling drops both the item and its count, leaving {weapon "name" filled}.
                block = RemoveFilling(block);
            }

            // Quoted single-value children: foresight, gunner, charger, type.
            // Missing: insert as a new child line; cleared:
            // remove the line (or inline value).
            block = SetQuotedChild(block, "foresight", original.Foresight, updated.Foresight, nl, childIndent);
            // Each insert made by these calls goes just below the opening line when a child line
            // follows it. So once a child exists, every later insert lands above the earlier ones,
            // and the order of the calls sets the resulting line order.
            block = SetQuotedChild(block, "gunner", original.Gunner, updated.Gunner, nl, childIndent);
            block = SetQuotedChild(block, "charger", original.Charger, updated.Charger, nl, childIndent);
            block = SetQuotedChild(block, "type", original.Type, updated.Type, nl, childIndent);
            block = SetFlag(block, "basic", original.Basic, updated.Basic, nl, childIndent);

            // When nothing changed, the original string is returned and no edit is made.
            if (string.Equals(block, oldBlock, StringComparison.Ordinal))
            {
                return text;
            }

            // The rebuilt block replaces the full original PlaceStart..PlaceEnd span in one edit.
            List<TextEdit> edits = new List<TextEdit>();
            TextEdit e = new TextEdit();
            e.Start = original.PlaceStart;
            e.Length = original.PlaceEnd - original.PlaceStart;
            e.Replacement = block;
            edits.Add(e);
            return TextParams.Apply(text, edits);
        }

        /// <summary>
        /// Case-insensitive literal search that replaces only the first occurrence and returns the
        /// input unchanged when oldValue is absent.
        /// </summary>
        private static string ReplaceFirst(string text, string oldValue, string newValue)
        {
            int i = text.IndexOf(oldValue, StringComparison.OrdinalIgnoreCase);
            if (i < 0) return text;
            return text.Substring(0, i) + newValue + text.Substring(i + oldValue.Length);
        }

        // {weapon "mg" filled} -> {weapon "mg" filling "ammo" <count>}
        private static string AddFilling(string block, string ammo, string count)
        {
            // The suffix is built once; a null or empty count leaves out the number. Item belt
            // with count 100 gives ' filling "belt" 100'.
            string fill = " filling \"" + ammo + "\"";
            if (!string.IsNullOrEmpty(count)) fill += " " + count;
            // The 'filled' form is tried first, so {weapon "mg" filled} becomes {weapon "mg"
            // filling "belt" 100}.
            string result = Regex.Replace(block, @"(\{\s*weapon\s+""[^""]*"")\s+filled\s*\}",
                delegate(Match m) { return m.Groups[1].Value + fill + "}"; }, RegexOptions.IgnoreCase);
            // Only when no 'filled' token was replaced does the second pattern add the filling to
            // a bare {weapon "mg"}. If neither form exists, the block stays the same.
            if (!string.Equals(result, block, StringComparison.Ordinal)) return result;
            return Regex.Replace(block, @"(\{\s*weapon\s+""[^""]*"")\s*\}",
                delegate(Match m) { return m.Groups[1].Value + fill + "}"; }, RegexOptions.IgnoreCase);
        }

        /// <summary>
        /// Turns {weapon "mg" filling "belt" 100} into {weapon "mg" filled}. The count is optional
        /// in the pattern and the closing brace must follow, and every such token in the block is
        /// rewritten.
        /// </summary>
        private static string RemoveFilling(string block)
        {
            return Regex.Replace(block, @"(\{\s*weapon\s+""[^""]*"")\s+filling\s+""[^""]*""(?:\s+\d+)?\s*\}",
                delegate(Match m) { return m.Groups[1].Value + " filled}"; }, RegexOptions.IgnoreCase);
        }

        // Quoted single-value child (foresight/gunner/charger/type): if there is a
        // value and it currently exists — replace its content; if not — insert;
        // if empty and existed — remove.
        private static string SetQuotedChild(string block, string key, string oldValue, string newValue, string nl, string indent)
        {
            // Presence is decided by the parsed value, not by reading the block again.
            bool had = !string.IsNullOrEmpty(oldValue);
            // The new value is trimmed and null counts as empty, so whitespace-only input clears
            // the child.
            string want = newValue == null ? "" : newValue.Trim();
            if (want.Length == 0)
            {
                if (!had) return block;
                // remove preferring the whole line (with indentation)
                string rxLine = @"[ \t]*\{\s*" + key + @"\s+""[^""]*""\}[ \t]*(\r?\n)?";
                // Removes every line that holds {key "..."} along with its indentation and one
                // trailing line break. The closing quote must be followed directly by '}'.
                string cleaned = Regex.Replace(block, rxLine, "", RegexOptions.IgnoreCase);
                if (!string.Equals(cleaned, block, StringComparison.Ordinal)) return cleaned;
                // Inline variant {key "x"} without line break — remove just it.
                return ReplaceFirst(block, "{" + key + " \"" + oldValue + "\"}", "");
            }
            if (had)
            {
                // An existing value is swapped by matching its exact token {key "old"}; the
                // trimmed new value is written in its place.
                string oldToken = "{" + key + " \"" + oldValue + "\"}";
                return ReplaceFirst(block, oldToken, "{" + key + " \"" + want + "\"}");
            }
            // A new child goes through InsertChild using the block's own child indentation.
            string child = "{" + key + " \"" + want + "\"}";
            return InsertChild(block, child, nl, indent);
        }

        /// <summary>
        /// Adds or removes a bare {key} token only when the wanted state differs from the parsed
        /// one. Turning it on while the token is already in the block leaves the block alone.
        /// </summary>
        private static string SetFlag(string block, string key, bool had, bool want, string nl, string indent)
        {
            if (had == want) return block;
            if (want)
            {
                if (Regex.IsMatch(block, @"\{\s*" + key + @"\s*\}", RegexOptions.IgnoreCase)) return block;
                return InsertChild(block, "{" + key + "}", nl, indent);
            }
            // Removal first takes whole lines with their indentation and line break. Only when no
            // such line matched are inline tokens removed.
            string rxLine = @"[ \t]*\{\s*" + key + @"\s*\}[ \t]*(\r?\n)?";
            string cleaned = Regex.Replace(block, rxLine, "", RegexOptions.IgnoreCase);
            if (!string.Equals(cleaned, block, StringComparison.Ordinal)) return cleaned;
            return Regex.Replace(block, @"\{\s*" + key + @"\s*\}", "", RegexOptions.IgnoreCase);
        }

        // Insert a child line right after the mount's first line (block = whole place).
        private static string InsertChild(string block, string child, string nl, string indent)
        {
            // Index of the first line break; the text after it is the mount's second line.
            int openBrace = block.IndexOf('\n');
            if (openBrace >= 0)
            {
                int j = openBrace + 1;
                while (j < block.Length && (block[j] == ' ' || block[j] == '\t')) j++;
                // Is there a child line right after the mount's opening line? — insert
                // before it.
                if (j < block.Length && block[j] == '{')
                {
                    // When the second line starts with '{' after its indentation, the new child
                    // line goes directly above it and keeps that line intact.
                    return block.Substring(0, openBrace + 1) + indent + child + nl
                        + block.Substring(openBrace + 1);
                }
            }
            // Otherwise, insert before the line of the mount's closing brace.
            int lastBrace = block.LastIndexOf('}');
            // With no line break, or no child on the second line, the child goes at the start of
            // the line that holds the last '}'. A block without any '}' is returned unchanged.
            if (lastBrace < 0) return block;
            int lineStart = lastBrace;
            while (lineStart > 0 && block[lineStart - 1] != '\n' && block[lineStart - 1] != '\r') lineStart--;
            return block.Substring(0, lineStart) + indent + child + nl + block.Substring(lineStart);
        }

        /// <summary>
        /// Returns the run of spaces and tabs that begins the line containing index, cut off at
        /// index. A line '\t\t{place' gives two tabs.
        /// </summary>
        private static string LeadingIndent(string text, int index)
        {
            int start = index;
            while (start > 0 && text[start - 1] != '\n' && text[start - 1] != '\r') start--;
            StringBuilder sb = new StringBuilder();
            for (int i = start; i < index; i++)
            {
                char c = text[i];
                if (c != ' ' && c != '\t') break;
                sb.Append(c);
            }
            return sb.ToString();
        }

        // Indentation of the mount's children: leading whitespace of its first
        // "{...}" line after the opening line (" \t{basic}").
        private static string ChildIndentOf(string block, string parentIndent)
        {
            // Needs at least one space or tab before the '{' on the second line. An unindented or
            // non-brace second line falls back to parentIndent plus one tab.
            int nl = block.IndexOf('\n');
            if (nl >= 0)
            {
                int i = nl + 1;
                int ws = i;
                while (i < block.Length && (block[i] == ' ' || block[i] == '\t')) i++;
                if (i < block.Length && block[i] == '{' && i > ws)
                {
                    return block.Substring(ws, i - ws);
                }
            }
            return parentIndent + "\t";
        }

        private static string ChildIndentUnit(string text)
        {
            // Leading whitespace of the first line that opens a brace; a tab if
            // there is none or it is not indented.
            Match m = ChildIndentRx.Match(text);
            if (!m.Success || m.Groups[1].Value.Length <= 0) return "\t";
            return m.Groups[1].Value;
        }
        #endregion

        #region Writing the whole Weaponry block

        /// <summary>
        /// Rewrites the first Weaponry block from mounts, or inserts a new one when there is none.
        /// An empty list gives an empty {Weaponry} block, and null entries are skipped.
        /// </summary>
        public static string ApplyAll(string text, IList<WeaponMount> mounts)
        {
            if (text == null || mounts == null) return text;

            string s = MaskComments(text);
            Match wm = WeaponryRx.Match(s);

            int replaceStart = -1;
            int replaceEnd = -1;
            int weaponryBrace = -1;
            if (wm.Success)
            {
                weaponryBrace = wm.Index;
                // When only whitespace precedes the brace, the replaced range starts at the line
                // start, so the old indentation is dropped and BuildWeaponry's indentation takes
                // its place.
                int lineStart = LineStart(text, weaponryBrace);
                if (text.Substring(lineStart, weaponryBrace - lineStart).Trim().Length == 0)
                    replaceStart = lineStart;
                else
                    replaceStart = weaponryBrace;
                // FindBlockEnd returns one past the closing brace, so the text after it, including
                // the line break, is kept.
                replaceEnd = FindBlockEnd(text, weaponryBrace);
            }

            if (replaceStart >= 0 && replaceEnd > replaceStart)
            {
                // We replace only the Weaponry block and do not touch the rest of
                // the text — the file is returned with the same indentation
                // and formatting as before the changes.
                string ni, pi, ci, di;
                // Here ni receives the line break, pi the Weaponry indentation, ci the place
                // indentation and di the child indentation.
                DetectStyle(text, weaponryBrace, out ni, out pi, out ci, out di);
                string block = BuildWeaponry(mounts, ni, pi, ci, di);
                return text.Substring(0, replaceStart) + block + text.Substring(replaceEnd);
            }

            // Nothing to replace: insert a new block into the root wrapper,
            // using the indentation found in the file.
            string nl = text.IndexOf("\r\n", StringComparison.Ordinal) >= 0 ? "\r\n" : "\n";
            // The first braced line's indentation becomes the Weaponry indentation, with one and
            // two extra tabs for places and children. It can be empty when that line is
            // unindented.
            string indentBase = DetectChildIndent(text);

            // A trailing line break is added because the block is inserted at a line start.
            string newBlock = BuildWeaponry(mounts, nl, indentBase, indentBase + "\t", indentBase + "\t\t") + nl;

            Match extOpen = ExtensionRx.Match(s);
            if (extOpen.Success)
            {
                // Before the line that opens the Extension block.
                int extStart = LineStart(text, extOpen.Index);
                return text.Substring(0, extStart) + newBlock + text.Substring(extStart);
            }

            // No Extension block at all: before the wrapper's closing brace (the last '}').
            int lastBrace = text.LastIndexOf('}');
            if (lastBrace < 0) return text;
            // If the last '}' starts its line, the block goes on the line before it. Otherwise a
            // line break is added first, and the '}' then follows the block's final line break on
            // a line of its own.
            int lineStart2 = LineStart(text, lastBrace);
            if (text.Substring(lineStart2, lastBrace - lineStart2).Trim().Length == 0)
                return text.Substring(0, lineStart2) + newBlock + text.Substring(lineStart2);
            return text.Substring(0, lastBrace) + nl + newBlock + text.Substring(lastBrace);
        }

        /// <summary>
        /// Emits '{Weaponry', one place per non-null mount in list order, and the closing brace
        /// with no trailing line break, so a caller splicing it in keeps whatever followed the old
        /// block.
        /// </summary>
        public static string BuildWeaponry(IList<WeaponMount> mounts, string nl,
                                           string indentWeaponry, string indentPlace, string indentChild)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(indentWeaponry).Append("{Weaponry").Append(nl);
            if (mounts != null)
            {
                for (int i = 0; i < mounts.Count; i++)
                {
                    if (mounts[i] == null) continue;
                    AppendPlace(sb, mounts[i], nl, indentPlace, indentChild);
                }
            }
            sb.Append(indentWeaponry).Append('}');
            return sb.ToString();
        }

        public static string BuildPlace(WeaponMount m, string nl, string indentPlace, string indentChild)
        {
            StringBuilder sb = new StringBuilder();
            AppendPlace(sb, m, nl, indentPlace, indentChild);
            return sb.ToString();
        }

        /// <summary>
        /// Children are written in a fixed order: type, RestoreIKAfterAim, weapon, LinkBone,
        /// LinkAnimation, foresight, gunner, charger, basic. Empty or false ones are left out, so a
        /// regenerated block need not match the original layout.
        /// </summary>
        private static void AppendPlace(StringBuilder sb, WeaponMount m, string nl,
                                        string indentPlace, string indentChild)
        {
            // Only the place name is trimmed; the other values are written as stored.
            string place = (m.Place ?? "").Trim();
            sb.Append(indentPlace).Append("{place \"").Append(place).Append('"').Append(nl);
            if (!string.IsNullOrEmpty(m.Type))
            {
                sb.Append(indentChild).Append("{type \"").Append(m.Type).Append("\"}").Append(nl);
            }
            if (m.RestoreIk)
            {
                sb.Append(indentChild).Append("{RestoreIKAfterAim}").Append(nl);
            }
            // The mount's required child is {weapon "name"}: with ammo and count
            // it gets filling "Item" count, otherwise filled.
            sb.Append(indentChild).Append("{weapon \"").Append(m.Weapon ?? "").Append('"');
            // A filling needs both Ammo and Count; Ammo without a count is written as 'filled',
            // which drops the item.
            if (string.IsNullOrEmpty(m.Ammo) || string.IsNullOrEmpty(m.Count))
            {
                sb.Append(" filled}");
            }
            else
            {
                sb.Append(" filling \"").Append(m.Ammo).Append("\" ").Append(m.Count).Append('}');
            }
            sb.Append(nl);
            if (!string.IsNullOrEmpty(m.LinkBone))
            {
                sb.Append(indentChild).Append("{LinkBone \"").Append(m.LinkBone).Append("\"}").Append(nl);
            }
            if (!string.IsNullOrEmpty(m.LinkAnimation))
            {
                sb.Append(indentChild).Append("{LinkAnimation \"").Append(m.LinkAnimation).Append("\"}").Append(nl);
            }
            if (!string.IsNullOrEmpty(m.Foresight))
            {
                sb.Append(indentChild).Append("{foresight \"").Append(m.Foresight).Append("\"}").Append(nl);
            }
            if (!string.IsNullOrEmpty(m.Gunner))
            {
                sb.Append(indentChild).Append("{gunner \"").Append(m.Gunner).Append("\"}").Append(nl);
            }
            if (!string.IsNullOrEmpty(m.Charger))
            {
                sb.Append(indentChild).Append("{charger \"").Append(m.Charger).Append("\"}").Append(nl);
            }
            if (m.Basic)
            {
                sb.Append(indentChild).Append("{basic}").Append(nl);
            }
            // Each place ends with a line break, which BuildWeaponry relies on to put its closing
            // '}' on its own line.
            sb.Append(indentPlace).Append('}').Append(nl);
        }

        // Adds a place block at the end of the Weaponry block.
        // Rest of the text is untouched — only the weaponry block changes
        // (present: before its closing brace; Weaponry absent: via ApplyAll's insert path).
        public static string AddPlace(string text, WeaponMount m)
        {
            if (text == null || m == null) return text;

            string s = MaskComments(text);
            Match wm = WeaponryRx.Match(s);
            // Without a Weaponry block, the new mount becomes the only entry of a freshly inserted
            // block.
            if (!wm.Success)
            {
                List<WeaponMount> solo = new List<WeaponMount>();
                solo.Add(m);
                return ApplyAll(text, solo);
            }

            int wBrace = wm.Index;
            int wEnd = FindBlockEnd(text, wBrace);
            // An unbalanced Weaponry block leaves the text unchanged.
            if (wEnd <= wBrace) return text;

            // ni = Weaponry's own line indentation, pi = place line indentation (+1 tab if absent), ci = child indentation.
            string nl, ni, pi, ci;
            DetectStyle(text, wBrace, out nl, out ni, out pi, out ci);
            string placeBlock = BuildPlace(m, nl, pi, ci);

            // Insert before the "}" that closes the Weaponry block.
            int before = wEnd - 1;
            // wEnd is one past the closing brace, so before is the brace's own index.
            int lineStart = LineStart(text, before);
            if (text.Substring(lineStart, before - lineStart).Trim().Length == 0)
            {
                // The closing "}" is alone on its line: the new place goes with the
                // pi indentation right at that brace's line start.
                return text.Substring(0, lineStart) + placeBlock + text.Substring(lineStart);
            }
            // The "}" is on a line with something else: before it, a new line, then the place with pi.
            return text.Substring(0, before) + nl + placeBlock + text.Substring(before);
        }

        // Removes one place block. Rest of text untouched — the mount block's
        // textual span (PlaceStart..PlaceEnd) is cut out along with its line's
        // leading indentation and trailing line break.
        public static string RemovePlace(string text, WeaponMount m)
        {
            if (text == null || m == null) return text;
            // These are the same range checks as in ApplyFields; the offsets must come from
            // parsing this exact text.
            if (m.PlaceStart <= 0 || m.PlaceEnd <= m.PlaceStart || m.PlaceEnd > text.Length) return text;

            int cut = m.PlaceStart;
            int lineStart = LineStart(text, cut);
            // Whitespace before the place on its line is removed too, but only when nothing else
            // precedes it.
            if (text.Substring(lineStart, cut - lineStart).Trim().Length == 0) cut = lineStart;

            // Trailing spaces and tabs and one line break (CRLF, LF or a lone CR) are consumed so
            // no blank line is left; "\t{place ...}\r\n" disappears entirely.
            int end = m.PlaceEnd;
            while (end < text.Length && (text[end] == ' ' || text[end] == '\t')) end++;
            if (end < text.Length && text[end] == '\r') end++;
            if (end < text.Length && text[end] == '\n') end++;

            return text.Substring(0, cut) + text.Substring(end);
        }

        /// <summary>
        /// True only when a Weaponry block exists outside comments and its braces balance.
        /// </summary>
        public static bool HasWeaponry(string text)
        {
            if (string.IsNullOrEmpty(text)) return false;
            string s = MaskComments(text);
            Match wm = WeaponryRx.Match(s);
            return wm.Success && FindBlockEnd(text, wm.Index) > wm.Index;
        }

        /// <summary>
        /// Derives the line break and three indent levels from the existing file. i1 is the
        /// Weaponry line's leading whitespace, i2 the indentation of the first {place line at or
        /// after the brace, and i3 that of the first known child line. Both searches run on
        /// unmasked text and may reach past the Weaponry block.
        /// </summary>
        private static void DetectStyle(string text, int blockStart,
            out string nl, out string i1, out string i2, out string i3)
        {
            nl = text.IndexOf("\r\n", StringComparison.Ordinal) >= 0 ? "\r\n" : "\n";
            i1 = LeadingWhitespace(text, blockStart);

            Match place = PlaceLineRx.Match(text, blockStart);
            i2 = place.Success ? place.Groups[1].Value : i1 + "\t";

            Match child = ChildLineRx.Match(text, blockStart);
            // A child indentation no deeper than i2 is rejected in favour of i2 plus a tab. With
            // i2 '\t' and a matched child indent of '\t', the result is '\t\t'.
            i3 = child.Success && child.Groups[1].Value.Length > i2.Length ? child.Groups[1].Value : i2 + "\t";
        }

        // Indentation of the first line that opens a brace (one tab if there is none).
        private static string DetectChildIndent(string text)
        {
            // Returns an empty string when that line is unindented, and a tab only when no braced
            // line follows a line break.
            Match m = ChildIndentRx.Match(text);
            if (!m.Success) return "\t";
            return m.Groups[1].Value;
        }

        /// <summary>
        /// Same collection as LeadingIndent, but the line start comes from LineStart.
        /// </summary>
        private static string LeadingWhitespace(string text, int index)
        {
            int lineStart = LineStart(text, index);
            StringBuilder sb = new StringBuilder();
            for (int i = lineStart; i < index; i++)
            {
                char c = text[i];
                if (c != ' ' && c != '\t') break;
                sb.Append(c);
            }
            return sb.ToString();
        }

        /// <summary>
        /// The index is clamped to the text length. The result is the position just after the
        /// nearest preceding CR or LF, or 0.
        /// </summary>
        private static int LineStart(string text, int index)
        {
            int i = Math.Min(index, text.Length);
            while (i > 0 && text[i - 1] != '\n' && text[i - 1] != '\r') i--;
            return i;
        }
        #endregion

        #region Shared syntax helpers

        /// <summary>
        /// A negative start or a null value adds nothing, which is how callers leave a value
        /// untouched.
        /// </summary>
        private static void AddEdit(List<TextEdit> edits, int start, int length, string value)
        {
            if (start < 0 || value == null) return;
            TextEdit e = new TextEdit();
            e.Start = start;
            e.Length = length;
            e.Replacement = value;
            edits.Add(e);
        }

        /// <summary>
        /// Replaces each ';' outside double quotes, and the rest of its line, with spaces, keeping
        /// the length and line breaks so indexes match text. Each quote toggles string state with
        /// no escape handling, and a ';' inside quotes is kept.
        /// </summary>
        private static string MaskComments(string text)
        {
            char[] chars = text.ToCharArray();
            bool inString = false;
            for (int i = 0; i < chars.Length; i++)
            {
                char c = chars[i];
                if (inString)
                {
                    if (c == '"') inString = false;
                }
                else if (c == '"')
                {
                    inString = true;
                }
                else if (c == ';')
                {
                    while (i < chars.Length && chars[i] != '\n' && chars[i] != '\r')
                    {
                        chars[i] = ' ';
                        i++;
                    }
                }
            }
            return new string(chars);
        }

        // Index just past the '}' matching the '{' at the start
        private static int FindBlockEnd(string text, int start)
        {
            // Counts braces from start, ignoring those inside quoted strings and ';' comments, and
            // returns one past the brace that brings the depth back to zero. For '{a {b} }' from
            // index 0 it returns 8; it returns -1 when the braces never balance.
            int depth = 0;
            bool inString = false;
            bool inComment = false;
            for (int i = start; i < text.Length; i++)
            {
                char c = text[i];
                if (inComment)
                {
                    if (c == '\n' || c == '\r') inComment = false;
                    continue;
                }
                if (inString)
                {
                    if (c == '"') inString = false;
                    continue;
                }
                if (c == '"') { inString = true; continue; }
                if (c == ';') { inComment = true; continue; }
                if (c == '{') depth++;
                else if (c == '}')
                {
                    depth--;
                    if (depth == 0) return i + 1;
                }
            }
            return -1;
        }
        #endregion
    }
}
