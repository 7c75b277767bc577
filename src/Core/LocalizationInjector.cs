/*
 * Reads and writes a unit's display name in a mod's desc.lng localization table, a text format of
 * braces and quoted strings. The base text comes from the mod's loose localization\desc.lng, else
 * from desc.lng inside the mod's localization.pak, else from the game's localization.pak. Patch
 * decodes that text, edits or removes one '{"id" "name"}' entry with Apply, re-encodes it with the
 * original BOM choice and writes it back. The result goes into the mod's pak only when the base
 * came from there; otherwise a loose file is written, so a base read from the game is copied into
 * the mod with the change.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace TortaNor.Core
{
    /// <summary>
    /// 给一个 MOD 的游戏内显示名去写 <c>localization/desc.lng</c>。
    ///
    /// 游戏读的是本地化表（实测：写在 MOD 描述或 unit.json 顶层的 "name"
    /// 都不生效，MOD 卡片依然显示目录 ID）。键用真实 id 而不是 <c>@ID</c> 别名
    /// ——游戏本地化加载器不做别名展开。
    /// </summary>
    public static class LocalizationInjector
    {
        private const string EntryName = "desc.lng";

        /// <summary>MOD 自己的散文件位置。</summary>
        public static string LoosePath(string modDir)
        {
            // Trailing backslashes are trimmed before combining; an empty mod folder gives an
            // empty path, which ReadBase treats as absent.
            if (string.IsNullOrEmpty(modDir)) return "";
            return Path.Combine(modDir.TrimEnd('\\'), "localization\\desc.lng");
        }

        /// <summary>MOD 自己的 pak（若作者选择整体打成 pak）。</summary>
        public static string PakPath(string modDir)
        {
            if (string.IsNullOrEmpty(modDir)) return "";
            return Path.Combine(modDir.TrimEnd('\\'), "localization.pak");
        }

        /// <summary>
        /// 读出一个 id 当前的显示名；没有条目或无法读取时返回空串。
        /// </summary>
        public static string GetName(string modDir, string gameDir, string unitId)
        {
            string id = (unitId ?? "").Trim();
            if (id.Length == 0) return "";
            try
            {
                bool pak;
                // Uses the same lookup order as Patch, so the name shown is the one a later
                // SetName would edit.
                byte[] basePak = ReadBase(modDir, gameDir, out pak);
                if (basePak == null) return "";
                bool bom; Encoding enc;
                string text = Decode(basePak, out bom, out enc);
                Match m = FindEntry(text, id);
                // Regex.Match returns a failed Match rather than null, and its group value is then
                // empty, so a missing entry also yields an empty string.
                return m == null ? "" : m.Groups[1].Value;
            }
            catch { return ""; }
        }

        /// <summary>
        /// 写入（替换）一个 id 的显示名。<paramref name="name"/> 为空时不新增条目。
        /// 出错时绝不抛出；是否成功与原因由返回值与 <paramref name="error"/> 表达。
        /// </summary>
        public static bool SetName(string modDir, string gameDir, string unitId, string name, out string error)
        {
            return Patch(modDir, gameDir, unitId, name, true, out error);
        }

        /// <summary>
        /// 去掉一个 id 的显示名条目（用于"清除 MOD 信息"）。
        /// </summary>
        public static bool RemoveName(string modDir, string gameDir, string unitId, out string error)
        {
            return Patch(modDir, gameDir, unitId, "", false, out error);
        }

        // ---- 共用补丁流程 ----
        private static bool Patch(string modDir, string gameDir, string unitId, string name, bool set, out string error)
        {
            error = "";
            string id = (unitId ?? "").Trim();
            if (string.IsNullOrEmpty(modDir) || !Directory.Exists(modDir))
            {
                error = Loc.T("rein.noMod");
                return false;
            }
            // Both checks put a localized message in error instead of throwing.
            if (!ReinforcementInjector.ValidId(id))
            {
                error = Loc.T("rein.invalidId", id);
                return false;
            }
            try
            {
                bool pak;
                byte[] basePak = ReadBase(modDir, gameDir, out pak);
                bool bom = false;
                Encoding enc = new UTF8Encoding(false);
                // Decode sets bom and enc from the source bytes; the defaults apply only when
                // there is no base at all.
                string text = basePak == null ? "" : Decode(basePak, out bom, out enc);
                // With no usable desc.lng anywhere, the skeleton is a tags block holding an empty
                // entity block, and Apply inserts the entry above the entity block's closing line.
                if (text.Length == 0)
                {
                    // MOD 与游戏本体都没有可用的 desc.lng：补一份最小可用骨架。
                    text = "{tags\r\n\t{\"entity\"\r\n\t}\r\n}\r\n";
                    bom = false; enc = new UTF8Encoding(false);
                }
                string newText = Apply(text, id, Sanitize(name), set);
                // A removal that changed nothing returns without touching the disk; a set always
                // rewrites, even when the text is identical.
                if (!set && string.Equals(newText, text, StringComparison.Ordinal)) return true;
                byte[] bytes = Encode(newText, bom, enc);
                if (pak)
                {
                    string target = PakPath(modDir);
                    UpdatePak(target, bytes);
                    return true;
                }
                // Also reached when the base came from the game's pak or from the skeleton, so the
                // mod gains its own loose file.
                string loose = LoosePath(modDir);
                ByteUtil.EnsureParentDirectory(loose);
                File.WriteAllBytes(loose, bytes);
                return true;
            }
            catch (Exception ex)
            {
                error = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// 找作者的基础 desc.lng：MOD 自己的散文件/pak 优先，其次游戏本体。
        /// </summary>
        private static byte[] ReadBase(string modDir, string gameDir, out bool inPak)
        {
            inPak = false;
            string loose = LoosePath(modDir);
            // A loose file wins even if the mod's pak also contains desc.lng.
            if (loose.Length > 0 && File.Exists(loose)) return File.ReadAllBytes(loose);
            string pak = PakPath(modDir);
            if (pak.Length > 0 && File.Exists(pak))
            {
                try
                {
                    // HasDesc accepts only a root-level 'desc.lng' entry, with slashes normalised
                    // and case ignored; errors from the mod pak fall through to the game's pak.
                    if (HasDesc(pak)) { inPak = true; return ZipStore.Extract(pak, EntryName); }
                }
                catch { /* 下面再试游戏本体 */ }
            }
            string gamePak = FindGamePak(gameDir);
            if (gamePak.Length > 0)
            {
                try
                {
                    // inPak stays false here, so the edited game text is written as a loose mod
                    // file, never into the game's pak.
                    if (HasDesc(gamePak)) return ZipStore.Extract(gamePak, EntryName);
                }
                catch { }
            }
            return null;
        }

        private static bool HasDesc(string pak)
        {
            List<string> names = ZipStore.List(pak);
            for (int i = 0; i < names.Count; i++)
            {
                if (string.Equals(names[i].Replace('\\', '/'), EntryName, StringComparison.OrdinalIgnoreCase)) return true;
            }
            return false;
        }

        private static string FindGamePak(string gameDir)
        {
            if (string.IsNullOrEmpty(gameDir)) return "";
            // Checks the game folder itself, then its 'resource' subfolder; any filesystem error
            // yields an empty string.
            string p = Path.Combine(gameDir, "localization.pak");
            if (File.Exists(p)) return p;
            try
            {
                string[] cand = Directory.GetFiles(gameDir, "localization.pak", SearchOption.TopDirectoryOnly);
                if (cand.Length > 0) return cand[0];
                string sub = Path.Combine(gameDir, "resource");
                if (Directory.Exists(sub))
                {
                    cand = Directory.GetFiles(sub, "localization.pak", SearchOption.TopDirectoryOnly);
                    if (cand.Length > 0) return cand[0];
                }
            }
            catch { }
            return "";
        }

        /// <summary>
        /// Rebuilds the whole pak: every other entry is extracted into memory in its original
        /// order, desc.lng's data is replaced or appended, and CreateFromEntries writes the full
        /// list back to the same path.
        /// </summary>
        private static void UpdatePak(string pak, byte[] newDesc)
        {
            List<string> names = ZipStore.List(pak);
            List<byte[]> datas = new List<byte[]>();
            bool found = false;
            for (int i = 0; i < names.Count; i++)
            {
                string n = names[i].Replace('\\', '/');
                if (string.Equals(n, EntryName, StringComparison.OrdinalIgnoreCase))
                {
                    datas.Add(newDesc);
                    found = true;
                }
                else datas.Add(ZipStore.Extract(pak, names[i]));
            }
            if (!found)
            {
                names.Add(EntryName);
                datas.Add(newDesc);
            }
            ZipStore.CreateFromEntries(pak, names, datas);
        }

        /// <summary>
        /// 显示名会被嵌入 '"' 包围的字符串：双引号换成单引号，去掉换行/制表符，
        /// 截到合理长度（实测游戏不容忍未解转义的换行）。
        /// </summary>
        private static string Sanitize(string name)
        {
            // Example: ' Heavy\t"Mk2" ' becomes "Heavy 'Mk2'"; an empty or null name gives an
            // empty string.
            string s = (name ?? "").Trim();
            if (s.Length == 0) return "";
            s = s.Replace('\r', ' ').Replace('\n', ' ').Replace('\t', ' ').Replace('"', '\'');
            // Truncation to 120 characters happens before trailing backslashes are stripped, so a
            // cut cannot leave a backslash that would escape the closing quote, which FindClosing
            // treats as escaping the next character.
            if (s.Length > 120) s = s.Substring(0, 120);
            s = s.TrimEnd('\\');
            return s;
        }

        /// <summary>
        /// 在 desc.lng 文本里定位 id 的 "{"id" "name"}" 条目（大小写不敏感）。
        /// 只接受 id 后紧跟字符串值的形态，避免误伤形如 {"id2" ...} 的相邻键。
        /// </summary>
        private static Match FindEntry(string text, string id)
        {
            // For id t1, '{"t1" "Heavy"}' matches with group 1 'Heavy', but '{"t10" "x"}' does
            // not, because the quote must follow the id at once; the value cannot contain '"', and
            // only the first match counts.
            string pat = "\\{\\s*\"" + Regex.Escape(id) + "\"\\s*\"([^\"]*)\"\\s*\\}";
            return Regex.Match(text, pat, RegexOptions.IgnoreCase);
        }

        /// <summary>
        /// 在文本的 tags/entity 块里改一条 "id" "name"：有则原位覆盖，
        /// 没有则插在 entity 块收尾 '}' 所在行之前（与该行同样缩进）。
        /// <paramref name="set"/> 为 false 时只做删除。
        /// </summary>
        private static string Apply(string text, string id, string name, bool set)
        {
            Match m = FindEntry(text, id);
            if (m.Success)
            {
                if (!set) return RemoveLine(text, m.Index, m.Length);
                // Replacement rewrites the entry in canonical form with the caller's id casing and
                // discards the old inner spacing; the text around it is kept unchanged.
                return text.Substring(0, m.Index) + "{\"" + id + "\" \"" + name + "\"}" + text.Substring(m.Index + m.Length);
            }
            // Removing a missing entry, or setting an empty name when no entry exists, changes
            // nothing.
            if (!set || name.Length == 0) return text;
            // 没有条目：插在 entity{ } 的正文里。
            int eStart = FindEntityBlock(text);
            if (eStart < 0)
            {
                // 连 entity 块都没有：在文件末尾补一个 entity 块。
                string nl2 = NewLine(text);
                // The fallback block uses one tab for the entity line and two for the entry,
                // matching the skeleton's layout.
                string block = "\t{\"entity\"" + nl2 + "\t\t{\"" + id + "\" \"" + name + "\"}" + nl2 + "\t}" + nl2;
                Match t = Regex.Match(text, "\\{\\s*\"?tags\"?", RegexOptions.IgnoreCase);
                int tClose = t.Success ? FindClosing(text, t.Index) : -1;
                if (tClose >= 0)
                {
                    int ls = text.LastIndexOf('\n', Math.Max(0, tClose - 1)) + 1;
                    // If only whitespace precedes the tags block's closing brace on its line, the
                    // block goes at the start of that line; otherwise a newline is added and the
                    // block goes directly before the brace.
                    string pre = text.Substring(ls, tClose - ls).Trim().Length == 0 ? "" : nl2;
                    if (pre.Length > 0) ls = tClose;
                    return text.Substring(0, ls) + pre + block + text.Substring(ls);
                }
                string build = text.TrimEnd('\r', '\n') + nl2 + block + "}" + nl2;
                return build;
            }
            int eClose = FindClosing(text, eStart);
            if (eClose < 0) return text;
            // eClose 是 '}'；新条目插在它所在行的行首。
            int lineStart = text.LastIndexOf('\n', Math.Max(0, eClose - 1)) + 1;
            // Indent is copied from the whitespace before the entity block's closing brace; a
            // brace at column zero gets two tabs instead.
            string indent = "\t\t";
            int q = lineStart;
            while (q < eClose && (text[q] == ' ' || text[q] == '\t')) q++;
            if (q > lineStart) indent = text.Substring(lineStart, q - lineStart);
            else indent = "\t\t";
            string nl = NewLine(text);
            // With the skeleton, the closing '}' sits on the line '\t}', so the indent is '\t' and
            // '\t{"id" "name"}' plus the file's newline style is inserted above that line.
            string add = indent + "{\"" + id + "\" \"" + name + "\"}" + nl;
            return text.Substring(0, lineStart) + add + text.Substring(lineStart);
        }

        /// <summary>
        /// Deletes the whole line holding the match, from after the previous '\n' through the
        /// match's line ending (CRLF or LF), so no empty line is left.
        /// </summary>
        private static string RemoveLine(string text, int index, int length)
        {
            int s = index;
            while (s > 0 && text[s - 1] != '\n') s--;
            int e = index + length;
            while (e < text.Length && text[e] != '\n' && text[e] != '\r') e++;
            if (e < text.Length && text[e] == '\r') e++;
            if (e < text.Length && text[e] == '\n') e++;
            return text.Substring(0, s) + text.Substring(e);
        }

        private static int FindEntityBlock(string text)
        {
            // The brace after the name must open a nested block or close an empty one, so a string
            // entry such as '{"entity" "..."}' is not taken for the block.
            Match b = Regex.Match(text, "\\{\\s*\"entity\"\\s*[{}]", RegexOptions.IgnoreCase);
            if (!b.Success) return -1;
            return b.Index;
        }

        /// <summary>
        /// open must point at a '{'. Braces inside quoted strings are ignored, and a backslash
        /// skips the next character; returns the index of the matching '}', or -1 if the text ends
        /// unbalanced.
        /// </summary>
        private static int FindClosing(string text, int open)
        {
            int depth = 0;
            bool inStr = false;
            for (int i = open; i < text.Length; i++)
            {
                char c = text[i];
                if (inStr)
                {
                    if (c == '\\') i++;
                    else if (c == '"') inStr = false;
                    continue;
                }
                if (c == '"') { inStr = true; continue; }
                if (c == '{') depth++;
                else if (c == '}')
                {
                    depth--;
                    if (depth == 0) return i;
                }
            }
            return -1;
        }

        private static string NewLine(string text)
        {
            return text.IndexOf("\r\n", StringComparison.Ordinal) >= 0 ? "\r\n" : "\n";
        }

        private static string Decode(byte[] data, out bool bom, out Encoding enc)
        {
            // Only the UTF-8 BOM is recognised; any other data is decoded as UTF-8 from the first
            // byte.
            bom = data != null && data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF;
            // GetBytes on this encoding does not emit the BOM, so Encode adds it back by hand and
            // the file keeps its original BOM state.
            enc = new UTF8Encoding(bom);
            int off = bom ? 3 : 0;
            return Encoding.UTF8.GetString(data, off, data.Length - off);
        }

        private static byte[] Encode(string text, bool bom, Encoding enc)
        {
            byte[] body = enc.GetBytes(text);
            if (!bom) return body;
            byte[] all = new byte[body.Length + 3];
            all[0] = 0xEF; all[1] = 0xBB; all[2] = 0xBF;
            Array.Copy(body, 0, all, 3, body.Length);
            return all;
        }
    }
}
