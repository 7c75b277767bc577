using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace TortaNor.Core
{
    // Makes a custom unit buildable for a bot by a direct edit of ai/bot_loader.lua.
    // Brace-matched and layout-preserving; the entry carries its class and unit id,
    // so removal is by unit id alone.
    public static class BotPurchaseInjector
    {
        // The bot file is read and written byte for byte (Latin-1), so what it holds beyond the
        // ASCII this tool writes comes back unchanged.
        internal static readonly Encoding BotFileEncoding = Encoding.GetEncoding(28591);

        // Read back the unit's entry from the mod's copy.
        public static bool TryRead(string modDir, string gameDir, string unitId,
                                     out BotSpawnOptions o)
        {
            o = null;
            string id = (unitId ?? "").Trim();
            if (id.Length == 0) return false;
            GameUnitset gu = GameUnitset.Load(gameDir);
            string path = ModFilePath(modDir, gu);
            if (path.Length == 0 || !File.Exists(path)) return false;
            string t;
            try { t = File.ReadAllText(path, Encoding.ASCII); }
            catch { return false; }
            Match em = Regex.Match(t,
                "\\{[^{}\\r\\n]*unit\\s*=\\s*\"" + Regex.Escape(id) + "\"[^{}\\r\\n]*\\}",
                RegexOptions.IgnoreCase);
            if (!em.Success) return false;
            var r = new BotSpawnOptions();
            r.UnitId = id;
            Match pm = Regex.Match(em.Value, "priority\\s*=\\s*(-?[\\d.]+)",
                                     RegexOptions.IgnoreCase);
            double d;
            if (pm.Success && double.TryParse(pm.Groups[1].Value,
                    NumberStyles.Float, CultureInfo.InvariantCulture, out d))
                r.Priority = d;
            Match cm = Regex.Match(em.Value, "class\\s*=\\s*UnitClass\\.([A-Za-z0-9_]+)",
                                     RegexOptions.IgnoreCase);
            if (cm.Success) r.ClassName = cm.Groups[1].Value;

            string s = BotPurchaseInjector.Skeleton(t);
            int pos = em.Index;
            // Phase: the top-level Purchases entry containing the unit.
            int q = BotPurchaseInjector.IndexOfWord(s, "Purchases", 0);
            if (q >= 0)
            {
                int p = s.IndexOf('{', q);
                if (p >= 0)
                {
                    var ph = BotPurchaseInjector.Children(s, p);
                    for (int k = 0; k < ph.Count && r.PurchaseIndex == 0; k++)
                    {
                        if (pos < ph[k][0] || pos > ph[k][1]) continue;
                        int u = BotPurchaseInjector.IndexOfWord(s, "Units", ph[k][0]);
                        if (u < 0 || u > ph[k][1]) continue;
                        int ub = s.IndexOf('{', u);
                        if (ub < 0 || ub > ph[k][1]) continue;
                        int v = BotPurchaseInjector.MatchBrace(s, ub);
                        if (v < 0) continue;
                        var us = BotPurchaseInjector.Children(s, ub);
                        for (int m = 0; m < us.Count; m++)
                        {
                            if (pos >= us[m][0] && pos <= us[m][1])
                            {
                                r.Side = BotPurchaseInjector.SideFromHead(
                                    BotPurchaseInjector.HeadBefore(t, us[m][0]));
                                r.PurchaseIndex = k + 1;
                                break;
                            }
                        }
                    }
                }
            }
            // No side found in a phase: fall back to the head right before the entry.
            if (r.Side.Length == 0 || r.Side == "rus")
            {
                string hd = BotPurchaseInjector.SideFromHead(
                    BotPurchaseInjector.HeadBefore(t, em.Index));
                if (hd.Length > 0 && r.Side.Length == 0) r.Side = hd;
            }
            if (r.Side.Length == 0) r.Side = "rus";
            o = r; return true;
        }

        private static string SideFromHead(string head)
        {
            string h = (head ?? "").Trim();
            Match m = Regex.Match(h, "\\[\\s*\"([^\"]+)\"\\s*\\]");
            if (m.Success) return m.Groups[1].Value.Trim();
            h = h.TrimEnd('=', ' ', '\t');
            int eq = h.LastIndexOf('=');
            if (eq >= 0) h = h.Substring(eq + 1);
            h = h.Trim().TrimEnd(',', ' ', '\t');
            int sp = h.LastIndexOfAny(new[] { ' ', ',', '{' });
            if (sp >= 0) h = h.Substring(sp + 1);
            return h.Trim();
        }

        public static string ModFilePath(string modDir, GameUnitset u)
        {
            if (string.IsNullOrEmpty(modDir) || u == null || u.BotEntry.Length == 0) return "";
            string rel = u.BotEntry.Replace('/', '\\').TrimStart('\\');
            return Path.Combine(modDir.TrimEnd('\\'), "resource\\" + rel);
        }

        // Does the mod's copy list the unit? False when the copy is absent, which
        // means nothing was injected.
        public static bool IsInjected(string modDir, string gameDir, string unitId)
        {
            if (string.IsNullOrEmpty(unitId)) return false;
            GameUnitset gu = GameUnitset.Load(gameDir);
            string path = ModFilePath(modDir, gu);
            if (path.Length == 0 || !File.Exists(path)) return false;
            try
            {
                string t = File.ReadAllText(path, Encoding.ASCII);
                return HasUnit(t, unitId);
            }
            catch { return false; }
        }

        // `unit = "<id>"` wherever it appears.
        private static bool HasUnit(string text, string id)
        {
            return Regex.IsMatch(text,
                "unit\\s*=\\s*\"" + Regex.Escape(id) + "\"", RegexOptions.IgnoreCase);
        }

        // Remove the unit's entry. Entries are single lines in this table; cut the
        // line plus one comma, preferring the one before it.
        private static string RemoveUnit(string text, string id)
        {
            if (string.IsNullOrEmpty(id)) return text;
            string pat = "\\{[^{}\\r\\n]*unit\\s*=\\s*\"" + Regex.Escape(id) + "\"[^{}\\r\\n]*\\}";
            // entry follows a comma: remove that comma and the line; an entry that
            // had its own comma leaves one comma behind for the next entry
            string r1 = "(,[ \\t]*)(\\r?\\n)[ \\t]*" + pat + "(,?)[ \\t]*(\\r?\\n)?";
            string n = Regex.Replace(text, r1,
                m => (m.Groups[3].Length > 0 ? m.Groups[1].Value : "") + m.Groups[2].Value,
                RegexOptions.IgnoreCase | RegexOptions.Multiline);
            if (!string.Equals(n, text, StringComparison.Ordinal)) return n;
            // entry without a comma before it: its whole line goes
            string r2 = "^[ \\t]*" + pat + ",?[ \\t]*\\r?\\n?";
            n = Regex.Replace(text, r2, "", RegexOptions.IgnoreCase | RegexOptions.Multiline);
            return n;
        }

        // ---- write ----------------------------------------------------------

        // Insert the entry before the closing brace of the `side` table of every
        // selected phase; the preceding character decides whether a comma is needed.
        private static string InsertPurchases(string text, string side, string entry,
                                                 int onlyIndex)
        {
            string s = text;
            string skel = Skeleton(s);
            int q = IndexOfWord(skel, "Purchases", 0);
            if (q < 0) return null;
            int p = skel.IndexOf('{', q);
            if (p < 0) return null;
            int p2 = MatchBrace(skel, p);
            if (p2 < 0) return null;
            var ph = Children(skel, p);
            var hits = new List<int>();     // closing braces to insert before
            for (int k = 0; k < ph.Count; k++)
            {
                int idx = k + 1;
                if (onlyIndex > 0 && idx != onlyIndex) continue;
                int u = IndexOfWord(skel, "Units", ph[k][0]);
                if (u < 0 || u > ph[k][1]) continue;
                int ub = skel.IndexOf('{', u);
                if (ub < 0 || ub > ph[k][1]) continue;
                int v = MatchBrace(skel, ub);
                if (v < 0) continue;
                var uTables = Children(skel, ub);
                for (int m = 0; m < uTables.Count; m++)
                {
                    // the table's key sits right before its brace
                    string hd = HeadBefore(s, uTables[m][0]);
                    if (!SideMatches(hd, side)) continue;
                    hits.Add(uTables[m][1]);
                }
            }
            if (hits.Count == 0) return null;
            string eol = s.IndexOf("\r\n", StringComparison.Ordinal) >= 0 ? "\r\n" : "\n";
            var sb = new StringBuilder(s);
            hits.Sort((a, b) => b.CompareTo(a));
            int lastIns = -1;
            for (int i = 0; i < hits.Count; i++)
            {
                int brace = hits[i];
                if (brace == lastIns) continue;     // merged tables
                lastIns = brace;
                string cur = sb.ToString();
                string sk = Skeleton(cur);
                int before = brace - 1;
                while (before > 0 && (sk[before] == ' ' || sk[before] == '\t'
                        || sk[before] == '\r' || sk[before] == '\n')) before--;
                int lineStart = cur.LastIndexOf('\n', Math.Max(0, brace - 1)) + 1;
                int stop = lineStart;
                while (stop < brace && (cur[stop] == ' ' || cur[stop] == '\t')) stop++;
                string pad = cur.Substring(lineStart, stop - lineStart) + "\t";
                char prev = before >= 0 ? sk[before] : '{';
                // no comma after an opening brace or an existing separator
                string insert = prev == '{' || prev == ',' || prev == ';'
                    ? eol + pad + entry
                    : "," + eol + pad + entry;
                sb.Insert(before + 1, insert);
            }
            return sb.ToString();
        }

        // Does a table's own head (text between the previous separator and its
        // brace) name `side`. Keyed tables are {rus = {...}} or ["rus"] = {...};
        // otherwise the last word of the head decides.
        private static bool SideMatches(string head, string side)
        {
            string h = (head ?? "").Trim().TrimEnd('=', ' ', '\t', ',');
            if (Regex.IsMatch(h, "\\[\\s*\"" + Regex.Escape(side) + "\"\\s*\\]",
                    RegexOptions.IgnoreCase))
                return true;
            return Regex.IsMatch(h, "(^|[,{\\s])" + Regex.Escape(side) + "$",
                                   RegexOptions.IgnoreCase);
        }

        private static string HeadBefore(string text, int open)
        {
            int start = open - 1;
            while (start >= 0 && text[start] != ',' && text[start] != '{'
                    && text[start] != '}' && text[start] != '\n') start--;
            start++;
            return text.Substring(start, Math.Max(0, open - start));
        }

        private static bool ValidClass(string cls)
        {
            if (string.IsNullOrEmpty(cls)) return false;
            for (int i = 0; i < cls.Length; i++)
            {
                char c = cls[i];
                if (c >= 'a' && c <= 'z' || c >= 'A' && c <= 'Z' || c >= '0' && c <= '9'
                        || c == '_')
                    continue;
                return false;
            }
            return true;
        }

        // ---- lua scanning ---------------------------------------------------

        // Blank comments; positions stay comparable with the original.
        internal static string Skeleton(string s)
        {
            char[] c = s.ToCharArray();
            bool str = false, com = false;
            for (int i = 0; i < c.Length; i++)
            {
                char ch = c[i];
                if (com) { if (ch == '\n') com = false; else c[i] = ' '; continue; }
                if (str)
                {
                    if (ch == '\\' && i + 1 < c.Length) { i++; continue; }
                    if (ch == '"') str = false;
                    continue;
                }
                if (ch == '"') { str = true; continue; }
                if (ch == '-' && i + 1 < c.Length && c[i + 1] == '-')
                { c[i] = ' '; c[i + 1] = ' '; com = true; i++; continue; }
            }
            return new string(c);
        }

        // Index of the brace closing the one at `open`.
        internal static int MatchBrace(string skel, int open)
        {
            int depth = 0; bool str = false;
            for (int i = open; i < skel.Length; i++)
            {
                char ch = skel[i];
                if (str) { if (ch == '\\') i++; else if (ch == '"') str = false; continue; }
                if (ch == '"') { str = true; continue; }
                if (ch == '{') depth++;
                else if (ch == '}') { depth--; if (depth == 0) return i; }
            }
            return -1;
        }

        // [openBrace, closeBrace] of each child at depth 2 of the table at `open`.
        internal static List<int[]> Children(string skel, int open)
        {
            var list = new List<int[]>();
            int depth = 0; bool str = false; int startAt = -1;
            for (int i = open; i < skel.Length; i++)
            {
                char ch = skel[i];
                if (str) { if (ch == '\\') i++; else if (ch == '"') str = false; continue; }
                if (ch == '"') { str = true; continue; }
                if (ch == '{')
                {
                    depth++;
                    if (depth == 2) startAt = i;
                }
                else if (ch == '}')
                {
                    if (depth == 2 && startAt >= 0) { list.Add(new[] { startAt, i }); startAt = -1; }
                    depth--;
                    if (depth == 0) break;
                }
            }
            return list;
        }

        private static int IndexOfWord(string skel, string word, int start)
        {
            var m = Regex.Match(skel,
                "\\b" + Regex.Escape(word) + "\\b", RegexOptions.IgnoreCase);
            while (m.Success && m.Index < start) m = m.NextMatch();
            return m.Success ? m.Index : -1;
        }

        private static string GameUnitsetPak(string gameDir)
        {
            string p = Path.Combine(gameDir ?? "", "resource\\gamelogic.pak");
            return File.Exists(p) ? p : "";
        }

        public static bool Inject(string modDir, string gameDir, BotSpawnOptions o, out string error)
        {
            error = "";
            if (string.IsNullOrEmpty(modDir) || !Directory.Exists(modDir)) { error = Loc.T("rein.noMod"); return false; }
            string id = o == null ? "" : (o.UnitId ?? "").Trim();
            if (!ReinforcementInjector.ValidId(id)) { error = Loc.T("rein.invalidId", id); return false; }
            GameUnitset gu = GameUnitset.Load(gameDir);
            if (gu.BotEntry.Length == 0) { error = Loc.T("bot.noScript"); return false; }
            string path = ModFilePath(modDir, gu);
            try
            {
                string t;
                if (File.Exists(path))
                {
                    t = File.ReadAllText(path, BotFileEncoding);
                }
                else
                {
                    // The fallback text first; the pak only when there is none.
                    t = gu.BotText;
                    if (t.Length == 0)
                        t = BotFileEncoding.GetString(ZipStore.Extract(
                            GameUnitsetPak(gameDir), gu.BotEntry));
                    ByteUtil.EnsureParentDirectory(path);
                }
                // one entry per unit: re-injecting replaces.
                t = RemoveUnit(t, id);
                // An index past the known phase count is a phase the game never has.
                if (o.PurchaseIndex > 0 && gu.PurchaseCount > 0 && o.PurchaseIndex > gu.PurchaseCount)
                {
                    error = Loc.T("bot.phaseMissing", o.PurchaseIndex, gu.PurchaseCount);
                    return false;
                }
                string side = o.Side == null ? "" : o.Side.Trim();
                if (side.Length == 0) side = "rus";
                string cls = ValidClass(o.ClassName) ? o.ClassName.Trim() : "Tank";
                // One line, so RemoveUnit can take it back out.
                string entry = "{priority = "
                    + o.Priority.ToString("0.0", CultureInfo.InvariantCulture)
                    + ", class = UnitClass." + cls + ", unit = \"" + id + "\"}";
                string t2 = InsertPurchases(t, side, entry, o.PurchaseIndex);
                if (t2 == null)
                {
                    error = Loc.T("bot.sideMissing", side);
                    return false;
                }
                File.WriteAllText(path, t2, BotFileEncoding);
                return true;
            }
            catch (Exception e) { error = e.Message; return false; }
        }

        public static bool Remove(string modDir, string gameDir, string unitId, out string error)
        {
            error = "";
            GameUnitset gu = GameUnitset.Load(gameDir);
            string path = ModFilePath(modDir, gu);
            if (path.Length == 0 || !File.Exists(path)) return true;
            try
            {
                string t = File.ReadAllText(path, BotFileEncoding);
                string n = RemoveUnit(t, (unitId ?? "").Trim());
                if (!string.Equals(n, t, StringComparison.Ordinal))
                {
                    File.WriteAllText(path, n, BotFileEncoding);
                    t = n;
                }
                // A copy that is back to the fallback text is unchanged game
                // content; delete it.
                if (gu.BotText.Length > 0 && string.Equals(t, gu.BotText, StringComparison.Ordinal))
                    File.Delete(path);
                return true;
            }
            catch (Exception e) { error = e.Message; return false; }
        }
    }
}
