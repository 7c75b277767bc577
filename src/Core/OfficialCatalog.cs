/*
 * Indexes a game installation's official content so project data can be checked against it. Load
 * finds the main logic pak, then IndexPak, IndexExtraPaks and IndexLoose fill shared
 * case-insensitive maps in that order. These maps link normalized STUFF names to display name,
 * category, pak entry and loose path, and link property keys to their entries. Lookups pass their
 * argument through Norm so it meets the keys AddStuffName wrote. Macro names and the .def block
 * schema are built lazily on first use, reading property files through the pak that holds them.
 * Load failures end up in Error, and Dispose closes every pak kept open.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace TortaNor.Core
{
    internal sealed class OfficialCatalog : IDisposable
    {
        /// <summary>
        /// Load maps a null directory to "", so this is never null afterwards; every scanned path
        /// is built under its resource folder.
        /// </summary>
        public string GameDir = "";
        public string Engine = "";
        /// <summary>
        /// Empty on success. It is set either to the localized no-pak message or to the message of
        /// whatever exception the indexing steps threw, and any non-empty value makes Ok false.
        /// </summary>
        public string Error = "";
        /// <summary>
        /// Full path of the main pak, or "" when none was found. IndexExtraPaks compares against it
        /// so the main pak is not opened a second time.
        /// </summary>
        public string PakPath = "";

        /// <summary>
        /// Null when no pak was found, when loading threw, or after Dispose; several readers return
        /// "" or null in that case.
        /// </summary>
        private GamePak _pak;
        /// <summary>
        /// Null means not built yet. EnsureMacros sets it once, and an empty set afterwards means
        /// nothing was found.
        /// </summary>
        private HashSet<string> _macros;

        /// <summary>
        /// Keys are Norm output. Values are the first name seen for that key, with dots turned into
        /// spaces. HasStuff tests exactly these keys.
        /// </summary>
        private readonly Dictionary<string, string> _nameDisplay =
            new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Category of the first file indexed under a name. Because the main pak is indexed before
        /// extra paks and loose files, its category wins.
        /// </summary>
        private readonly Dictionary<string, string> _nameCat =
            new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Raw pak entry name for the first file seen under a name, or "" when that first file was
        /// loose.
        /// </summary>
        private readonly Dictionary<string, string> _nameEntry =
            new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Disk path for the first file seen under a name. Because the first writer wins, a name
        /// first met in a pak keeps "" here even when a loose copy exists.
        /// </summary>
        private readonly Dictionary<string, string> _nameLoose =
            new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Per category, the normalized names in indexing order. _catSet keeps this list free of
        /// duplicates.
        /// </summary>
        private readonly Dictionary<string, List<string>> _catNames =
            new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Per category, the same names as _catNames as a set, for fast membership tests.
        /// </summary>
        private readonly Dictionary<string, HashSet<string>> _catSet =
            new Dictionary<string, HashSet<string>>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Raw entry name of each .presets file, mapped to the pak that holds it so EnsureMacros
        /// can read it from the right archive.
        /// </summary>
        private readonly Dictionary<string, GamePak> _presetEntries =
            new Dictionary<string, GamePak>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Key is the path below properties/ with forward slashes; the value is the raw pak entry
        /// name. The main pak is indexed first, so its entries win over those in extra paks.
        /// </summary>
        private readonly Dictionary<string, string> _propEntry =
            new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Key is the path below resource\properties with forward slashes; the value is the full
        /// disk path.
        /// </summary>
        private readonly Dictionary<string, string> _propLoose =
            new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Filled only for properties that come from extra paks. Keys missing here are read through
        /// the main pak.
        /// </summary>
        private readonly Dictionary<string, GamePak> _propOwner =
            new Dictionary<string, GamePak>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Extra paks that held content. They stay open because _propOwner and _presetEntries refer
        /// to them.
        /// </summary>
        private readonly List<GamePak> _extra = new List<GamePak>();
        /// <summary>
        /// Base names of .pattern files, stored as written without Norm. Matching is therefore
        /// case-insensitive but does not fold underscores or dots.
        /// </summary>
        private readonly HashSet<string> _patterns = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Requires both an empty Error and an open main pak. An object whose load threw fails here
        /// even if some maps were already filled.
        /// </summary>
        public bool Ok { get { return Error.Length == 0 && _pak != null; } }

        /// <summary>
        /// Returns an object even on failure instead of throwing, so callers should test Ok. The
        /// caller owns the result and must dispose it.
        /// </summary>
        public static OfficialCatalog Load(string gameDir, string engine)
        {
            OfficialCatalog c = new OfficialCatalog();
            c.GameDir = gameDir == null ? "" : gameDir;
            c.Engine = engine == null ? "" : engine;
            try
            {
                c.PakPath = FindLogicPak(c.GameDir);
                if (c.PakPath.Length == 0)
                {
                    c.Error = Loc.T("compat.noPak");
                    return c;
                }
                c._pak = new GamePak(c.PakPath);
                // The order matters: each map keeps the first value written, so main-pak entries
                // take precedence over extra paks, and both over loose files.
                c.IndexPak();
                c.IndexExtraPaks();
                c.IndexLoose();
                return c;
            }
            catch (Exception ex)
            {
                c.Error = ex.Message;
                // Only the main pak is closed here. Extra paks already added to _extra stay open
                // until Dispose.
                if (c._pak != null) { c._pak.Dispose(); c._pak = null; }
                return c;
            }
        }

        // gamelogic.pak is not the only pak with official content. Every other
        // pak under resource\ is adopted as part of the catalogue as soon as it
        // carries a set\stuff\ tree or a property file. Properties are limited
        // to .ext/.inc there.
        private void IndexExtraPaks()
        {
            string[] paks;
            try
            {
                string res = Path.Combine(GameDir, "resource");
                if (!Directory.Exists(res)) return;
                // GetFiles without a search option lists only the top level of resource, not its
                // subfolders.
                paks = Directory.GetFiles(res, "*.pak");
            }
            catch { return; }
            for (int i = 0; i < paks.Length; i++)
            {
                // The main pak is compared by path, ignoring case, so it is indexed only once.
                if (String.Equals(paks[i], PakPath, StringComparison.OrdinalIgnoreCase)) continue;
                GamePak g = null;
                // A pak that cannot be opened is skipped, and the scan goes on with the next one.
                try { g = new GamePak(paks[i]); } catch { if (g != null) g.Dispose(); continue; }
                bool carries = false;
                try
                {
                    List<string> names = g.Names();
                    for (int j = 0; j < names.Count; j++)
                    {
                        // Entry names are brought to forward slashes with no leading slash. The
                        // raw name is still what gets stored and later read.
                        string rel = names[j].Replace('\\', '/').TrimStart('/');
                        if (rel.EndsWith("/", StringComparison.Ordinal)) continue;
                        if (rel.StartsWith("properties/", StringComparison.OrdinalIgnoreCase)
                            && (rel.EndsWith(".ext", StringComparison.OrdinalIgnoreCase)
                                || rel.EndsWith(".inc", StringComparison.OrdinalIgnoreCase)))
                        {
                            string key = rel.Substring("properties/".Length);
                            // A key already known from the main pak or an earlier extra pak is
                            // skipped, and on its own it does not mark this pak as carrying
                            // content.
                            if (_propEntry.ContainsKey(key)) continue;
                            _propEntry[key] = names[j];
                            _propOwner[key] = g;
                            carries = true;
                        }
                        else if (rel.StartsWith("set/stuff/", StringComparison.OrdinalIgnoreCase))
                        {
                            // The file is recorded for macro reading here and still passed to
                            // IndexStuff, which ignores names starting with a dot.
                            if (rel.EndsWith("/.presets", StringComparison.OrdinalIgnoreCase))
                                _presetEntries[names[j]] = g;
                            IndexStuff(rel, names[j], "");
                            carries = true;
                        }
                    }
                }
                catch { }
                // carries is set whenever _propOwner or _presetEntries receives this pak, so a pak
                // disposed here is never referenced by either map.
                if (carries) _extra.Add(g); else g.Dispose();
            }
        }

        // Properties are read from the pak that carries the file, which is not
        // always gamelogic.pak.
        private string ReadPropText(string relKey, string entry)
        {
            GamePak g;
            // An owner exists only for extra-pak properties; other keys came from the main pak.
            if (_propOwner.TryGetValue(relKey, out g) && g != null) return g.ReadText(entry);
            if (_pak != null) return _pak.ReadText(entry);
            return "";
        }
        /// <summary>
        /// Resolves the pak by the same owner-then-main rule as ReadPropText but returns raw bytes,
        /// or null when neither pak is available.
        /// </summary>
        private byte[] ReadPropBytes(string relKey, string entry)
        {
            GamePak g;
            if (_propOwner.TryGetValue(relKey, out g) && g != null) return g.Read(entry);
            if (_pak != null) return _pak.Read(entry);
            return null;
        }

        /// <summary>
        /// Tries resource\gamelogic.pak directly first. Otherwise it takes the first gamelogic*.pak
        /// that GetFiles returns; with several matches the choice follows the file system's listing
        /// order. IO errors and a missing directory both give "".
        /// </summary>
        private static string FindLogicPak(string gameDir)
        {
            if (String.IsNullOrEmpty(gameDir)) return "";
            string direct = Path.Combine(gameDir, "resource\\gamelogic.pak");
            if (File.Exists(direct)) return direct;
            try
            {
                string res = Path.Combine(gameDir, "resource");
                if (!Directory.Exists(res)) return "";
                string[] paks = Directory.GetFiles(res, "gamelogic*.pak");
                if (paks.Length > 0) return paks[0];
            }
            catch { }
            return "";
        }

        /// <summary>
        /// Indexes set/stuff entries and .ext/.inc property files of the main pak. No owner is
        /// recorded, because ReadPropText falls back to the main pak.
        /// </summary>
        private void IndexPak()
        {
            List<string> names = _pak.Names();
            for (int i = 0; i < names.Count; i++)
            {
                string rel = names[i].Replace('\\', '/').TrimStart('/');
                if (rel.EndsWith("/", StringComparison.Ordinal)) continue;
                if (rel.StartsWith("set/stuff/", StringComparison.OrdinalIgnoreCase))
                {
                    if (rel.EndsWith("/.presets", StringComparison.OrdinalIgnoreCase))
                        _presetEntries[names[i]] = _pak;
                    IndexStuff(rel, names[i], "");
                }
                else if (rel.StartsWith("properties/", StringComparison.OrdinalIgnoreCase))
                {
                    if (rel.EndsWith(".ext", StringComparison.OrdinalIgnoreCase) ||
                        rel.EndsWith(".inc", StringComparison.OrdinalIgnoreCase))
                    {
                        string p = rel.Substring("properties/".Length);
                        // With two entries that differ only in case or separators, the first one
                        // listed wins.
                        if (!_propEntry.ContainsKey(p)) _propEntry[p] = names[i];
                    }
                }
            }
        }

        // Loose files under resource\set\stuff and resource\properties are
        // indexed too.
        private void IndexLoose()
        {
            if (String.IsNullOrEmpty(GameDir)) return;
            try
            {
                string stuffRoot = Path.Combine(GameDir, "resource\\set\\stuff");
                if (Directory.Exists(stuffRoot))
                {
                    // Searches recursively, so files in nested folders are indexed too. Their
                    // category is still the first folder below stuff.
                    string[] files = Directory.GetFiles(stuffRoot, "*", SearchOption.AllDirectories);
                    for (int i = 0; i < files.Length; i++)
                    {
                        // Rebuilds the pak-style relative path so IndexStuff can split it the same
                        // way. An empty pak name marks the file as loose.
                        string rel = "set/stuff/" + Relative(stuffRoot, files[i]);
                        IndexStuff(rel, "", files[i]);
                    }
                }
            }
            catch { }
            try
            {
                string propRoot = Path.Combine(GameDir, "resource\\properties");
                if (Directory.Exists(propRoot))
                {
                    string[] files = Directory.GetFiles(propRoot, "*", SearchOption.AllDirectories);
                    for (int i = 0; i < files.Length; i++)
                    {
                        string rel = Relative(propRoot, files[i]);
                        if (rel.EndsWith(".ext", StringComparison.OrdinalIgnoreCase) ||
                            rel.EndsWith(".inc", StringComparison.OrdinalIgnoreCase))
                        {
                            // The first file found under a relative key is kept.
                            if (!_propLoose.ContainsKey(rel)) _propLoose[rel] = files[i];
                        }
                    }
                }
            }
            catch { }
        }

        private static string Relative(string root, string file)
        {
            string rel = file.Substring(root.Length).Replace('\\', '/').TrimStart('/');
            return rel;
        }

        // Index one STUFF path under every name it can be referenced by.
        private void IndexStuff(string rel, string pakName, string loosePath)
        {
            // set/stuff/<category>/<file...>
            string rest = rel.Substring("set/stuff/".Length);
            // The first path segment is the category. A file lying directly in set/stuff gets
            // category "".
            int s1 = rest.IndexOf('/');
            string category = s1 >= 0 ? rest.Substring(0, s1) : "";
            string file = s1 >= 0 ? rest.Substring(s1 + 1) : rest; // may still contain dirs
            int lastSlash = file.LastIndexOf('/');
            string file0 = lastSlash >= 0 ? file.Substring(lastSlash + 1) : file;
            // An empty last segment, such as a path ending in a slash, indexes nothing.
            if (file0.Length == 0) return;

            // Pattern files only feed HasPattern and are not added as STUFF names.
            if (file0.EndsWith(".pattern", StringComparison.OrdinalIgnoreCase))
            {
                _patterns.Add(file0.Substring(0, file0.Length - ".pattern".Length));
                return;
            }
            string baseName = StripExt(file0);
            if (baseName.Length == 0) return;
            // Dot files such as ".presets" are dropped. StripExt leaves them whole, so the length
            // check above does not catch them.
            if (file0.StartsWith(".", StringComparison.Ordinal)) return;
            AddStuffName(baseName, category, pakName, loosePath);
            // Also index the part before the first dot, so a reference can use
            // either the full or the short name.
            int dot = baseName.IndexOf('.');
            // Example: "shell/76mm.apcr.ext" gives base name "76mm.apcr", stored as "76mm apcr",
            // and the short name "76mm" is also stored under shell and under filling.
            if (dot > 0)
                AddStuffName(baseName.Substring(0, dot), category, pakName, loosePath);
            // A dotted shell name also counts as a filling under its short name.
            if (category == "shell" && dot > 0)
                AddStuffName(baseName.Substring(0, dot), "filling", pakName, loosePath);
        }

        /// <summary>
        /// Every per-name map keeps its first value, but category membership accumulates. A name
        /// can therefore sit in several category sets while CategoryOf reports only the first one.
        /// </summary>
        private void AddStuffName(string name, string cat, string pakName, string loosePath)
        {
            string n = Norm(name);
            if (n.Length == 0) return;
            // A display name is never empty here, because Norm returned non-empty text for it.
            if (!_nameDisplay.ContainsKey(n)) _nameDisplay[n] = name.Replace('.', ' ');
            if (!_nameCat.ContainsKey(n)) _nameCat[n] = cat;
            if (!_nameEntry.ContainsKey(n)) _nameEntry[n] = pakName == null ? "" : pakName;
            if (!_nameLoose.ContainsKey(n)) _nameLoose[n] = loosePath == null ? "" : loosePath;
            HashSet<string> set;
            if (!_catSet.TryGetValue(cat, out set))
            {
                set = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                _catSet[cat] = set;
                _catNames[cat] = new List<string>();
            }
            // HashSet.Add returns false for a name already present, which keeps the ordered list
            // free of duplicates.
            if (set.Add(n)) _catNames[cat].Add(n);
        }

        /// <summary>
        /// Removes only the last extension. "76mm.apcr.ext" gives "76mm.apcr", "name.longsuffix"
        /// stays whole because the tail has more than six characters, and ".presets" stays whole
        /// because its dot is at position 0.
        /// </summary>
        private static string StripExt(string file)
        {
            int dot = file.LastIndexOf('.');
            if (dot <= 0) return file;
            // A tail longer than six characters is not taken for an extension.
            string ext = file.Substring(dot + 1);
            if (ext.Length > 6) return file;
            return file.Substring(0, dot);
        }

        /// <summary>
        /// Lowercases the text and treats underscore, dot, space, tab and both slashes as
        /// separators. Runs of separators become one space, and leading and trailing ones vanish
        /// because a space is written only before a following character. Example: "  T_34/85.AP "
        /// gives "t 34 85 ap".
        /// </summary>
        internal static string Norm(string s)
        {
            if (String.IsNullOrEmpty(s)) return "";
            string t = s.Trim().ToLowerInvariant().Replace('_', ' ').Replace('.', ' ');
            StringBuilder sb = new StringBuilder(t.Length);
            bool sp = false;
            for (int i = 0; i < t.Length; i++)
            {
                char ch = t[i];
                if (ch == ' ' || ch == '\t' || ch == '\\' || ch == '/') { sp = true; continue; }
                if (sp && sb.Length > 0) sb.Append(' ');
                sp = false;
                sb.Append(ch);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Checks every category, because the display map holds every indexed name.
        /// </summary>
        public bool HasStuff(string name) { return _nameDisplay.ContainsKey(Norm(name)); }
        /// <summary>
        /// The category is matched exactly, ignoring case, and is not normalized. A null category
        /// means "", the category of files lying directly in set/stuff.
        /// </summary>
        public bool HasStuffIn(string category, string name)
        {
            HashSet<string> set;
            return _catSet.TryGetValue(category == null ? "" : category, out set)
                && set.Contains(Norm(name));
        }

        /// <summary>Display names, sorted.</summary>
        public List<string> StuffNames(string category)
        {
            List<string> src;
            if (!_catNames.TryGetValue(category == null ? "" : category, out src))
                return new List<string>();
            List<string> outl = new List<string>();
            for (int i = 0; i < src.Count; i++)
            {
                string disp;
                // Falls back to the normalized key if no display name is found.
                outl.Add(_nameDisplay.TryGetValue(src[i], out disp) && disp.Length > 0 ? disp : src[i]);
            }
            outl.Sort(StringComparer.CurrentCultureIgnoreCase);
            return outl;
        }

        /// <summary>Read the official body of a named STUFF entry: from the pak,
        /// else from the loose file indexed under that name.</summary>
        public string ReadStuff(string name)
        {
            if (String.IsNullOrEmpty(name)) return "";
            string n = Norm(name);
            string entry, loose;
            if (_nameEntry.TryGetValue(n, out entry) && entry.Length > 0 && _pak != null)
            {
                string t = _pak.ReadText(entry);
                if (t.Length > 0) return t;
            }
            if (_nameLoose.TryGetValue(n, out loose) && loose.Length > 0)
            {
                try
                {
                    if (File.Exists(loose)) return ByteUtil.ToAnsi(File.ReadAllBytes(loose));
                }
                catch { }
            }
            return "";
        }

        /// <summary>The name the game lists a STUFF entry under, or "".</summary>
        public string DisplayOf(string name)
        {
            // Returns the first-seen spelling with dots as spaces, for example "76mm apcr" for
            // "76mm.apcr".
            string d;
            return _nameDisplay.TryGetValue(Norm(name), out d) ? d : "";
        }

        /// <summary>The STUFF category an entry comes from, or "".</summary>
        public string CategoryOf(string name)
        {
            // Returns the category of the first file indexed under the name.
            string c;
            return _nameCat.TryGetValue(Norm(name), out c) ? c : "";
        }

        /// <summary>
        /// The argument is only trimmed, not normalized. A stored "T_34" therefore matches "t_34 "
        /// but not "t 34".
        /// </summary>
        public bool HasPattern(string name) { return _patterns.Contains(name == null ? "" : name.Trim()); }
        /// <summary>
        /// Accepts keys with or without the "properties/" prefix; 11 is the prefix length. The rest
        /// must equal a pak or loose key exactly, ignoring case.
        /// </summary>
        public bool HasProperty(string rel)
        {
            string p = rel == null ? "" : rel.Replace('\\', '/').TrimStart('/');
            if (p.StartsWith("properties/", StringComparison.OrdinalIgnoreCase)) p = p.Substring(11);
            return _propEntry.ContainsKey(p) || _propLoose.ContainsKey(p);
        }

        /// <summary>Replace a project property name with an official one of the same clan.</summary>
        public string AliasProperty(string rel)
        {
            if (HasProperty(rel)) return rel;
            string p = rel == null ? "" : rel.Replace('\\', '/').TrimStart('/');
            if (p.StartsWith("properties/", StringComparison.OrdinalIgnoreCase)) p = p.Substring(11);
            // Try by category clan then by nearby name.
            string[] known;
            string baseName = p;
            int slash = baseName.LastIndexOf('/'); if (slash >= 0) baseName = baseName.Substring(slash + 1);
            if (baseName.IndexOf("tank", StringComparison.OrdinalIgnoreCase) >= 0)
                known = new string[] { "vehicle.ext", "tank.ext", "car.ext", "armoredcar.ext" };
            else if (baseName.IndexOf("vehicle", StringComparison.OrdinalIgnoreCase) >= 0)
                known = new string[] { "vehicle.ext", "tank.ext", "car.ext" };
            else if (baseName.IndexOf("cannon", StringComparison.OrdinalIgnoreCase) >= 0)
                known = new string[] { "cannon.ext", "vehicle.ext" };
            else if (baseName.IndexOf("crew", StringComparison.OrdinalIgnoreCase) >= 0 ||
                     baseName.IndexOf("human", StringComparison.OrdinalIgnoreCase) >= 0)
                known = new string[] { "human.ext", "crew.ext" };
            else
                known = new string[] { baseName };
            // For names without a keyword the only candidate equals the base name and is skipped,
            // so only the folder scan below can match them.
            for (int i = 0; i < known.Length; i++)
            {
                if (!String.Equals(known[i], baseName, StringComparison.OrdinalIgnoreCase) && HasProperty(known[i]))
                    return "properties/" + known[i];
            }
            // Any official property whose base name matches loosely.
            foreach (KeyValuePair<string, string> kv in _propEntry)
            {
                string k = kv.Key;
                int sl = k.LastIndexOf('/');
                string b = sl >= 0 ? k.Substring(sl + 1) : k;
                if (String.Equals(b, baseName, StringComparison.OrdinalIgnoreCase)) return "properties/" + k;
            }
            return "";
        }

        /// <summary>
        /// Builds the macro set on first call. Matching ignores case, and a null or empty name
        /// counts as known because IsEngineMacro accepts it.
        /// </summary>
        public bool HasMacro(string macro)
        {
            EnsureMacros();
            if (_macros.Contains(macro)) return true;
            return IsEngineMacro(macro);
        }
        /// <summary>
        /// Names accepted even when no file defines them, compared after lowercasing.
        /// </summary>
        private static bool IsEngineMacro(string name)
        {
            if (String.IsNullOrEmpty(name)) return true;
            string n = name.ToLowerInvariant();
            return n == "locomotion" || n == "speed" || n == "range" || n == "damage" ||
                   n == "damage2" || n == "accuracy" || n == "recoverytime" || n == "shield";
        }
        /// <summary>
        /// Runs once. If the main pak is missing, the set stays empty and is not rebuilt later. Pak
        /// property reads share the outer try, so one failing read ends collection there while
        /// keeping what was already found; presets and loose files catch errors one file at a time.
        /// </summary>
        private void EnsureMacros()
        {
            if (_macros != null) return;
            _macros = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            // Macros defined in the official property files, the official presets
            // files and the loose property files.
            if (_pak == null) return;
            try
            {
                foreach (KeyValuePair<string, string> kv in _propEntry)
                {
                    string rel = kv.Key.Replace('\\', '/');
                    // Pak properties whose path contains animation/ are skipped. The loose scan
                    // below has no such filter.
                    if (rel.IndexOf("animation/", StringComparison.OrdinalIgnoreCase) >= 0) continue;
                    string t = ReadPropText(rel, kv.Value);
                    if (t.Length == 0) continue;
                    // Captures the quoted name after "(define". For example, (define "ArmorFront"
                    // 40) adds ArmorFront; unquoted names are not matched.
                    MatchCollection mc = Regex.Matches(t, "\\(\\s*define\\s+\"([^\"]+)\"", RegexOptions.IgnoreCase);
                    for (int i = 0; i < mc.Count; i++) _macros.Add(mc[i].Groups[1].Value);
                }
                foreach (KeyValuePair<string, GamePak> kv in _presetEntries)
                {
                    if (kv.Value == null) continue;
                    string t;
                    try { t = kv.Value.ReadText(kv.Key); } catch { continue; }
                    if (t.Length == 0) continue;
                    MatchCollection mc = Regex.Matches(t, "\\(\\s*define\\s+\"([^\"]+)\"", RegexOptions.IgnoreCase);
                    for (int i = 0; i < mc.Count; i++) _macros.Add(mc[i].Groups[1].Value);
                }
                foreach (KeyValuePair<string, string> kv in _propLoose)
                {
                    string t;
                    try { t = ByteUtil.ToAnsi(File.ReadAllBytes(kv.Value)); } catch { continue; }
                    MatchCollection mc = Regex.Matches(t, "\\(\\s*define\\s+\"([^\"]+)\"", RegexOptions.IgnoreCase);
                    for (int i = 0; i < mc.Count; i++) _macros.Add(mc[i].Groups[1].Value);
                }
            }
            catch { }
        }

        /// <summary>
        /// Find an official STUFF entry equal or close to <paramref name="name"/>.
        /// Caliber is the backbone: without a matching caliber nothing is found.
        /// Within a caliber the round type (APCR, HEAT ...) and the first word
        /// break the tie.
        /// </summary>
        public string FindLike(string name, string category, bool allowAnyCategory)
        {
            // Scoring runs on normalized text, because the pool holds the normalized keys from
            // _catNames.
            string n = Norm(name);
            if (n.Length == 0) return "";
            HashSet<string> set;
            // An exact hit returns the caller's own spelling, not the display name.
            if (_catSet.TryGetValue(category == null ? "" : category, out set) && set.Contains(n))
                return name;
            // A name known in any category also returns at once, even when a category was given.
            if (HasStuff(name)) return name;
            List<string> pool = new List<string>();
            // A known category limits the pool to that category. An unknown or empty category
            // searches every category only when allowAnyCategory is true; otherwise the pool is
            // empty and the result is "".
            if (!String.IsNullOrEmpty(category) && _catNames.ContainsKey(category))
                pool.AddRange(_catNames[category]);
            else if (allowAnyCategory)
            {
                foreach (KeyValuePair<string, List<string>> kv in _catNames)
                    pool.AddRange(kv.Value);
            }
            if (pool.Count == 0) return "";
            string cal = Caliber(n);
            string typ = TypeToken(n);
            string best = "";
            int bestScore = 0;
            for (int i = 0; i < pool.Count; i++)
            {
                string cand = pool[i];
                int score = 0;
                // Caliber adds 6, round type 3 and first word 2. Since type plus first word reach
                // only 5, the threshold of 6 below cannot be met without a caliber match.
                if (cal.Length > 0 && cal == Caliber(cand)) score += 6;
                if (typ.Length > 0 && typ == TypeToken(cand)) score += 3;
                if (FirstToken(cand) == FirstToken(n)) score += 2;
                // Only a strictly higher score replaces the current best, so on a tie the
                // candidate indexed earliest wins.
                if (score > bestScore) { bestScore = score; best = cand; }
            }
            // Example: for "76mm apcr shot", the candidate "76mm ap" scores 6+2=8 and "76mm apcr"
            // scores 6+3+2=11, so the display name "76mm apcr" is returned.
            if (bestScore < 6) return "";
            string disp;
            return _nameDisplay.TryGetValue(best, out disp) ? disp : "";
        }

        /// <summary>
        /// Categories are tried in order, and the first one yielding a match wins even if a later
        /// one would score higher. A name known anywhere comes back unchanged on the first try.
        /// </summary>
        public string FindLikeAmmo(string name)
        {
            string[] cats = new string[] { "shell", "ammo", "rocket", "grenade", "special" };
            for (int i = 0; i < cats.Length; i++)
            {
                string r = FindLike(name, cats[i], false);
                if (r.Length > 0) return r;
            }
            return "";
        }

        /// <summary>
        /// Same ordered search as FindLikeAmmo, over weapon categories.
        /// </summary>
        public string FindLikeWeapon(string name)
        {
            string[] cats = new string[] { "gun", "mgun", "rifle", "smg", "pistol", "bazooka", "flame", "melee" };
            for (int i = 0; i < cats.Length; i++)
            {
                string r = FindLike(name, cats[i], false);
                if (r.Length > 0) return r;
            }
            return "";
        }

        /// <summary>
        /// Dotted shell names also count through their short form, because IndexStuff adds it to
        /// filling.
        /// </summary>
        public bool HasFilling(string name)
        {
            string n = Norm(name);
            if (n.Length == 0) return false;
            HashSet<string> set;
            if (_catSet.TryGetValue("filling", out set) && set.Contains(n)) return true;
            if (_catSet.TryGetValue("ammo", out set) && set.Contains(n)) return true;
            if (_catSet.TryGetValue("shell", out set) && set.Contains(n)) return true;
            return false;
        }

        /// <summary>The official file text of a STUFF entry, for comparison.</summary>
        public string GetStuffText(string name)
        {
            // Needs the main pak even when only a loose file exists. A name with a pak entry is
            // read from the pak without a loose fallback, and a failed loose read gives "".
            if (_pak == null) return "";
            string n = Norm(name);
            string entry;
            if (_nameEntry.TryGetValue(n, out entry) && entry.Length > 0)
                return _pak.ReadText(entry);
            string loose;
            if (_nameLoose.TryGetValue(n, out loose) && loose.Length > 0)
            {
                try { return ByteUtil.ToAnsi(File.ReadAllBytes(loose)); }
                catch { return ""; }
            }
            return "";
        }

        /// <summary>The official counterpart of a project STUFF entry: same name,
        /// else the closest name of the same category.</summary>
        public string GetOfficialCounterpart(string category, string name)
        {
            // An exact name in the given category is read straight from its pak entry. Otherwise
            // FindLike searches all categories, and its display name is turned back into the same
            // key by GetStuffText through Norm.
            if (_pak == null) return "";
            string n = Norm(name);
            HashSet<string> set;
            string entry;
            if (!String.IsNullOrEmpty(category) && _catSet.TryGetValue(category, out set) &&
                set.Contains(n) && _nameEntry.TryGetValue(n, out entry) && entry.Length > 0)
                return _pak.ReadText(entry);
            string like = FindLike(name, category, true);
            if (like.Length <= 0) return "";
            return GetStuffText(like);
        }

        /// <summary>
        /// Takes the digits before "mm" if present, otherwise the first run of two or three digits.
        /// Examples: "76mm apcr" gives "76", "t 34 85 ap" gives "34", and "1234" gives "123"
        /// because no word boundary is required.
        /// </summary>
        public static string Caliber(string norm)
        {
            // Prefer an explicit "105mm", else any 2-3 digit number.
            Match m = Regex.Match(norm ?? "", "(\\d{2,3})\\s*mm");
            if (m.Success) return m.Groups[1].Value;
            m = Regex.Match(norm ?? "", "(\\d{2,3})");
            return m.Success ? m.Groups[1].Value : "";
        }
        /// <summary>
        /// Words must match whole, so "ap" does not match inside "apcr". The type list order sets
        /// priority: "76mm ap he" gives "he" because he comes before ap.
        /// </summary>
        public static string TypeToken(string norm)
        {
            if (String.IsNullOrEmpty(norm)) return "";
            string[] words = norm.Split(' ');
            string[] types = new string[] { "apcr", "atgm", "heat", "hedp", "he", "fg", "sm", "ap", "airplane" };
            for (int i = 0; i < types.Length; i++)
                for (int j = words.Length - 1; j >= 0; j--)
                    if (String.Equals(words[j], types[i], StringComparison.OrdinalIgnoreCase))
                        return types[i];
            return "";
        }
        /// <summary>
        /// Returns the text up to the first space, or all of it when there is none. Norm output
        /// never starts with a space.
        /// </summary>
        private static string FirstToken(string norm)
        {
            if (String.IsNullOrEmpty(norm)) return "";
            int sp = norm.IndexOf(' ');
            return sp <= 0 ? norm : norm.Substring(0, sp);
        }

        // ================================================================
        // Official .def definition schema
        //
        // A .def file is the blueprint a game entity is built from. The block names an
        // official definition uses are sampled from the game's own entity paks, so the
        // checker can say whether a definition is something the engine knows how to read.
        // ================================================================

        /// <summary>How many official .def files the schema was sampled from.</summary>
        public int DefSamples { get { EnsureDefSchema(); return _defSamples; } }

        /// <summary>True when official .def files were found and sampled.</summary>
        public bool HasDefSchema { get { EnsureDefSchema(); return _defSamples > 0 && _defBlocks.Count > 0; } }

        /// <summary>True if the definition block name is one the engine knows, either from a
        /// .def file or from the property files the game ships its gameplay tables in.</summary>
        public bool IsOfficialDefBlock(string block)
        {
            EnsureDefSchema();
            string b = block == null ? "" : block.Trim();
            if (b.StartsWith("{", StringComparison.Ordinal)) b = b.Substring(1).Trim();
            if (b.Length == 0) return false;
            return _defBlocks.Contains(b) || (_propBlocks != null && _propBlocks.Contains(b));
        }

        /// <summary>
        /// Block names found one level inside the outermost block of sampled .def files.
        /// </summary>
        private HashSet<string> _defBlocks;
        /// <summary>
        /// Block names at any depth in property files.
        /// </summary>
        private HashSet<string> _propBlocks;
        /// <summary>
        /// Counts only files that yielded at least one block name; empty, oversized or unreadable
        /// files do not count.
        /// </summary>
        private int _defSamples;
        /// <summary>
        /// Set before scanning so the scan runs once, even if it finds nothing or throws.
        /// </summary>
        private bool _defSchemaTried;

        /// <summary>
        /// Collects property block names first, then samples .def files from entity paks and loose
        /// files into _defBlocks. Each entity pak is opened only for this scan and disposed at
        /// once. The 192-sample cap stops further paks and loose files; for example, four paks with
        /// many definitions each fill 48 picks and end the scan.
        /// </summary>
        private void EnsureDefSchema()
        {
            if (_defSchemaTried) return;
            _defSchemaTried = true;
            _defBlocks = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            _propBlocks = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            if (String.IsNullOrEmpty(GameDir)) return;
            // The .ext/.inc property files hold the engine's gameplay tables; every block
            // name in them is a name the engine knows.
            ScanPropBlocks();

            // Candidate entity paks: everything under resource/entity/ plus entity.pak.
            List<string> paks = new List<string>();
            try
            {
                string entRoot = Path.Combine(GameDir, "resource\\entity");
                if (Directory.Exists(entRoot)) paks.AddRange(Directory.GetFiles(entRoot, "*.pak"));
                string entPak = Path.Combine(GameDir, "resource\\entity.pak");
                if (File.Exists(entPak) && !paks.Contains(entPak)) paks.Add(entPak);
                string res = Path.Combine(GameDir, "resource");
                if (Directory.Exists(res))
                {
                    string[] others = Directory.GetFiles(res, "*entity*.pak");
                    for (int i = 0; i < others.Length; i++)
                        if (!paks.Contains(others[i])) paks.Add(others[i]);
                }
            }
            catch { }

            // Sample a few definitions per pak rather than reading every one.
            const int maxSamples = 192;
            for (int p = 0; p < paks.Count && _defSamples < maxSamples; p++)
            {
                GamePak gp = null;
                try
                {
                    gp = new GamePak(paks[p]);
                    List<string> defs = new List<string>();
                    List<string> names = gp.Names();
                    for (int i = 0; i < names.Count; i++)
                        if (names[i].EndsWith(".def", StringComparison.OrdinalIgnoreCase))
                            defs.Add(names[i]);
                    // Each pak adds at most 48 picks and never more than the cap still allows.
                    int take = Math.Min(48, maxSamples - _defSamples);
                    if (take > defs.Count) take = defs.Count;
                    // Unit definitions are preferred; the rest of the picks is spread
                    // evenly over the pak.
                    List<string> picked = PickDefs(defs, take);
                    for (int i = 0; i < picked.Count; i++)
                    {
                        byte[] data = gp.Read(picked[i]);
                        // Files over 256 KiB or empty are skipped without counting.
                        if (data == null || data.Length == 0 || data.Length > 262144) continue;
                        if (CollectTopBlocks(ByteUtil.ToAnsi(data))) _defSamples++;
                    }
                }
                catch { }
                finally { if (gp != null) gp.Dispose(); }
            }
            // Loose definition files count too.
            try
            {
                string entRoot = Path.Combine(GameDir, "resource\\entity");
                if (Directory.Exists(entRoot) && _defSamples < maxSamples)
                {
                    string[] files = Directory.GetFiles(entRoot, "*.def", SearchOption.AllDirectories);
                    int take = Math.Min(48, files.Length);
                    for (int i = 0; i < take && _defSamples < maxSamples; i++)
                    {
                        // Spreads the picks evenly over the file list. For example, with 100 files
                        // and 48 picks the last index is 47*100/48 = 97. The long cast keeps the
                        // product from overflowing.
                        string f = files[(int)((long)i * files.Length / take)];
                        try
                        {
                            FileInfo fi = new FileInfo(f);
                            if (fi.Length == 0 || fi.Length > 262144) continue;
                            string text = ByteUtil.ToAnsi(File.ReadAllBytes(f));
                            if (CollectTopBlocks(text)) _defSamples++;
                        }
                        catch { }
                    }
                }
            }
            catch { }
        }

        // Choose which .def files of a pak to read: about two thirds of the picks are
        // spread over the unit definitions, the rest evenly over the whole list, and
        // any shortfall is filled from the start of the list.
        private static List<string> PickDefs(List<string> defs, int take)
        {
            // Example: 10 defs, take 6, unit names at 0,2,4,6,8. Four unit picks give 0,2,4,6, and
            // the finer pass over 36 steps adds 1 and then 3.
            List<string> picked = new List<string>(take);
            if (take <= 0 || defs.Count == 0) return picked;
            if (take >= defs.Count) { picked.AddRange(defs); return picked; }
            HashSet<int> chosen = new HashSet<int>();
            List<int> units = new List<int>();
            for (int i = 0; i < defs.Count; i++)
                if (IsUnitDef(defs[i])) units.Add(i);
            int want = take * 2 / 3;
            if (want < 1) want = 1;
            // With no unit names, want drops to 0 and only the even and fill passes choose files.
            if (want > units.Count) want = units.Count;
            for (int i = 0; i < want; i++)
            {
                int idx = units[(int)((long)i * units.Count / want)];
                if (chosen.Add(idx)) picked.Add(defs[idx]);
            }
            // The pass uses six times as many steps as picks, so steps landing on already chosen
            // indexes still leave enough new ones.
            int room = take * 6;
            for (int i = 0; i < room && picked.Count < take; i++)
            {
                int idx = (int)((long)i * defs.Count / room);
                if (idx >= defs.Count) break;
                if (chosen.Add(idx)) picked.Add(defs[idx]);
            }
            for (int i = 0; picked.Count < take && i < defs.Count; i++)
                if (chosen.Add(i)) picked.Add(defs[i]);
            return picked;
        }

        /// <summary>
        /// Substring test on the lowercased entry path. "/gun" needs a slash before it, so a name
        /// with "gun" inside a word does not count.
        /// </summary>
        private static bool IsUnitDef(string name)
        {
            if (String.IsNullOrEmpty(name)) return false;
            string n = name.ToLowerInvariant();
            return n.IndexOf("vehicle", StringComparison.Ordinal) >= 0
                || n.IndexOf("tank", StringComparison.Ordinal) >= 0
                || n.IndexOf("human", StringComparison.Ordinal) >= 0
                || n.IndexOf("cannon", StringComparison.Ordinal) >= 0
                || n.IndexOf("artillery", StringComparison.Ordinal) >= 0
                || n.IndexOf("airborne", StringComparison.Ordinal) >= 0
                || n.IndexOf("ship", StringComparison.Ordinal) >= 0
                || n.IndexOf("crew", StringComparison.Ordinal) >= 0
                || n.IndexOf("/gun", StringComparison.Ordinal) >= 0
                || n.IndexOf("mgun", StringComparison.Ordinal) >= 0;
        }

        /// <summary>Collect every block name in the game's property files, from the
        /// paks and from the loose copies; animation files are skipped.</summary>
        private void ScanPropBlocks()
        {
            try
            {
                foreach (KeyValuePair<string, string> kv in _propEntry)
                {
                    if (kv.Key.IndexOf("animation/", StringComparison.OrdinalIgnoreCase) >= 0) continue;
                    byte[] data = ReadPropBytes(kv.Key, kv.Value);
                    if (data == null || data.Length == 0 || data.Length > 512 * 1024) continue;
                    CollectAllBlocks(ByteUtil.ToAnsi(data));
                }
            }
            catch { }
            try
            {
                foreach (KeyValuePair<string, string> kv in _propLoose)
                {
                    try
                    {
                        FileInfo fi = new FileInfo(kv.Value);
                        if (fi.Length == 0 || fi.Length > 512 * 1024) continue;
                        CollectAllBlocks(ByteUtil.ToAnsi(File.ReadAllBytes(kv.Value)));
                    }
                    catch { }
                }
            }
            catch { }
        }

        // Every block name at any depth.
        private void CollectAllBlocks(string text)
        {
            if (String.IsNullOrEmpty(text) || _propBlocks == null) return;
            bool inStr = false;
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (inStr) { if (c == '\\') i++; else if (c == '"') inStr = false; continue; }
                if (c == ';') { while (i < text.Length && text[i] != '\n') i++; continue; }
                if (c == '"') { inStr = true; continue; }
                if (c != '{') continue;
                int j = i + 1;
                while (j < text.Length && (text[j] == ' ' || text[j] == '\t' || text[j] == '\r' || text[j] == '\n')) j++;
                int ns = j;
                while (j < text.Length && IsBlockChar(text[j])) j++;
                if (j > ns) _propBlocks.Add(text.Substring(ns, j - ns));
            }
        }

        /// <summary>Collect the block names written directly inside braces at depth 1.
        /// Returns true if anything was read.</summary>
        private bool CollectTopBlocks(string text)
        {
            if (String.IsNullOrEmpty(text)) return false;
            bool any = false;
            int depth = 0;
            bool inStr = false;
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (inStr) { if (c == '\\') i++; else if (c == '"') inStr = false; continue; }
                if (c == ';') { while (i < text.Length && text[i] != '\n') i++; continue; }
                if (c == '"') { inStr = true; continue; }
                if (c == '{')
                {
                    if (depth == 1)
                    {
                        int j = i + 1;
                        while (j < text.Length && (text[j] == ' ' || text[j] == '\t' || text[j] == '\r' || text[j] == '\n')) j++;
                        int ns = j;
                        while (j < text.Length && IsBlockChar(text[j])) j++;
                        if (j > ns)
                        {
                            _defBlocks.Add(text.Substring(ns, j - ns));
                            any = true;
                        }
                    }
                    depth++;
                }
                else if (c == '}') { if (depth > 0) depth--; }
            }
            return any;
        }

        /// <summary>
        /// Name characters include '.', '/' and ':' so dotted or path-like block names are kept
        /// whole.
        /// </summary>
        private static bool IsBlockChar(char c)
        {
            return Char.IsLetterOrDigit(c) || c == '_' || c == '-' || c == '.' || c == '/' || c == ':';
        }

        /// <summary>
        /// A second call does nothing, because the main pak is nulled and the extra list cleared.
        /// With the owner map cleared and no main pak, property reads afterwards return "" or null.
        /// </summary>
        public void Dispose()
        {
            if (_pak != null) { _pak.Dispose(); _pak = null; }
            for (int i = 0; i < _extra.Count; i++) if (_extra[i] != null) _extra[i].Dispose();
            _extra.Clear();
            _propOwner.Clear();
        }
    }
}
