/*
 * Indexes the files inside a game's logic pak and clones a reference unit's entry into a mod's
 * copy of one side's units file, and optionally into that side's research .set and bot Lua script.
 * Catalog.Load finds the pak, maps normalized relative paths to pak entry names and collects side
 * names from units_*.set files. LoadSide then resolves the three per-side paths and parses unit
 * entries; Inject, Remove and IsInjected each call it first. Every edit starts from the mod's file
 * if present, else the pak text, drops any earlier line for the new id, clones an anchor line and
 * inserts it after the anchor, so repeating an injection replaces the line instead of duplicating
 * it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace TortaNor.Core
{
    internal static class GohReinforcement
    {
        public sealed class Catalog : IDisposable
        {
            public string GameDir = "";
            public string Error = "";
            public string PakPath = "";
            /// <summary>
            /// UnitsRel, ResearchRel and BotRel are filled by LoadSide and stay empty when no
            /// matching file exists in the pak.
            /// </summary>
            public string UnitsRel = "";
            public string ResearchRel = "";
            public string BotRel = "";
            public readonly List<string> Sides = new List<string>();
            public readonly List<GohUnitOption> Units = new List<GohUnitOption>();
            /// <summary>
            /// Keys are pak names with slashes instead of backslashes and no leading slash,
            /// compared ignoring case; values are the original entry names that GamePak.ReadText
            /// needs. On duplicate keys the first name seen wins.
            /// </summary>
            private readonly Dictionary<string, string> _byRel = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            private GamePak _pak;

            /// <summary>
            /// A Catalog returned by Load is usable only when this is true, because Load reports
            /// failures through Error instead of throwing.
            /// </summary>
            public bool Ok { get { return _pak != null && Error.Length == 0; } }

            /// <summary>
            /// Returns an empty string when the pak is closed, rel is empty or the path is not
            /// indexed. Backslashes are normalized but a leading slash is not trimmed, so rel must
            /// match the stored key form.
            /// </summary>
            public string OfficialText(string rel)
            {
                string pakName;
                if (_pak == null || string.IsNullOrEmpty(rel)) return "";
                if (!_byRel.TryGetValue(rel.Replace('\\', '/'), out pakName)) return "";
                return _pak.ReadText(pakName);
            }

            public bool Has(string rel)
            {
                return rel.Length > 0 && _byRel.ContainsKey(rel.Replace('\\', '/'));
            }

            /// <summary>
            /// Never throws: any failure is stored in Error and the pak is disposed, so callers
            /// check Ok before using the result.
            /// </summary>
            public static Catalog Load(string gameDir)
            {
                Catalog c = new Catalog();
                c.GameDir = gameDir == null ? "" : gameDir;
                try
                {
                    string pak = FindLogicPak(c.GameDir);
                    // A missing pak leaves _pak null, so Ok is false even though no exception
                    // occurred.
                    if (pak.Length == 0) { c.Error = Loc.T("goh.noPak"); return c; }
                    c.PakPath = pak;
                    c._pak = new GamePak(pak);
                    List<string> names = c._pak.Names();
                    int i;
                    for (i = 0; i < names.Count; i++)
                    {
                        string rel = names[i].Replace('\\', '/').TrimStart('/');
                        if (!c._byRel.ContainsKey(rel)) c._byRel[rel] = names[i];
                        if (rel.StartsWith("set/multiplayer/units/", StringComparison.OrdinalIgnoreCase) &&
                            rel.EndsWith(".set", StringComparison.OrdinalIgnoreCase))
                        {
                            string file = rel.Substring(rel.LastIndexOf('/') + 1);
                            if (file.StartsWith("units_", StringComparison.OrdinalIgnoreCase))
                            {
                                // Strips the 6-character "units_" prefix and the 4-character
                                // ".set" suffix, so "units_ger.set" (13 characters) gives
                                // Substring(6, 3) = "ger".
                                string side = file.Substring(6, file.Length - 10);
                                // The same side can appear under several phase folders; the
                                // case-insensitive check keeps one entry per side.
                                if (side.Length > 0 && !HasSide(c.Sides, side)) c.Sides.Add(side);
                            }
                        }
                    }
                    c.Sides.Sort(StringComparer.OrdinalIgnoreCase);
                }
                catch (Exception e)
                {
                    c.Error = e.Message;
                    if (c._pak != null) { c._pak.Dispose(); c._pak = null; }
                }
                return c;
            }

            private static bool HasSide(List<string> list, string side)
            {
                int i;
                for (i = 0; i < list.Count; i++) if (string.Equals(list[i], side, StringComparison.OrdinalIgnoreCase)) return true;
                return false;
            }

            /// <summary>
            /// Clears Units and the three paths on every call, so the catalog holds only the most
            /// recently loaded side. Returns false when no units file is found or it yields no
            /// entries; a missing research or bot file does not fail it.
            /// </summary>
            public bool LoadSide(string side)
            {
                Units.Clear();
                UnitsRel = ResearchRel = BotRel = "";
                if (_pak == null || string.IsNullOrEmpty(side)) return false;
                string s = side.Trim().ToLowerInvariant();
                string[] candidates = new string[]
                {
                    "set/multiplayer/units/conquest/units_" + s + ".set",
                    "set/multiplayer/units/mid/units_" + s + ".set",
                    "set/multiplayer/units/late/units_" + s + ".set",
                    "set/multiplayer/units/units_" + s + ".set"
                };
                int i;
                // Candidates are tried in the order conquest, mid, late, then the root units
                // folder, and the first one present wins.
                for (i = 0; i < candidates.Length && UnitsRel.Length == 0; i++)
                    if (Has(candidates[i])) UnitsRel = candidates[i];
                if (UnitsRel.Length == 0)
                {
                    // Fallback for any other subfolder; if several match, dictionary enumeration
                    // order decides which one is used.
                    foreach (KeyValuePair<string, string> kv in _byRel)
                    {
                        string r = kv.Key;
                        if (r.StartsWith("set/multiplayer/units/", StringComparison.OrdinalIgnoreCase) &&
                            r.EndsWith("/units_" + s + ".set", StringComparison.OrdinalIgnoreCase))
                        { UnitsRel = r; break; }
                    }
                }
                string[] rs = new string[]
                {
                    "set/dynamic_campaign/unit_research_" + s + ".set",
                    "set/dynamic_campaign/unit_research/" + s + ".set"
                };
                for (i = 0; i < rs.Length && ResearchRel.Length == 0; i++) if (Has(rs[i])) ResearchRel = rs[i];
                string[] bot = new string[]
                {
                    "script/multiplayer/units/" + s + "/conquest." + s + ".lua",
                    "script/multiplayer/units/" + s + "/conquest_" + s + ".lua",
                    "script/multiplayer/units/conquest." + s + ".lua"
                };
                for (i = 0; i < bot.Length && BotRel.Length == 0; i++) if (Has(bot[i])) BotRel = bot[i];
                // Without a known bot script name, the first .lua file under the side's script
                // folder, in enumeration order, is used.
                if (BotRel.Length == 0)
                {
                    string pfx = "script/multiplayer/units/" + s + "/";
                    foreach (KeyValuePair<string, string> kv in _byRel)
                    {
                        string r = kv.Key;
                        if (r.StartsWith(pfx, StringComparison.OrdinalIgnoreCase) && r.EndsWith(".lua", StringComparison.OrdinalIgnoreCase))
                        { BotRel = r; break; }
                    }
                }
                if (UnitsRel.Length == 0) return false;
                string text = OfficialText(UnitsRel);
                ParseEntries(text);
                // Included files are parsed after the main file, so entries from the main file win
                // on duplicate ids. Includes of included files are not followed.
                MatchCollection incs = Regex.Matches(text, "\\(include\\s+\"([^\"]+)\"", RegexOptions.IgnoreCase);
                string dir = UnitsRel.Substring(0, UnitsRel.LastIndexOf('/') + 1);
                int k;
                for (k = 0; k < incs.Count; k++)
                {
                    string inc = incs[k].Groups[1].Value.Replace('\\', '/');
                    // An include containing a slash is treated as a pak-root path; a bare file
                    // name is resolved against the units file's own folder.
                    string rel = inc.IndexOf('/') >= 0 ? inc : dir + inc;
                    if (Has(rel)) ParseEntries(OfficialText(rel));
                }
                return Units.Count > 0;
            }

            /// <summary>
            /// An entry is a single line starting with {"id" followed by an opening parenthesis.
            /// The whole line is kept in Text because Inject later uses it as an exact-match anchor
            /// and as the template for the clone.
            /// </summary>
            private void ParseEntries(string text)
            {
                if (string.IsNullOrEmpty(text)) return;
                string[] lines = text.Replace("\r\n", "\n").Split('\n');
                int t;
                for (t = 0; t < lines.Length; t++)
                {
                    Match m = Regex.Match(lines[t], "^\\s*\\{\\s*\"([^\"]+)\"\\s*\\(");
                    if (!m.Success) continue;
                    string id = m.Groups[1].Value;
                    if (HasUnit(id)) continue;
                    GohUnitOption o = new GohUnitOption();
                    o.Id = id;
                    o.Text = lines[t];
                    Match cm = Regex.Match(lines[t], "\\{\\s*cost\\s+(\\d+)", RegexOptions.IgnoreCase);
                    int cv;
                    // Cost is set only when the line contains a "{cost N" group whose digits parse
                    // as an int; otherwise the option keeps its default.
                    if (cm.Success && int.TryParse(cm.Groups[1].Value, out cv)) o.Cost = cv;
                    Units.Add(o);
                }
            }

            private bool HasUnit(string id)
            {
                int i;
                for (i = 0; i < Units.Count; i++) if (string.Equals(Units[i].Id, id, StringComparison.OrdinalIgnoreCase)) return true;
                return false;
            }

            public void Dispose()
            {
                if (_pak != null) { _pak.Dispose(); _pak = null; }
            }
        }

        /// <summary>
        /// Prefers resource\gamelogic.pak, otherwise the first gamelogic*.pak returned by
        /// Directory.GetFiles, whose order is not sorted. Errors while listing are swallowed and
        /// give "".
        /// </summary>
        private static string FindLogicPak(string gameDir)
        {
            if (string.IsNullOrEmpty(gameDir)) return "";
            string p = Path.Combine(gameDir, "resource\\gamelogic.pak");
            if (File.Exists(p)) return p;
            try
            {
                string dir = Path.Combine(gameDir, "resource");
                if (!Directory.Exists(dir)) return "";
                string[] files = Directory.GetFiles(dir, "gamelogic*.pak");
                if (files.Length > 0) return files[0];
            }
            catch { }
            return "";
        }

        /// <summary>
        /// Returns false with error set for a bad catalog, a missing mod folder, an invalid id or a
        /// side without units. A missing research or bot file only adds a warning. Files written
        /// before an exception stay written.
        /// </summary>
        public static bool Inject(string modDir, Catalog cat, GohOptions o, out string error, out List<string> warnings)
        {
            error = "";
            warnings = new List<string>();
            if (cat == null || !cat.Ok) { error = cat == null ? Loc.T("goh.noPak") : cat.Error; return false; }
            if (string.IsNullOrEmpty(modDir) || !Directory.Exists(modDir)) { error = Loc.T("rein.noMod"); return false; }
            string newId = o == null ? "" : (o.UnitId ?? "").Trim();
            if (!ReinforcementInjector.ValidId(newId)) { error = Loc.T("rein.invalidId", newId); return false; }
            string side = (o.Side ?? "").Trim();
            // An empty side falls back to "ger".
            if (side.Length == 0) side = "ger";
            if (!cat.LoadSide(side)) { error = Loc.T("goh.noUnits"); return false; }
            try
            {
                GohUnitOption refUnit = FindReference(cat, o.ReferenceId);
                // An unknown or empty reference id falls back to the first parsed unit.
                if (refUnit == null && cat.Units.Count > 0) refUnit = cat.Units[0];
                if (refUnit == null) { error = Loc.T("goh.noUnits"); return false; }
                string unitsPath = ModPath(modDir, cat.UnitsRel);
                // The mod's existing copy is preferred, so earlier injections into the same file
                // are kept.
                string unitsText = ReadOrOfficial(unitsPath, cat.OfficialText(cat.UnitsRel));
                // Removing the new id first makes re-injection with changed options replace the
                // old line.
                unitsText = RemoveEntry(unitsText, newId, true);
                string newLine = CloneLine(refUnit.Text, refUnit.Id, newId, o.Cost);
                // The anchor text comes from the pak or an included file. If that exact line is
                // not in the mod's text, InsertAfterLine falls back to placing the new line after
                // the last entry line.
                unitsText = InsertAfterLine(unitsText, refUnit.Text, newLine);
                Write(unitsPath, unitsText);
                if (o.AddResearch)
                {
                    if (cat.ResearchRel.Length == 0) warnings.Add(Loc.T("goh.noResearch"));
                    else
                    {
                        string resPath = ModPath(modDir, cat.ResearchRel);
                        string resText = ReadOrOfficial(resPath, cat.OfficialText(cat.ResearchRel));
                        // In non-entry mode, any line starting with "{" that contains the quoted
                        // id is dropped, not only a line where the id comes first.
                        resText = RemoveEntry(resText, newId, false);
                        string resAnchor = FindLineWithId(resText, refUnit.Id);
                        if (resAnchor == null)
                        {
                            string fallback = FindAnyEntryLine(resText);
                            // When the reference unit has no research line, the first entry line
                            // of the file is cloned instead.
                            resAnchor = fallback;
                        }
                        if (resAnchor == null) warnings.Add(Loc.T("goh.noResearch"));
                        else
                        {
                            // The id to replace is the first quoted string on the anchor line,
                            // which may differ from the reference id when the fallback line was
                            // used.
                            string oldRid = QuotedId(resAnchor);
                            if (oldRid.Length == 0) oldRid = refUnit.Id;
                            // A cost of -1 leaves any {cost N} group on the research line
                            // unchanged.
                            string resLine = CloneLine(resAnchor, oldRid, newId, -1);
                            resText = InsertAfterLine(resText, resAnchor, resLine);
                            Write(resPath, resText);
                        }
                    }
                }
                if (o.AddBot)
                {
                    if (cat.BotRel.Length == 0) warnings.Add(Loc.T("goh.noBot"));
                    else
                    {
                        string botPath = ModPath(modDir, cat.BotRel);
                        string botText = ReadOrOfficial(botPath, cat.OfficialText(cat.BotRel));
                        botText = RemoveLuaUnit(botText, newId);
                        string botAnchor = FindLuaUnitLine(botText, refUnit.Id);
                        // An empty id makes FindLuaUnitLine return the first line with any unit =
                        // "..." assignment.
                        if (botAnchor == null) botAnchor = FindLuaUnitLine(botText, "");
                        if (botAnchor == null) warnings.Add(Loc.T("goh.noBot"));
                        else
                        {
                            string oldBid = LuaUnitId(botAnchor);
                            if (oldBid.Length == 0) oldBid = refUnit.Id;
                            string botLine = CloneLuaLine(botAnchor, oldBid, newId);
                            botText = InsertAfterLine(botText, botAnchor, botLine);
                            Write(botPath, botText);
                        }
                    }
                }
                return true;
            }
            catch (Exception e) { error = e.Message; return false; }
        }

        /// <summary>
        /// Returns true with no error when there is nothing to do: no usable catalog, no mod
        /// folder, or a side that cannot be loaded. It returns false only when an exception occurs
        /// during file work.
        /// </summary>
        public static bool Remove(string modDir, Catalog cat, string side, string unitId, out string error)
        {
            error = "";
            if (cat == null || !cat.Ok || string.IsNullOrEmpty(modDir) || !Directory.Exists(modDir)) return true;
            if (!cat.LoadSide(side)) return true;
            try
            {
                RemoveFileText(modDir, cat.UnitsRel, cat, unitId, true);
                RemoveFileText(modDir, cat.ResearchRel, cat, unitId, false);
                RemoveFileText(modDir, cat.BotRel, cat, unitId, false);
                return true;
            }
            catch (Exception e) { error = e.Message; return false; }
        }

        /// <summary>
        /// Skips unresolved paths and files the mod does not override. An unchanged text is not
        /// rewritten. A result equal to the pak text after trimming means only the injected line
        /// differed, so the mod file is deleted instead of being kept as a copy.
        /// </summary>
        private static void RemoveFileText(string modDir, string rel, Catalog cat, string id, bool entryOnly)
        {
            if (rel.Length == 0) return;
            string path = ModPath(modDir, rel);
            if (!File.Exists(path)) return;
            string text = ByteUtil.ToAnsi(File.ReadAllBytes(path));
            string next = rel.EndsWith(".lua", StringComparison.OrdinalIgnoreCase)
                ? RemoveLuaUnit(text, id)
                : RemoveEntry(text, id, entryOnly);
            string official = cat.OfficialText(rel);
            if (next == text) return;
            if (official.Length > 0 && string.Equals(next.Trim(), official.Trim(), StringComparison.Ordinal))
            {
                File.Delete(path);
                return;
            }
            Write(path, next);
        }

        /// <summary>
        /// Checks only the mod's units file and matches any line containing {"id", so an id that
        /// was copied over from the pak text also counts.
        /// </summary>
        public static bool IsInjected(string modDir, Catalog cat, string side, string unitId)
        {
            if (cat == null || string.IsNullOrEmpty(unitId) || string.IsNullOrEmpty(modDir)) return false;
            if (!cat.LoadSide(side)) return false;
            string path = ModPath(modDir, cat.UnitsRel);
            if (!File.Exists(path)) return false;
            try
            {
                string text = ByteUtil.ToAnsi(File.ReadAllBytes(path));
                return FindLineWithId(text, unitId) != null;
            }
            catch { return false; }
        }

        private static GohUnitOption FindReference(Catalog cat, string refId)
        {
            if (string.IsNullOrEmpty(refId)) return null;
            int i;
            for (i = 0; i < cat.Units.Count; i++) if (string.Equals(cat.Units[i].Id, refId, StringComparison.OrdinalIgnoreCase)) return cat.Units[i];
            return null;
        }

        private static string ModPath(string modDir, string rel)
        {
            return Path.Combine(modDir.TrimEnd('\\'), "resource\\" + rel.Replace('/', '\\'));
        }

        /// <summary>
        /// A read failure on an existing file silently falls back to the pak text.
        /// </summary>
        private static string ReadOrOfficial(string path, string official)
        {
            if (File.Exists(path))
            {
                try { return ByteUtil.ToAnsi(File.ReadAllBytes(path)); } catch { }
            }
            return official ?? "";
        }

        /// <summary>
        /// Text is written in ByteUtil.Ansi, matching how ByteUtil.ToAnsi reads it back, and the
        /// parent folder is created first.
        /// </summary>
        private static void Write(string path, string text)
        {
            ByteUtil.EnsureParentDirectory(path);
            File.WriteAllText(path, text, ByteUtil.Ansi);
        }

        /// <summary>
        /// A single CRLF anywhere makes the whole rebuilt text use CRLF, so mixed line endings are
        /// normalized.
        /// </summary>
        private static string NewLine(string text)
        {
            return text.IndexOf("\r\n", StringComparison.Ordinal) >= 0 ? "\r\n" : "\n";
        }

        /// <summary>
        /// The separator is added between kept lines only, so a trailing newline survives: "a\nb\n"
        /// splits into "a", "b", "" and is rebuilt unchanged.
        /// </summary>
        private static string RemoveEntry(string text, string id, bool entryOnly)
        {
            if (string.IsNullOrEmpty(text) || string.IsNullOrEmpty(id)) return text;
            string[] lines = text.Replace("\r\n", "\n").Split('\n');
            StringBuilder sb = new StringBuilder(text.Length);
            string nl = NewLine(text);
            int i;
            for (i = 0; i < lines.Length; i++)
            {
                string line = lines[i];
                // Entry mode needs the quoted id right after an opening brace at line start and
                // then "(" or "{"; other mode is a plain case-insensitive substring test on lines
                // starting with "{".
                bool drop = entryOnly
                    ? Regex.IsMatch(line, "^\\s*\\{\\s*\"" + Regex.Escape(id) + "\"\\s*[({]", RegexOptions.IgnoreCase)
                    : line.IndexOf("\"" + id + "\"", StringComparison.OrdinalIgnoreCase) >= 0 && line.TrimStart().StartsWith("{", StringComparison.Ordinal);
                if (drop) continue;
                sb.Append(line);
                if (i < lines.Length - 1) sb.Append(nl);
            }
            return sb.ToString();
        }

        private static string RemoveLuaUnit(string text, string id)
        {
            if (string.IsNullOrEmpty(text) || string.IsNullOrEmpty(id)) return text;
            string[] lines = text.Replace("\r\n", "\n").Split('\n');
            StringBuilder sb = new StringBuilder(text.Length);
            string nl = NewLine(text);
            int i;
            for (i = 0; i < lines.Length; i++)
            {
                string line = lines[i];
                bool drop = Regex.IsMatch(line, "unit\\s*=\\s*\"" + Regex.Escape(id) + "\"", RegexOptions.IgnoreCase);
                if (drop) continue;
                sb.Append(line);
                if (i < lines.Length - 1) sb.Append(nl);
            }
            return sb.ToString();
        }

        /// <summary>
        /// The match is not anchored to line start, so the first line with {"id" anywhere is
        /// returned.
        /// </summary>
        private static string FindLineWithId(string text, string id)
        {
            if (string.IsNullOrEmpty(text) || string.IsNullOrEmpty(id)) return null;
            string[] lines = text.Replace("\r\n", "\n").Split('\n');
            int i;
            for (i = 0; i < lines.Length; i++)
            {
                if (Regex.IsMatch(lines[i], "\\{\\s*\"" + Regex.Escape(id) + "\"", RegexOptions.IgnoreCase)) return lines[i];
            }
            return null;
        }

        private static string FindAnyEntryLine(string text)
        {
            string[] lines = text.Replace("\r\n", "\n").Split('\n');
            int i;
            for (i = 0; i < lines.Length; i++)
            {
                // Unlike the id searches, this match is case-sensitive and anchored to the start
                // of the line.
                if (Regex.IsMatch(lines[i], "^\\s*\\{\\s*\"[^\"]+\"", RegexOptions.None)) return lines[i];
            }
            return null;
        }

        private static string FindLuaUnitLine(string text, string id)
        {
            string[] lines = text.Replace("\r\n", "\n").Split('\n');
            int i;
            for (i = 0; i < lines.Length; i++)
            {
                if (id.Length > 0)
                {
                    if (Regex.IsMatch(lines[i], "unit\\s*=\\s*\"" + Regex.Escape(id) + "\"", RegexOptions.IgnoreCase)) return lines[i];
                }
                else if (Regex.IsMatch(lines[i], "unit\\s*=\\s*\"[^\"]+\"", RegexOptions.IgnoreCase)) return lines[i];
            }
            return null;
        }

        private static string QuotedId(string line)
        {
            Match m = Regex.Match(line ?? "", "\"([^\"]+)\"");
            return m.Success ? m.Groups[1].Value : "";
        }

        private static string LuaUnitId(string line)
        {
            Match m = Regex.Match(line ?? "", "unit\\s*=\\s*\"([^\"]+)\"", RegexOptions.IgnoreCase);
            return m.Success ? m.Groups[1].Value : "";
        }

        /// <summary>
        /// Replaces the first quoted fromId, ignoring case, or else the first quoted string. It
        /// then rewrites every ("v" "...") value and, when cost is 0 or more, every {cost N}. For
        /// example, {"pz4" ("v" "pz4") {cost 300}} with toId "pz4x" and cost 350 becomes {"pz4x"
        /// ("v" "pz4x") {cost 350}}.
        /// </summary>
        private static string CloneLine(string line, string fromId, string toId, int cost)
        {
            string r = line;
            int q = line.IndexOf("\"" + fromId + "\"", StringComparison.OrdinalIgnoreCase);
            if (q >= 0)
            {
                // Adding 2 to the id length skips both quote characters of the old id.
                r = line.Substring(0, q) + "\"" + toId + "\"" + line.Substring(q + fromId.Length + 2);
            }
            else
            {
                Match m = Regex.Match(line, "\"([^\"]+)\"");
                if (m.Success) r = line.Substring(0, m.Groups[1].Index) + toId + line.Substring(m.Groups[1].Index + m.Groups[1].Length);
            }
            r = Regex.Replace(r, "(\\(\\s*\"v\"\\s*\")[^\"]*\"", "${1}" + toId + "\"", RegexOptions.IgnoreCase);
            if (cost >= 0)
            {
                r = Regex.Replace(r, "\\{\\s*cost\\s+\\d+\\s*\\}", "{cost " + cost.ToString(CultureInfo.InvariantCulture) + "}", RegexOptions.IgnoreCase);
            }
            return r;
        }

        /// <summary>
        /// Keeps the original spacing around "=" through group 1; falls back to replacing the first
        /// unit value, and returns the line unchanged when it has none.
        /// </summary>
        private static string CloneLuaLine(string line, string fromId, string toId)
        {
            if (Regex.IsMatch(line, "unit\\s*=\\s*\"" + Regex.Escape(fromId) + "\"", RegexOptions.IgnoreCase))
            {
                return Regex.Replace(line, "(unit\\s*=\\s*\")" + Regex.Escape(fromId) + "\"", "${1}" + toId + "\"", RegexOptions.IgnoreCase);
            }
            Match m = Regex.Match(line, "unit\\s*=\\s*\"([^\"]+)\"", RegexOptions.IgnoreCase);
            if (!m.Success) return line;
            return line.Substring(0, m.Groups[1].Index) + toId + line.Substring(m.Groups[1].Index + m.Groups[1].Length);
        }

        /// <summary>
        /// Inserts after the first line equal to the anchor, comparing ordinally. Otherwise it
        /// inserts after the last entry line. With no entries, it inserts before a final "}" line
        /// or after the last non-blank line. For empty text the split gives one blank line and the
        /// new line is appended after it.
        /// </summary>
        private static string InsertAfterLine(string text, string anchorLine, string newLine)
        {
            if (text == null) text = "";
            string nl = NewLine(text);
            string[] lines = text.Replace("\r\n", "\n").Split('\n');
            List<string> list = new List<string>(lines);
            int anchor = -1;
            int i;
            for (i = 0; i < list.Count; i++)
            {
                if (string.Equals(list[i], anchorLine, StringComparison.Ordinal)) { anchor = i; break; }
            }
            if (anchor < 0)
            {
                for (i = 0; i < list.Count; i++)
                {
                    if (Regex.IsMatch(list[i], "^\\s*\\{\\s*\"[^\"]+\"\\s*\\(")) anchor = i;
                }
                int lastContent = -1;
                int j;
                for (j = 0; j < list.Count; j++) if (list[j].Trim().Length > 0) lastContent = j;
                if (anchor < 0 && lastContent >= 0 && list[lastContent].Trim() == "}") anchor = lastContent - 1;
                else if (anchor < 0) anchor = lastContent;
            }
            if (anchor < 0) anchor = list.Count - 1;
            if (anchor < 0) anchor = 0;
            // The new line takes the indentation of the anchor line, or of the nearest non-blank
            // line above it, and its own leading whitespace is dropped.
            string indent = "";
            int k;
            for (k = anchor; k >= 0; k--)
            {
                if (list[k].Trim().Length > 0)
                {
                    int p = 0;
                    while (p < list[k].Length && (list[k][p] == ' ' || list[k][p] == '\t')) p++;
                    indent = list[k].Substring(0, p);
                    break;
                }
            }
            list.Insert(anchor + 1, indent + newLine.TrimStart());
            return string.Join(nl, list.ToArray());
        }
    }
}
