/*
 * Reads a game's gamelogic.pak archive to learn how unit entries are written, then builds new
 * entry lines that match them. Load finds the archive and a host unit set inside it. It reads the
 * template definition to get the parameter names, turns each one-line unit entry into an
 * OfficialEntry, and does the same for files the host includes. It then reads a bot script for
 * class names and a purchase count. The parsed entries, held in _entries and the public lists, are
 * later queried by Pick, SuggestValues and SuggestGroup, and BuildEntry uses those suggestions to
 * write one entry in the same shape ParseEntries reads.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace TortaNor.Core
{
    public sealed class GameUnitset
    {
        /// <summary>
        /// Load sets this to "" rather than null when given null.
        /// </summary>
        public string GameDir = "";
        public string HostEntry = "";
        public string BotEntry = "";
        public string BotText = "";
        /// <summary>
        /// Starts as "v"; ParseTemplate replaces it with the first of v, vs, v0, vo that it finds.
        /// It runs for the host and for each include, so a later file that defines one of these
        /// names overwrites the value.
        /// </summary>
        public string TemplateName = "v";
        /// <summary>
        /// Empty while nothing has failed; otherwise it holds a localized message or the text of a
        /// caught exception.
        /// </summary>
        public string Error = "";
        /// <summary>
        /// Distinct lower-case names of the %params found in the template body, in first-seen
        /// order. BuildEntry writes one name(value) pair per item, in this order.
        /// </summary>
        public readonly List<string> TemplateParams = new List<string>();
        /// <summary>
        /// Sides, Tags, Buttons and Groups collect distinct values from the parsed entries,
        /// compared case-insensitively, and keep the casing and order in which each value was first
        /// seen. BuildEntry falls back to Sides[0] and Buttons[0].
        /// </summary>
        public readonly List<string> Sides = new List<string>();
        public readonly List<string> Tags = new List<string>();
        public readonly List<string> Buttons = new List<string>();
        public readonly List<string> Classes = new List<string>();
        public readonly List<string> Groups = new List<string>();
        /// <summary>
        /// Every entry line that parsed, host file first and then each include in the order its
        /// include form appears.
        /// </summary>
        private readonly List<OfficialEntry> _entries = new List<OfficialEntry>();
        /// <summary>
        /// Stays 0 if no bot script is found; otherwise LoadBot sets it to at least 1.
        /// </summary>
        public int PurchaseCount;
        /// <summary>
        /// Each flag is set once any parsed entry carries that tail, even with an empty value.
        /// BuildEntry uses the flags to decide which tails to append.
        /// </summary>
        public bool HasFore;
        public bool HasResearchStage;
        public bool HasSquadFactor;
        /// <summary>
        /// True only when nothing failed and a template with at least one %param was read.
        /// </summary>
        public bool Ok { get { return Error.Length == 0 && TemplateParams.Count > 0; } }

        /// <summary>
        /// The steps run in a fixed order: archive, host file, template, entries, includes, bot
        /// script. An exception thrown inside the try is stored in Error instead of being rethrown,
        /// so the caller always gets an instance back. Whatever was parsed before the failure is
        /// kept, so check Ok before relying on the result.
        /// </summary>
        public static GameUnitset Load(string gameDir)
        {
            var g = new GameUnitset();
            g.GameDir = gameDir == null ? "" : gameDir;
            try
            {
                // FindPak returns "" when no archive is found, so no exception is needed for the
                // common missing-install case.
                string pak = FindPak(g.GameDir);
                if (pak.Length == 0)
                {
                    g.Error = Loc.T("rein.noGamePak", g.GameDir);
                    return g;
                }
                var names = ZipStore.List(pak);
                string host = FindHost(pak, names);
                if (host.Length == 0)
                {
                    g.Error = Loc.T("rein.noVanillaUnits", "set/multiplayer/units/vehicles.set");
                    return g;
                }
                g.HostEntry = host;
                // Decoding as ASCII turns every byte above 127 into '?'. The parser only looks for
                // ASCII syntax, so that is enough for matching.
                string hostText = Ascii(ZipStore.Extract(pak, host));
                g.ParseTemplate(hostText);
                // An empty forced side means an entry's side comes only from its own s(...)
                // parameter.
                g.ParseEntries(hostText, "");
                g.ParseIncludes(pak, names, host, hostText);
                g.LoadBot(pak, names);
            }
            catch (Exception ex)
            {
                g.Error = ex.Message;
            }
            return g;
        }

        /// <summary>
        /// First tries resource\gamelogic.pak directly, then asks the directory listing for the
        /// same name. Any file-system error here is swallowed and reported as "" so that Load can
        /// set its own message.
        /// </summary>
        private static string FindPak(string gameDir)
        {
            if (string.IsNullOrEmpty(gameDir))
            {
                return "";
            }
            string cand = Path.Combine(gameDir, "resource\\gamelogic.pak");
            if (File.Exists(cand))
            {
                return cand;
            }
            try
            {
                string dir = Path.Combine(gameDir, "resource");
                if (!Directory.Exists(dir))
                {
                    return "";
                }
                string[] files = Directory.GetFiles(dir, "gamelogic.pak");
                if (files.Length > 0)
                {
                    return files[0];
                }
            }
            catch
            {
            }
            return "";
        }

        /// <summary>
        /// Picks the host unit set in three tiers. The first tier is an exact vehicles.set under
        /// set/multiplayer/units/, returned at once even if a looser match was seen earlier. The
        /// second is the first file there whose name starts with "vehicles" and has no "_x", so
        /// vehicles_ger.set wins over vehicles_x1.set. The last is a content scan. The name is
        /// returned as stored, with its original slashes, so it can be passed straight back to
        /// ZipStore.Extract.
        /// </summary>
        private static string FindHost(string pak, List<string> names)
        {
            string fuzzy = "";
            for (int i = 0; i < names.Count; i++)
            {
                string n = names[i].Replace('\\', '/');
                if (!n.StartsWith("set/multiplayer/units/", StringComparison.OrdinalIgnoreCase) ||
                    !n.EndsWith(".set", StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }
                // File name only, the part after the last slash, so folder names do not affect the
                // vehicles test.
                string file = n.Substring(n.LastIndexOf('/') + 1);
                if (string.Equals(file, "vehicles.set", StringComparison.OrdinalIgnoreCase))
                {
                    return names[i];
                }
                if (fuzzy.Length == 0 &&
                    file.StartsWith("vehicles", StringComparison.OrdinalIgnoreCase) &&
                    file.IndexOf("_x", StringComparison.OrdinalIgnoreCase) < 0)
                {
                    fuzzy = names[i];
                }
            }
            if (fuzzy.Length > 0)
            {
                return fuzzy;
            }
            // Fallback: pick the first unit set that defines the template "v"
            int tried = 0;
            // tried counts only unit set files, so other archive entries do not use up the limit
            // of 24 extractions.
            for (int i = 0; i < names.Count && tried < 24; i++)
            {
                string n = names[i].Replace('\\', '/');
                if (!n.StartsWith("set/multiplayer/units/", StringComparison.OrdinalIgnoreCase) ||
                    !n.EndsWith(".set", StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }
                tried++;
                try
                {
                    string t = Ascii(ZipStore.Extract(pak, names[i]));
                    // This is an exact, case-sensitive check with a single space. ParseTemplate's
                    // regex is looser, so a file it would accept can still be skipped here.
                    if (t.IndexOf("(define \"v\"", StringComparison.Ordinal) >= 0)
                    {
                        return names[i];
                    }
                }
                catch
                {
                }
            }
            return "";
        }

        /// <summary>
        /// Each include path that contains a slash is treated as a full archive path. A bare name
        /// is resolved against the host's folder: host set/multiplayer/units/vehicles.set plus
        /// "tanks.set" gives set/multiplayer/units/tanks.set. Includes that are missing or fail to
        /// parse are skipped one by one, so a single bad file does not stop the rest. Only the host
        /// text is scanned for includes; the included files' own include forms are not read.
        /// </summary>
        private void ParseIncludes(string pak, List<string> names, string host, string hostText)
        {
            // baseDir keeps its trailing slash so a bare include name can be appended directly.
            string baseDir = host.Replace('\\', '/');
            baseDir = baseDir.Substring(0, baseDir.LastIndexOf('/') + 1);
            MatchCollection includes = Regex.Matches(hostText, "\\(include\\s+\"([^\"]+)\"\\)", RegexOptions.IgnoreCase);
            for (int i = 0; i < includes.Count; i++)
            {
                string inc = includes[i].Groups[1].Value.Replace('\\', '/');
                string wanted = inc.IndexOf('/') >= 0 ? inc : baseDir + inc;
                string entry = FindEntry(names, wanted);
                if (entry.Length == 0)
                {
                    continue;
                }
                try
                {
                    string text = Ascii(ZipStore.Extract(pak, entry));
                    ParseTemplate(text);
                    ParseEntries(text, "");
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Searches every folder under script/multiplayer/. It stops at the first exact
        /// bot.data.lua; otherwise it keeps the first name that starts with "bot.data" and ends in
        /// ".lua". If nothing matches, it returns early, leaving BotText empty and PurchaseCount at
        /// 0.
        /// </summary>
        private void LoadBot(string pak, List<string> names)
        {
            string preferred = "";
            string fallback = "";
            for (int i = 0; i < names.Count; i++)
            {
                string n = names[i].Replace('\\', '/');
                if (!n.StartsWith("script/multiplayer/", StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }
                string file = n.Substring(n.LastIndexOf('/') + 1);
                if (!file.StartsWith("bot.data", StringComparison.OrdinalIgnoreCase) ||
                    !file.EndsWith(".lua", StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }
                if (string.Equals(file, "bot.data.lua", StringComparison.OrdinalIgnoreCase))
                {
                    preferred = names[i];
                    break;
                }
                if (fallback.Length == 0)
                {
                    fallback = names[i];
                }
            }
            BotEntry = preferred.Length > 0 ? preferred : fallback;
            if (BotEntry.Length == 0)
            {
                return;
            }
            try
            {
                // Uses the encoding exposed by BotPurchaseInjector rather than ASCII. If
                // extraction fails, parsing continues on empty text.
                BotText = BotPurchaseInjector.BotFileEncoding.GetString(ZipStore.Extract(pak, BotEntry));
            }
            catch
            {
                BotText = "";
            }
            // Only the first UnitClass = { ... } block is read, and [^}]* means the block ends at
            // its first closing brace. From "UnitClass = { Tank = 1, Vehicle = 2 }" it takes Tank
            // and Vehicle.
            Match uc = Regex.Match(BotText, "UnitClass\\s*=\\s*\\{([^}]*)\\}", RegexOptions.IgnoreCase);
            if (uc.Success)
            {
                MatchCollection names2 = Regex.Matches(uc.Groups[1].Value, "([A-Za-z_][A-Za-z0-9_]*)\\s*=");
                for (int i = 0; i < names2.Count; i++)
                {
                    AddUnique(Classes, names2[i].Groups[1].Value);
                }
            }
            // Fallback when no block gave any names: collect UnitClass.Name references from
            // anywhere in the script.
            if (Classes.Count == 0)
            {
                MatchCollection names3 = Regex.Matches(BotText, "UnitClass\\.([A-Za-z_][A-Za-z0-9_]*)");
                for (int i = 0; i < names3.Count; i++)
                {
                    AddUnique(Classes, names3[i].Groups[1].Value);
                }
            }
            // Prefers counting "Repeat =" assignments, then counting "-- purchase" comments, and
            // finally defaults to 8. Empty BotText therefore still ends up at 8.
            int rep = Regex.Matches(BotText, "\\bRepeat\\s*=", RegexOptions.IgnoreCase).Count;
            if (rep > 0)
            {
                PurchaseCount = rep;
            }
            else
            {
                int com = Regex.Matches(BotText, "--\\s*purchase\\b", RegexOptions.IgnoreCase).Count;
                PurchaseCount = com > 0 ? com : 8;
            }
        }

        /// <summary>
        /// Tries v, vs, v0 and vo in that order. The first name that matches anywhere wins,
        /// regardless of where it sits in the text. The closing quote in the pattern stops "v" from
        /// matching a definition named "vs". If the parentheses never balance, TemplateName is
        /// still changed but no params are added.
        /// </summary>
        private void ParseTemplate(string text)
        {
            int pos = -1;
            string[] names = new string[] { "v", "vs", "v0", "vo" };
            for (int n = 0; n < names.Length; n++)
            {
                string name = names[n];
                Match m = Regex.Match(text, "\\(define\\s+\"" + Regex.Escape(name) + "\"", RegexOptions.IgnoreCase);
                if (m.Success)
                {
                    pos = m.Index;
                    TemplateName = name;
                    break;
                }
            }
            if (pos < 0)
            {
                return;
            }
            int end = MatchParen(text, pos);
            if (end < 0)
            {
                return;
            }
            string body = text.Substring(pos, end - pos + 1);
            // Collects every %name token inside the define. For example, a body containing %c, %s
            // and %C yields c and s, because names are lower-cased before the duplicate check.
            MatchCollection pars = Regex.Matches(body, "%([A-Za-z0-9_]+)");
            for (int i = 0; i < pars.Count; i++)
            {
                AddUnique(TemplateParams, pars[i].Groups[1].Value.ToLowerInvariant());
            }
        }

        /// <summary>
        /// Works line by line, so an entry must sit whole on one line in the form {"id" ("template"
        /// ...). Lines whose first non-blank character is ';' are skipped. The quick {" test skips
        /// most other lines before the regex runs.
        /// </summary>
        private void ParseEntries(string text, string forcedSide)
        {
            string normalised = text.Replace("\r\n", "\n");
            foreach (string raw in normalised.Split(new char[] { '\n' }))
            {
                if (raw.IndexOf("{\"", StringComparison.Ordinal) < 0 ||
                    raw.TrimStart().StartsWith(";", StringComparison.Ordinal))
                {
                    continue;
                }
                Match head = Regex.Match(raw, "^\\s*\\{\"([^\"]+)\"\\s+\\(\\s*\"([^\"]+)\"(.*)$");
                if (!head.Success)
                {
                    continue;
                }
                // Group 3 is everything after the template name: the parameters and then the {key
                // value} tails.
                string line = head.Groups[3].Value;
                OfficialEntry e = new OfficialEntry();
                e.Id = head.Groups[1].Value;
                e.Template = head.Groups[2].Value;
                e.Side = forcedSide;
                // A parameter is name(value) where the value holds no parentheses, so a parameter
                // with nested parentheses is not captured. Names are matched case-insensitively.
                // Unparsable cp or cw values become -1, the same as absent.
                MatchCollection pars = Regex.Matches(line, "([A-Za-z_][A-Za-z0-9_]*)\\s*\\(([^()]*)\\)");
                for (int i = 0; i < pars.Count; i++)
                {
                    string k = pars[i].Groups[1].Value.ToLowerInvariant();
                    string v = pars[i].Groups[2].Value.Trim();
                    // An s(...) parameter overrides forcedSide.
                    if (k == "s") e.Side = v;
                    else if (k == "t") e.Tags = v;
                    else if (k == "g") e.Group = v;
                    else if (k == "b") e.Button = v;
                    else if (k == "c") e.Charge = v;
                    else if (k == "cd") e.Cd = v;
                    else if (k == "ci") e.Ci = v;
                    else if (k == "cp") e.Cp = Int(v);
                    else if (k == "cw") e.Cw = Int(v);
                }
                // Tails are {key value} pairs. research_stage and squad_cost_factor only raise
                // their flags; their values are not stored.
                MatchCollection tails = Regex.Matches(line, "\\{\\s*([A-Za-z_][A-Za-z0-9_]*)\\s+([^}]*)\\}");
                for (int i = 0; i < tails.Count; i++)
                {
                    string k = tails[i].Groups[1].Value.ToLowerInvariant();
                    string v = tails[i].Groups[2].Value.Trim();
                    if (k == "level") e.Level = Int(v);
                    else if (k == "cost") e.Cost = Int(v);
                    else if (k == "fore") { e.Fore = v; HasFore = true; }
                    else if (k == "research_stage") { HasResearchStage = true; }
                    else if (k == "squad_cost_factor") { HasSquadFactor = true; }
                }
                if (e.Side.Length > 0) AddUnique(Sides, e.Side);
                if (e.Button.Length > 0) AddUnique(Buttons, e.Button);
                if (e.Group.Length > 0) AddUnique(Groups, e.Group);
                // Tag words "all" and any word starting with a digit are left out of Tags. For
                // example, t(all 2 heavy) adds only "heavy".
                if (e.Tags.Length > 0)
                {
                    string[] parts = e.Tags.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                    for (int i = 0; i < parts.Length; i++)
                    {
                        if (string.Equals(parts[i], "all", StringComparison.OrdinalIgnoreCase))
                        {
                            continue;
                        }
                        if (parts[i].Length > 0 && char.IsDigit(parts[i][0]))
                        {
                            continue;
                        }
                        AddUnique(Tags, parts[i]);
                    }
                }
                _entries.Add(e);
            }
        }

        /// <summary>
        /// Each value is the most common one among the entries Pick returns. Defaults apply
        /// afterwards: fore "1.0", cp 15 and cw 0. charge becomes "0" only when both c and cd are
        /// missing. cd and ci may stay empty; BuildEntry then writes 900 and 300.
        /// </summary>
        public void SuggestValues(string side, string tag, string button,
            out string charge, out string cd, out string ci, out int cp, out int cw, out string fore)
        {
            List<OfficialEntry> pick = Pick(side, tag, button);
            charge = ModeText(pick, true, "c");
            cd = ModeText(pick, true, "cd");
            ci = ModeText(pick, true, "ci");
            cp = ModeInt(pick, true, "cp");
            cw = ModeInt(pick, true, "cw");
            fore = ModeText(pick, false, "fore");
            if (fore.Length == 0)
            {
                fore = "1.0";
            }
            if (charge.Length == 0 && cd.Length == 0)
            {
                charge = "0";
            }
            if (cp < 0)
            {
                cp = 15;
            }
            if (cw < 0)
            {
                cw = 0;
            }
        }

        /// <summary>
        /// Counts the leading letters of each picked group and chooses the most common prefix; ties
        /// go to whichever the dictionary enumerates first. It then returns that prefix followed by
        /// one more than the highest number already used.
        /// </summary>
        public string SuggestGroup(string side, string button)
        {
            List<OfficialEntry> pick = Pick(side, "", button);
            string letter = "";
            Dictionary<string, int> alpha = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
            for (int i = 0; i < pick.Count; i++)
            {
                string g = pick[i].Group;
                if (g.Length == 0)
                {
                    continue;
                }
                string a = AlphaPrefix(g);
                if (a.Length == 0)
                {
                    continue;
                }
                if (!alpha.ContainsKey(a)) { alpha[a] = 0; }
                alpha[a] = alpha[a] + 1;
            }
            int best = 0;
            foreach (KeyValuePair<string, int> kv in alpha)
            {
                if (kv.Value > best)
                {
                    best = kv.Value;
                    letter = kv.Key;
                }
            }
            // With no letter prefix to copy, a button vN gives lane N-1 and letter 'b'+lane. So v1
            // gives "b", v3 gives "d", and anything else uses lane 2, which is "d".
            if (letter.Length == 0)
            {
                int lane = 2;
                if (button != null && button.Length == 2 && button[0] == 'v' &&
                    button[1] >= '1' && button[1] <= '9')
                {
                    lane = button[1] - '1';
                }
                letter = ((char)('b' + lane)).ToString();
            }
            // Groups d1, d4 and dx give max 4 and the result "d5". A group such as "de2" also
            // starts with "d", but NumSuffix sees 'e' first and counts it as 0.
            int max = 0;
            for (int i = 0; i < pick.Count; i++)
            {
                string g = pick[i].Group;
                if (!g.StartsWith(letter, StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }
                int num = NumSuffix(g, letter.Length);
                if (num > max)
                {
                    max = num;
                }
            }
            return letter + (max + 1).ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Empty or null criteria are ignored, and every comparison is case-insensitive. If nothing
        /// matches, the button filter is dropped first, then the tag filter; the side filter is
        /// never dropped. For side ger, tag heavy and button v5 with no match, it retries with ger
        /// and heavy, then with ger alone. A side that matches nothing gives an empty list.
        /// </summary>
        private List<OfficialEntry> Pick(string side, string tag, string button)
        {
            List<OfficialEntry> outList = new List<OfficialEntry>();
            for (int i = 0; i < _entries.Count; i++)
            {
                OfficialEntry e = _entries[i];
                if (side != null && side.Length > 0 && !string.Equals(e.Side, side, StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }
                if (tag != null && tag.Length > 0 && !HasTag(e, tag))
                {
                    continue;
                }
                if (button != null && button.Length > 0 && !string.Equals(e.Button, button, StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }
                outList.Add(e);
            }
            if (outList.Count > 0)
            {
                return outList;
            }
            if (button != null && button.Length > 0)
            {
                return Pick(side, tag, "");
            }
            if (tag != null && tag.Length > 0)
            {
                return Pick(side, "", "");
            }
            return outList;
        }

        private static bool HasTag(OfficialEntry e, string tag)
        {
            // Whole-word match within the whitespace-separated tag list, so "heavy" does not match
            // "sheavy".
            string[] parts = (e.Tags ?? "").Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < parts.Length; i++)
            {
                if (string.Equals(parts[i], tag, StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Counts non-empty values case-insensitively. Ties go to the value that first reached the
        /// top count. For example, values 30, 60, 60, 30 return 60: its count of 2 came first, and
        /// the later 30 only equals it. Returns "" when no entry has a value.
        /// </summary>
        private static string ModeText(List<OfficialEntry> list, bool param, string key)
        {
            Dictionary<string, int> counts = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
            string best = "";
            int bestCount = 0;
            for (int i = 0; i < list.Count; i++)
            {
                string v = param ? Param(list[i], key) : Tail(list[i], key);
                if (v.Length == 0)
                {
                    continue;
                }
                if (!counts.ContainsKey(v)) { counts[v] = 0; }
                counts[v] = counts[v] + 1;
                if (counts[v] > bestCount)
                {
                    bestCount = counts[v];
                    best = v;
                }
            }
            return best;
        }

        /// <summary>
        /// Negative values are skipped because -1 marks a missing or unparsable number. Returns -1
        /// when no entry has a value, which SuggestValues replaces with its defaults.
        /// </summary>
        private static int ModeInt(List<OfficialEntry> list, bool param, string key)
        {
            Dictionary<int, int> counts = new Dictionary<int, int>();
            int best = -1;
            int bestCount = 0;
            for (int i = 0; i < list.Count; i++)
            {
                int v = param ? ParamInt(list[i], key) : TailInt(list[i], key);
                if (v < 0)
                {
                    continue;
                }
                if (!counts.ContainsKey(v)) { counts[v] = 0; }
                counts[v] = counts[v] + 1;
                if (counts[v] > bestCount)
                {
                    bestCount = counts[v];
                    best = v;
                }
            }
            return best;
        }

        /// <summary>
        /// Param, ParamInt, Tail and TailInt map a key to an OfficialEntry field. An unknown key
        /// gives "" or -1, which the mode counters skip.
        /// </summary>
        private static string Param(OfficialEntry e, string key)
        {
            if (key == "c") return e.Charge;
            if (key == "cd") return e.Cd;
            if (key == "ci") return e.Ci;
            return "";
        }

        private static int ParamInt(OfficialEntry e, string key)
        {
            if (key == "cp") return e.Cp;
            if (key == "cw") return e.Cw;
            return -1;
        }

        private static string Tail(OfficialEntry e, string key)
        {
            if (key == "fore") return e.Fore;
            return "";
        }

        private static int TailInt(OfficialEntry e, string key)
        {
            if (key == "cost") return e.Cost;
            if (key == "level") return e.Level;
            return -1;
        }

        /// <summary>
        /// Builds one entry line in the shape ParseEntries reads. Defaults come first: side from
        /// the first parsed side or "rus", and button from the first parsed button or "v3".
        /// SuggestValues fills the remaining values, and non-empty or non-negative option values
        /// override them. An empty group is filled by SuggestGroup for the final side and button.
        /// </summary>
        public string BuildEntry(ReinforceOptions o)
        {
            string side = o.Side == null ? "" : o.Side.Trim();
            if (side.Length == 0)
            {
                side = Sides.Count > 0 ? Sides[0] : "rus";
            }
            string category = (o.Category ?? "").Trim();
            string button = o.Button == null ? "" : o.Button.Trim();
            if (button.Length == 0)
            {
                button = Buttons.Count > 0 ? Buttons[0] : "v3";
            }
            string charge; string cd; string ci; int cp; int cw; string fore;
            // Category doubles as the tag filter. If no entry has that tag, Pick widens the
            // search.
            SuggestValues(side, category, button, out charge, out cd, out ci, out cp, out cw, out fore);
            if (o.Charge != null && o.Charge.Length > 0)
            {
                charge = o.Charge;
            }
            if (o.Cp >= 0)
            {
                cp = o.Cp;
            }
            if (o.Cw >= 0)
            {
                cw = o.Cw;
            }
            string group = o.Group == null ? "" : o.Group.Trim();
            if (group.Length == 0)
            {
                group = SuggestGroup(side, button);
            }
            // The tag is always "all", with the category added after it when a category is given,
            // for example "all heavy".
            string tag = category.Length == 0 || string.Equals(category, "all", StringComparison.OrdinalIgnoreCase) ? "all" : "all " + category;
            int cost = Math.Max(0, o.Cost);
            // The sc value is cost/20 with two decimals, so cost 250 gives "12.50". A negative
            // option cost is clamped to 0 first.
            double sc = cost / 20.0;
            StringBuilder sb = new StringBuilder(200);
            sb.Append("{\"").Append(o.UnitId).Append("\" (\"").Append(TemplateName).Append('"');
            // Params follow TemplateParams order. Names this method does not know get the value
            // "0".
            for (int i = 0; i < TemplateParams.Count; i++)
            {
                string p = TemplateParams[i];
                string val;
                if (p == "c") val = charge;
                else if (p == "cd") val = cd.Length > 0 ? cd : "900";
                else if (p == "ci") val = ci.Length > 0 ? ci : "300";
                else if (p == "sc") val = sc.ToString("0.00", CultureInfo.InvariantCulture);
                else if (p == "t") val = tag;
                else if (p == "s") val = side;
                else if (p == "g") val = group;
                else if (p == "b") val = button;
                else if (p == "cw") val = cw.ToString(CultureInfo.InvariantCulture);
                else if (p == "cp") val = cp.ToString(CultureInfo.InvariantCulture);
                else if (p == "n1") val = "3";
                else if (p == "n2" || p == "n3" || p == "n4" || p == "n") val = "1";
                else if (p == "level") val = Math.Max(1, o.Level).ToString(CultureInfo.InvariantCulture);
                else val = "0";
                sb.Append(' ').Append(p).Append('(').Append(val).Append(')');
            }
            sb.Append(") {level ").Append(Math.Max(1, o.Level).ToString(CultureInfo.InvariantCulture)).Append("} {cost ")
              .Append(cost.ToString(CultureInfo.InvariantCulture)).Append('}');
            // fore is written when the parsed entries had one, or when they had neither of the
            // other two tails. Its value is normalised to one decimal, so "2" becomes "2.0" and
            // "0.66" becomes "0.7"; text that does not parse as a number is kept as it is.
            if (HasFore || (!HasResearchStage && !HasSquadFactor))
            {
                string fv = fore.Length > 0 ? fore : "1.0";
                double dv;
                if (double.TryParse(fv, NumberStyles.Float, CultureInfo.InvariantCulture, out dv))
                {
                    fv = dv.ToString("0.0", CultureInfo.InvariantCulture);
                }
                sb.Append(" {fore ").Append(fv).Append('}');
            }
            if (HasResearchStage)
            {
                sb.Append(" {research_stage 10}");
            }
            if (HasSquadFactor)
            {
                sb.Append(" {squad_cost_factor 1}");
            }
            sb.Append('}');
            return sb.ToString();
        }

        /// <summary>
        /// Maps a tag, ignoring case, to one of three class names; any other tag, null or empty
        /// gives "Tank".
        /// </summary>
        public string SuggestClass(string tag)
        {
            string t = (tag ?? "").ToLowerInvariant();
            if (t == "heavy" || t == "medium" || t == "tank" || t == "sheavy")
            {
                return "Tank";
            }
            if (t == "artillery" || t == "heavyart")
            {
                return "ArtilleryTank";
            }
            if (t == "cannon" || t == "mediumcan" || t == "heavycan" || t == "heavyaa")
            {
                return "Vehicle";
            }
            return "Tank";
        }

        /// <summary>
        /// Returns the leading ASCII letters: "ab12" gives "ab", and "12a" or null gives "".
        /// </summary>
        internal static string AlphaPrefix(string s)
        {
            if (string.IsNullOrEmpty(s))
            {
                return "";
            }
            int i = 0;
            while (i < s.Length && ((s[i] >= 'a' && s[i] <= 'z') || (s[i] >= 'A' && s[i] <= 'Z')))
            {
                i++;
            }
            return s.Substring(0, i);
        }

        /// <summary>
        /// Reads the digits that start at index start and stops at the first non-digit, so "d12x"
        /// with start 1 gives 12. It returns 0 when the first character read is not a digit or
        /// start is past the end.
        /// </summary>
        internal static int NumSuffix(string s, int start)
        {
            int n = 0;
            bool any = false;
            for (int i = start; i < s.Length; i++)
            {
                if (s[i] < '0' || s[i] > '9')
                {
                    break;
                }
                any = true;
                n = n * 10 + (s[i] - '0');
            }
            return any ? n : 0;
        }

        /// <summary>
        /// The caller passes the index of an opening '('. Parentheses are counted only outside
        /// string literals and ';' comments, and a backslash inside a string skips the next
        /// character. The method returns the index of the ')' that brings the depth back to 0, or
        /// -1 if that never happens.
        /// </summary>
        internal static int MatchParen(string text, int open)
        {
            int depth = 0;
            bool inStr = false;
            for (int i = open; i < text.Length; i++)
            {
                char ch = text[i];
                if (inStr)
                {
                    if (ch == '\\')
                    {
                        i++;
                        continue;
                    }
                    if (ch == '"')
                    {
                        inStr = false;
                    }
                    continue;
                }
                if (ch == '"')
                {
                    inStr = true;
                    continue;
                }
                if (ch == ';')
                {
                    while (i < text.Length && text[i] != '\n')
                    {
                        i++;
                    }
                    continue;
                }
                if (ch == '(')
                {
                    depth++;
                    continue;
                }
                if (ch == ')')
                {
                    depth--;
                    if (depth == 0)
                    {
                        return i;
                    }
                }
            }
            return -1;
        }

        /// <summary>
        /// -1 is the "no number" marker used across entries and modes, so a literal -1 in a file is
        /// treated as absent.
        /// </summary>
        private static int Int(string s)
        {
            int n;
            return int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out n) ? n : -1;
        }

        private static string Ascii(byte[] data)
        {
            return Encoding.ASCII.GetString(data);
        }

        /// <summary>
        /// Linear, case-insensitive check; the casing of the first occurrence is kept.
        /// </summary>
        private static void AddUnique(List<string> list, string value)
        {
            for (int i = 0; i < list.Count; i++)
            {
                if (string.Equals(list[i], value, StringComparison.OrdinalIgnoreCase))
                {
                    return;
                }
            }
            list.Add(value);
        }

        /// <summary>
        /// Compares with slashes normalised and case ignored, but returns the name as stored so it
        /// can be extracted.
        /// </summary>
        private static string FindEntry(List<string> names, string wanted)
        {
            wanted = wanted.Replace('\\', '/');
            for (int i = 0; i < names.Count; i++)
            {
                if (string.Equals(names[i].Replace('\\', '/'), wanted, StringComparison.OrdinalIgnoreCase))
                {
                    return names[i];
                }
            }
            return "";
        }

        /// <summary>
        /// Defaults mean "not present": "" for text fields and -1 for Cp and Cw. Entries with no
        /// {level} or {cost} tail keep Level 1 and Cost 0.
        /// </summary>
        private sealed class OfficialEntry
        {
            public string Id = "";
            public string Template = "";
            public string Side = "";
            public string Tags = "";
            public string Button = "";
            public string Group = "";
            public string Charge = "";
            public string Cd = "";
            public string Ci = "";
            public int Cp = -1;
            public int Cw = -1;
            public int Cost = 0;
            public int Level = 1;
            public string Fore = "";
        }
    }

    sealed class GohUnitOption
    {
        public string Id = "";
        public string Text = "";
        /// <summary>
        /// Starts at -1.
        /// </summary>
        public int Cost = -1;
    }

    /// <summary>
    /// Defaults are side "ger", AddResearch true and Cost -1.
    /// </summary>
    sealed class GohOptions
    {
        public bool AddBot;
        public string UnitId = "";
        public string Side = "ger";
        public string ReferenceId = "";
        public int Cost = -1;
        public bool AddResearch = true;
    }
}
