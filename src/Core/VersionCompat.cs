/*
 * Checks a mod's text files against the official game catalog and repairs references the selected
 * engine does not know. Run scans the mod's stuff and properties folders into a ModStuff index. It
 * then passes each entity .def file through FixDefText and each stuff file through FixStuffFile. A
 * reference found in neither the catalog nor the mod is remapped to a similar official name where
 * one is found; otherwise it is commented out, removed or only reported. Edits are queued as
 * TextEdit offsets into the unchanged text and applied in one pass, and files are written only in
 * commit mode. PrecheckPackage runs the same .def pass over package entries and never writes
 * anything.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;

namespace TortaNor.Core {
    internal static class VersionCompat {
        /// <summary>
        /// Index of names the mod itself supplies. It is built once per run by ScanModStuff, and by
        /// RegisterPackageStuff for packages, then only read by the fix passes. Every set and map
        /// compares keys case-insensitively.
        /// </summary>
        sealed class ModStuff {
            public readonly HashSet<string> Names = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            public readonly HashSet<string> Fillings = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            public readonly HashSet<string> Properties = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            public readonly HashSet<string> Macros = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            public readonly HashSet<string> Patterns = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            public readonly Dictionary<string, string> Display = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            public readonly Dictionary<string, string> Files = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

            /// <summary>
            /// Names and Fillings hold keys already passed through OfficialCatalog.Norm, so lookups
            /// normalize first; macros are matched as written and patterns only trimmed.
            /// </summary>
            public bool Has(string name) { return name != null && Names.Contains(OfficialCatalog.Norm(name)); }
            public bool HasFilling(string name) { return name != null && Fillings.Contains(OfficialCatalog.Norm(name)); }
            public bool HasMacro(string name) { return !String.IsNullOrEmpty(name) && Macros.Contains(name); }
            public bool HasPattern(string name) { return name != null && Patterns.Contains(name.Trim()); }
            /// <summary>
            /// Accepts include paths in several shapes: "\properties\foo\bar.ext" becomes
            /// "foo/bar.ext", which is tried as a relative path and then as the bare "bar.ext".
            /// </summary>
            public bool HasProperty(string rel) {
                if (String.IsNullOrEmpty(rel)) return false;
                string p = rel.Replace('\\', '/').TrimStart('/');
                if (p.StartsWith("properties/", StringComparison.OrdinalIgnoreCase)) p = p.Substring(11);
                if (Properties.Contains(p)) return true;
                int slash = p.LastIndexOf('/');
                return slash >= 0 && Properties.Contains(p.Substring(slash + 1));
            }
            /// <summary>
            /// Returns an empty string rather than null for a name the mod does not define.
            /// </summary>
            public string DisplayOf(string name) {
                string outValue;
                if (!Display.TryGetValue(OfficialCatalog.Norm(name), out outValue)) return "";
                return outValue;
            }
        }

        /// <summary>
        /// Only these three engine keys can be applied; Analyze runs for any engine string.
        /// </summary>
        public static bool Supported(string engine) {
            return engine == "cta" || engine == "coldwar" || engine == "goh";
        }

        public static string EngineLabel(string engine) {
            if (engine == "goh") return "Gates of Hell";
            if (engine == "cta") return "Call to Arms";
            if (engine == "coldwar") return "Cold War";
            return engine ?? "";
        }

        static int LineAt(string text, int index) {
            if (text == null || index <= 0) return 1;
            int line = 1;
            int end = Math.Min(index, text.Length);
            for (int k = 0; k < end; k++) if (text[k] == '\n') line++;
            return line;
        }

        /// <summary>
        /// Commit mode: fixed files are written back into modDir, and a report file may be written.
        /// </summary>
        public static CompatReport Apply(string modDir, string gameDir, string engine) {
            return Run(modDir, gameDir, engine, true, null);
        }

        /// <summary>
        /// Preview mode: the same passes fill the report, but no file is written.
        /// </summary>
        public static CompatReport Analyze(string modDir, string gameDir, string engine) {
            return Run(modDir, gameDir, engine, false, null);
        }

        /// <summary>
        /// Preview limited to one .def file given by full path; stuff files are skipped in this
        /// mode.
        /// </summary>
        public static CompatReport Analyze(string modDir, string gameDir, string engine, string onlyDef) {
            return Run(modDir, gameDir, engine, false, onlyDef);
        }

        /// <summary>
        /// Previews the .def entries of a package before it is installed. Names defined by the
        /// package count as present, together with whatever an existing mod folder already defines.
        /// Ran is set even when the catalog fails to load, so the caller sees the CatalogError.
        /// </summary>
        public static CompatReport PrecheckPackage(QuanoliaPackage pkg, string modDir, string gameDir, string engine) {
            CompatReport rep = new CompatReport();
            rep.Engine = engine ?? "";
            rep.Preview = true;
            if (pkg == null) return rep;
            rep.Ran = true;
            OfficialCatalog cat = OfficialCatalog.Load(gameDir, rep.Engine);
            try {
                if (!cat.Ok) {
                    rep.CatalogError = cat.Error;
                    rep.Warnings.Add(Loc.T("compat.noOfficial", cat.Error));
                    return rep;
                }
                // A missing or empty modDir gives an empty index, so only package names and the
                // catalog count as known.
                ModStuff stuff = String.IsNullOrEmpty(modDir) || !Directory.Exists(modDir)
                    ? new ModStuff() : ScanModStuff(modDir);
                RegisterPackageStuff(pkg, stuff);
                rep.DefSamples = cat.DefSamples;
                // Only non-empty entries ending in .def are checked; commit is false, so
                // FixDefText never writes here.
                for (int si = 0; si < pkg.Sections.Count; si++) {
                    QuanoliaSection sec = pkg.Sections[si];
                    List<QuanoliaEntry> entries = sec.Entries;
                    for (int k = 0; k < entries.Count; k++) {
                        string name = entries[k].Name ?? "";
                        if (!name.EndsWith(".def", StringComparison.OrdinalIgnoreCase)) continue;
                        byte[] data = entries[k].Data;
                        if (data == null || data.Length == 0) continue;
                        FixDefText(modDir, name, ByteUtil.ToAnsi(data), cat, stuff, rep, false);
                    }
                }
            } catch (Exception ex) {
                // Here a failure is reported through CatalogError instead of being added to
                // Warnings as Run does.
                rep.CatalogError = ex.Message;
            } finally {
                // The catalog is disposed on every path, including the early return above.
                cat.Dispose();
            }
            return rep;
        }

        /// <summary>
        /// Adds package entries to the mod index as if they were stuff files. A section's tag picks
        /// the category gun, shell or ammo by matching the Secrets.S strings; sections with any
        /// other tag add nothing.
        /// </summary>
        static void RegisterPackageStuff(QuanoliaPackage pkg, ModStuff stuff) {
            string[][] map = new string[][] {
                new string[] { Secrets.S(Secrets.TagGun), "gun" },
                new string[] { Secrets.S(Secrets.TagShell), "shell" },
                new string[] { Secrets.S(Secrets.TagAmmo), "ammo" },
            };
            for (int s = 0; s < pkg.Sections.Count; s++) {
                QuanoliaSection sec = pkg.Sections[s];
                string cat = "";
                for (int m = 0; m < map.Length; m++) {
                    if (String.Equals(sec.Tag, map[m][0], StringComparison.OrdinalIgnoreCase)) {
                        cat = map[m][1];
                        break;
                    }
                }
                if (cat.Length == 0) continue;
                List<QuanoliaEntry> entries = sec.Entries;
                for (int i = 0; i < entries.Count; i++) {
                    string name = entries[i].Name ?? "";
                    // "guns\m1.garand.ext" becomes "m1.garand", which is registered along with its
                    // prefix "m1"; shell entries also register the prefix as a filling.
                    name = name.Replace('\\', '/');
                    int slash = name.LastIndexOf('/');
                    if (slash >= 0) name = name.Substring(slash + 1);
                    string noExt = StripExt(name);
                    if (noExt.Length == 0) continue;
                    Add(stuff, noExt, cat, "");
                    int dot = noExt.IndexOf('.');
                    if (dot > 0) {
                        Add(stuff, noExt.Substring(0, dot), cat, "");
                        if (cat == "shell") stuff.Fillings.Add(OfficialCatalog.Norm(noExt.Substring(0, dot)));
                    }
                }
            }
        }

        /// <summary>
        /// Shared body of Apply and Analyze. The .def files are processed before the stuff files,
        /// and both use the same catalog and mod index.
        /// </summary>
        static CompatReport Run(string modDir, string gameDir, string engine, bool commit, string onlyDef) {
            CompatReport rep = new CompatReport();
            rep.Engine = engine ?? "";
            // In commit mode an unsupported engine returns at once with Ran false and no warning.
            if (commit && !Supported(rep.Engine)) return rep;
            rep.Ran = true;
            rep.Preview = !commit;
            if (String.IsNullOrEmpty(modDir) || !Directory.Exists(modDir)) {
                rep.Warnings.Add(Loc.T("rein.noMod"));
                return rep;
            }
            OfficialCatalog cat = OfficialCatalog.Load(gameDir, rep.Engine);
            try {
                if (!cat.Ok) {
                    rep.CatalogError = cat.Error;
                    rep.Warnings.Add(Loc.T("compat.noOfficial", cat.Error));
                    return rep;
                }
                ModStuff stuff = ScanModStuff(modDir);
                rep.DefSamples = cat.DefSamples;
                List<string> defs = new List<string>();
                // A missing onlyDef file leaves the list empty, so the report shows a run with no
                // findings.
                if (!String.IsNullOrEmpty(onlyDef)) {
                    if (File.Exists(onlyDef)) defs.Add(onlyDef);
                } else {
                    string entities = Path.Combine(modDir, "resource\\entity");
                    // A folder that cannot be listed is treated as holding no .def files.
                    try { if (Directory.Exists(entities)) defs.AddRange(Directory.GetFiles(entities, "*.def", SearchOption.AllDirectories)); }
                    catch { }
                }
                for (int i = 0; i < defs.Count; i++) FixDef(modDir, defs[i], cat, stuff, rep, commit);
                // Stuff files are fixed only in a full run, not when a single .def was asked for.
                if (String.IsNullOrEmpty(onlyDef)) {
                    string stuffDir = Path.Combine(modDir, "resource\\set\\stuff");
                    if (Directory.Exists(stuffDir)) {
                        string[] files;
                        try { files = Directory.GetFiles(stuffDir, "*", SearchOption.AllDirectories); }
                        catch { files = new string[0]; }
                        for (int i = 0; i < files.Length; i++) {
                            if (!IsStuffText(files[i])) continue;
                            FixStuffFile(modDir, stuffDir, files[i], cat, stuff, rep, commit);
                        }
                    }
                }
            } catch (Exception ex) {
                rep.Warnings.Add(Loc.T("compat.warning", ex.Message));
            } finally { cat.Dispose(); }
            // The text report is written only when something was touched in commit mode, and a
            // write failure is ignored. ToText is passed 200.
            if (commit && rep.Touch) {
                try {
                    rep.ReportPath = Path.Combine(modDir, "compat_report.txt");
                    File.WriteAllText(rep.ReportPath, rep.ToText(200), ByteUtil.Ansi);
                } catch { }
            }
            return rep;
        }

        /// <summary>
        /// Builds the mod index from resource\set\stuff and resource\properties. Any listing or
        /// read failure is swallowed, so a partial index is returned instead of an error.
        /// </summary>
        static ModStuff ScanModStuff(string modDir) {
            ModStuff m = new ModStuff();
            string stuffDir = Path.Combine(modDir, "resource\\set\\stuff");
            string[] files = new string[0];
            if (Directory.Exists(stuffDir)) {
                try { files = Directory.GetFiles(stuffDir, "*", SearchOption.AllDirectories); }
                catch { files = new string[0]; }
            }
            for (int i = 0; i < files.Length; i++) {
                // The first path segment under the stuff root is the category and the last one is
                // the file: "gun/foo/bar.ext" gives category "gun" and file "bar.ext". A file
                // directly under the root has category "".
                string rel = files[i].Substring(stuffDir.Length).Replace('\\', '/').TrimStart('/');
                int slash = rel.IndexOf('/');
                string cat = slash >= 0 ? rel.Substring(0, slash) : "";
                string file = slash >= 0 ? rel.Substring(slash + 1) : rel;
                int fslash = file.LastIndexOf('/');
                if (fslash >= 0) file = file.Substring(fslash + 1);
                string noExt = StripExt(file);
                if (noExt.Length == 0) continue;
                // Files ending in .pattern also go into Patterns under the StripExt form of their
                // name.
                if (file.EndsWith(".pattern", StringComparison.OrdinalIgnoreCase)) {
                    m.Patterns.Add(noExt);
                }
                Add(m, noExt, cat, files[i]);
                // Dotted names also register the part before the first dot, so "m1.garand" makes
                // "m1" known too.
                int dot = noExt.IndexOf('.');
                if (dot > 0) {
                    Add(m, noExt.Substring(0, dot), cat, files[i]);
                    if (cat == "shell") m.Fillings.Add(OfficialCatalog.Norm(noExt.Substring(0, dot)));
                }
            }
            try {
                string propDir = Path.Combine(modDir, "resource\\properties");
                if (Directory.Exists(propDir)) {
                    // Only .ext and .inc files count as properties, stored under their relative
                    // path and their bare file name to match HasProperty's two lookups.
                    string[] props = Directory.GetFiles(propDir, "*", SearchOption.AllDirectories);
                    for (int pi = 0; pi < props.Length; pi++) {
                        string rel = props[pi].Substring(propDir.Length).Replace('\\', '/').TrimStart('/');
                        if (!rel.EndsWith(".ext", StringComparison.OrdinalIgnoreCase)
                            && !rel.EndsWith(".inc", StringComparison.OrdinalIgnoreCase)) continue;
                        m.Properties.Add(rel);
                        int slash = rel.LastIndexOf('/');
                        if (slash >= 0) m.Properties.Add(rel.Substring(slash + 1));
                        try {
                            FileInfo fi = new FileInfo(props[pi]);
                            // Only files from 1 byte to 512 KiB are read for macro definitions.
                            if (fi.Length <= 0 || fi.Length > 512 * 1024) continue;
                            string text = ByteUtil.ToAnsi(File.ReadAllBytes(props[pi]));
                            // Every (define "name") form found in a property file adds name as a
                            // mod macro.
                            foreach (Match m2 in Regex.Matches(text, @"\(\s*define\s+""([^""]+)""", RegexOptions.IgnoreCase)) {
                                m.Macros.Add(m2.Groups[1].Value);
                            }
                        } catch { }
                    }
                }
            } catch { }
            return m;
        }

        /// <summary>
        /// Registers one name under its normalized key and skips names that normalize to empty.
        /// Display and Files keep the first value seen for a key, so later duplicates only add to
        /// the sets.
        /// </summary>
        static void Add(ModStuff s, string name, string cat, string file) {
            string k = OfficialCatalog.Norm(name);
            if (k.Length == 0) return;
            s.Names.Add(k);
            // The display form turns dots into spaces: "m1.garand" is shown as "m1 garand".
            if (!s.Display.ContainsKey(k)) s.Display[k] = name.Replace('.', ' ');
            if (!s.Files.ContainsKey(k)) s.Files[k] = file;
            if (cat == "shell") s.Fillings.Add(k);
        }

        /// <summary>
        /// Files without an extension count as text; otherwise only the listed extensions, compared
        /// case-insensitively.
        /// </summary>
        static bool IsStuffText(string path) {
            string ext = Path.GetExtension(path) ?? "";
            if (ext.Length == 0) return true;
            string e = ext.ToLowerInvariant();
            return e == ".ext" || e == ".ammo" || e == ".weapon" || e == ".grenade"
                || e == ".pattern" || e == ".inc" || e == ".txt";
        }

        /// <summary>
        /// An unreadable or empty file is skipped without any report entry.
        /// </summary>
        static void FixDef(string modDir, string path, OfficialCatalog cat, ModStuff stuff, CompatReport rep, bool commit) {
            string text = ReadText(path);
            if (text.Length == 0) return;
            FixDefText(modDir, RelPath(modDir, path), text, cat, stuff, rep, commit);
        }

        /// <summary>
        /// Five passes run in order: includes, macro lines, weapons, fillings on weapon lines and
        /// item lines. Each queues TextEdits at offsets into the unchanged text and logs a report
        /// entry. Names known to the catalog or the mod are left alone. Otherwise a similar catalog
        /// name replaces only the quoted value; failing that, the line is commented out.
        /// </summary>
        static void FixDefText(string modDir, string rel, string text, OfficialCatalog cat, ModStuff stuff, CompatReport rep, bool commit) {
            if (String.IsNullOrEmpty(text)) return;
            List<TextEdit> edits = new List<TextEdit>();
            List<int[]> placeRanges = new List<int[]>();
            // An include is kept if either source has the property; otherwise it is aliased or its
            // line is commented out.
            foreach (Match m in Regex.Matches(text, @"\(\s*include\s+""([^""]+)""")) {
                string inc = m.Groups[1].Value;
                if (cat.HasProperty(inc) || stuff.HasProperty(inc)) continue;
                string like = cat.AliasProperty(inc);
                if (like.Length > 0) {
                    // A leading slash in the original include is carried over to the alias.
                    string outPath = inc.StartsWith("/", StringComparison.Ordinal) ? "/" + like : like;
                    edits.Add(Replace(m.Groups[1].Index, m.Groups[1].Length, outPath));
                    rep.Map(rel, LineAt(text, m.Index), "include", inc, outPath);
                } else {
                    edits.Add(CommentLine(text, m.Index));
                    rep.Drop(rel, LineAt(text, m.Index), "include", inc, true);
                }
            }
            // Lines that start with ( "name" are macro calls; any name that neither the catalog
            // nor the mod defines has its line commented out.
            foreach (Match m in Regex.Matches(text, @"(?m)^[ \t]*\(\s*""([^""]+)""")) {
                string mac = m.Groups[1].Value;
                if (cat.HasMacro(mac) || stuff.HasMacro(mac)) continue;
                edits.Add(CommentLine(text, m.Index));
                rep.Drop(rel, LineAt(text, m.Index), "macro", mac, true);
            }
            // Weapons inside an already commented {place} block, or after a ';' on their line, are
            // skipped.
            foreach (Match m in Regex.Matches(text, @"\{\s*weapon\s+""([^""]+)""")) {
                if (InRange(placeRanges, m.Index) || InComment(text, m.Index)) continue;
                string raw = m.Groups[1].Value;
                string value = raw;
                bool keep = false;
                // A "weapon " prefix is stripped for the lookup and restored in the replacement.
                if (value.StartsWith("weapon ", StringComparison.OrdinalIgnoreCase)) {
                    value = value.Substring(7).Trim();
                    keep = true;
                }
                if (HasWeapon(cat, stuff, value)) continue;
                string like = cat.FindLikeWeapon(value);
                if (like.Length > 0) {
                    string outValue = keep ? "weapon " + like : like;
                    edits.Add(Replace(m.Groups[1].Index, m.Groups[1].Length, outValue));
                    rep.Map(rel, LineAt(text, m.Index), "weapon", raw, like);
                    continue;
                }
                // With no replacement, the nearest "{place" at or before the weapon is tried as
                // its enclosing block.
                int placeStart = LastIndexOf(text, "{place", m.Index);
                int placeEnd = placeStart >= 0 ? MatchBrace(text, placeStart) : -1;
                // The block counts only if its closing brace comes after the weapon; otherwise
                // only the weapon's own line is commented.
                if (placeEnd > m.Index) {
                    string block = text.Substring(placeStart, placeEnd - placeStart + 1);
                    // Edits queued inside the block would make Apply skip the block's own edit.
                    edits.RemoveAll(e => e.Start >= placeStart && e.Start <= placeEnd);
                    edits.Add(Replace(placeStart, block.Length, CommentBlock(block)));
                    // Later weapon, filling and item matches inside this range are skipped, since
                    // the whole block is already commented.
                    placeRanges.Add(new int[] { placeStart, placeEnd });
                    rep.DropPlace(rel, LineAt(text, m.Index), "weapon", raw);
                } else {
                    edits.Add(CommentLine(text, m.Index));
                    rep.Drop(rel, LineAt(text, m.Index), "weapon", raw, true);
                }
            }
            // Only fillings on a line that contains "{weapon" are checked; "ammo " prefixes are
            // handled as for weapons.
            foreach (Match m in Regex.Matches(text, @"\bfilling\s+""([^""]+)""")) {
                if (InRange(placeRanges, m.Index)) continue;
                if (!OnWeaponLine(text, m.Index)) continue;
                string raw = m.Groups[1].Value;
                string value = raw;
                bool keep = false;
                if (value.StartsWith("ammo ", StringComparison.OrdinalIgnoreCase)) {
                    value = value.Substring(5).Trim();
                    keep = true;
                }
                if (HasAmmo(cat, stuff, value)) continue;
                string like = cat.FindLikeAmmo(value);
                if (like.Length > 0) {
                    string outValue = keep ? "ammo " + like : like;
                    edits.Add(Replace(m.Groups[1].Index, m.Groups[1].Length, outValue));
                    rep.Map(rel, LineAt(text, m.Index), "ammo", raw, like);
                } else if (StartsFillingBlock(text, m.Index)) {
                    edits.Add(CommentLine(text, m.Index));
                    rep.Drop(rel, LineAt(text, m.Index), "ammo", raw, true);
                } else {
                    // An inline filling "x" clause is cut out of the line; the last report
                    // argument is false here because the text is removed rather than commented.
                    edits.Add(Replace(m.Index, m.Length, ""));
                    rep.Drop(rel, LineAt(text, m.Index), "ammo", raw, false);
                }
            }
            // Only {item "…"} forms at the start of a line are checked.
            foreach (Match m in Regex.Matches(text, @"(?m)^[ \t]*\{\s*item\s+""([^""]+)""")) {
                if (InRange(placeRanges, m.Index)) continue;
                string raw = m.Groups[1].Value;
                string value = raw;
                bool keep = false;
                if (value.StartsWith("ammo ", StringComparison.OrdinalIgnoreCase)) {
                    value = value.Substring(5).Trim();
                    keep = true;
                }
                if (HasItem(cat, stuff, value)) continue;
                // An "ammo " item is searched for in the shell category; other items are searched
                // with no category.
                string like = cat.FindLike(value, keep ? "shell" : "", true);
                if (like.Length > 0) {
                    string outValue = keep ? "ammo " + like : like;
                    edits.Add(Replace(m.Groups[1].Index, m.Groups[1].Length, outValue));
                    rep.Map(rel, LineAt(text, m.Index), "item", raw, like);
                } else {
                    edits.Add(CommentLine(text, m.Index));
                    rep.Drop(rel, LineAt(text, m.Index), "item", raw, true);
                }
            }
            // All edits are applied together, which is why every pass records offsets into the
            // original text.
            string result = TextParams.Apply(text, edits);
            // Only a changed text is written, back to modDir joined with rel; a write failure
            // becomes a warning.
            if (commit && !String.Equals(result, text, StringComparison.Ordinal)) {
                try { File.WriteAllText(Path.Combine(modDir, rel), result, ByteUtil.Ansi); }
                catch (Exception ex) { rep.Warnings.Add(Loc.T("compat.warning", ex.Message)); }
            }
            // The block check runs on the edited text even in preview, so it reports what would
            // remain after the fixes.
            CheckDefBlocks(rel, result, cat, rep);
        }

        /// <summary>
        /// Reports each second-level block name the catalog's def schema does not know, once per
        /// file. In "{root {foo 1} {foo 2}}" the name "foo" opens at depth 1 and is reported once.
        /// Strings and ';' comments are skipped so that braces inside them are not counted.
        /// </summary>
        static void CheckDefBlocks(string rel, string text, OfficialCatalog cat, CompatReport rep) {
            if (String.IsNullOrEmpty(text) || !cat.HasDefSchema) return;
            HashSet<string> seen = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            int depth = 0;
            bool inString = false;
            for (int i = 0; i < text.Length; i++) {
                char c = text[i];
                if (inString) {
                    // A backslash inside a string skips the next character, so \" does not end the
                    // string.
                    if (c == '\\') i++;
                    else if (c == '"') inString = false;
                    continue;
                }
                // A ';' comment runs to the end of the line.
                if (c == ';') {
                    while (i < text.Length && text[i] != '\n') i++;
                } else if (c == '"') {
                    inString = true;
                } else if (c == '{') {
                    // Depth 1 means the brace sits directly inside the outermost block.
                    if (depth == 1) {
                        int j = i + 1;
                        while (j < text.Length && (text[j] == ' ' || text[j] == '\t' || text[j] == '\r' || text[j] == '\n')) j++;
                        int nameStart = j;
                        while (j < text.Length && IsNameChar(text[j])) j++;
                        if (j > nameStart) {
                            string name = text.Substring(nameStart, j - nameStart);
                            // The seen set is checked before the catalog, so a repeated name is
                            // looked up only once.
                            if (seen.Add(name) && !cat.IsOfficialDefBlock(name)) {
                                rep.Unused(rel, LineAt(text, i), "block", "{" + name + "}");
                            }
                        }
                    }
                    depth++;
                } else if (c == '}') {
                    // Extra closing braces never push the depth below zero.
                    if (depth > 0) depth--;
                }
            }
        }

        static bool IsNameChar(char c) {
            return Char.IsLetterOrDigit(c) || c == '_' || c == '-' || c == '.' || c == '/' || c == ':';
        }

        /// <summary>
        /// True when only whitespace and one '{' come before the match on its line, as in "  {
        /// filling …".
        /// </summary>
        static bool StartsFillingBlock(string text, int at) {
            int ls = at;
            while (ls > 0 && text[ls - 1] != '\n') ls--;
            string prefix = text.Substring(ls, at - ls);
            return System.Text.RegularExpressions.Regex.IsMatch(prefix, @"^[ \t]*\{[ \t]*$");
        }

        /// <summary>
        /// Mod names come first, then each weapon root category in the catalog, then any catalog
        /// stuff.
        /// </summary>
        static bool HasWeapon(OfficialCatalog cat, ModStuff stuff, string name) {
            if (stuff.Has(name)) return true;
            string[] roots = new string[] { "gun", "mgun", "rifle", "smg", "pistol", "bazooka", "flame", "melee", "thrower.hand" };
            for (int i = 0; i < roots.Length; i++) if (cat.HasStuffIn(roots[i], name)) return true;
            return cat.HasStuff(name);
        }

        /// <summary>
        /// Ammo is found among mod names, catalog fillings or any catalog stuff.
        /// </summary>
        static bool HasAmmo(OfficialCatalog cat, ModStuff stuff, string name) {
            return stuff.Has(name) || cat.HasFilling(name) || cat.HasStuff(name);
        }

        static bool HasItem(OfficialCatalog cat, ModStuff stuff, string name) {
            return stuff.Has(name) || cat.HasStuff(name);
        }

        /// <summary>
        /// Fixes one stuff file by copying values from the official file with the same category and
        /// stem. Unknown patterns and fillings are replaced from that counterpart, or else only
        /// reported as unused. For shell, ammo and rocket files every entity value is aligned with
        /// the catalog's text.
        /// </summary>
        static void FixStuffFile(string modDir, string stuffRoot, string path, OfficialCatalog cat, ModStuff stuff, CompatReport rep, bool commit) {
            string text = ReadText(path);
            if (text.Length == 0) return;
            string rel = RelPath(modDir, path);
            // "shell/he/ap.ext" gives category "shell" and stem "ap"; a file directly under the
            // root has category "".
            string inner = path.Substring(stuffRoot.Length).Replace('\\', '/').TrimStart('/');
            int slash = inner.IndexOf('/');
            string category = slash >= 0 ? inner.Substring(0, slash) : "";
            string name = slash >= 0 ? inner.Substring(slash + 1) : inner;
            int fslash = name.LastIndexOf('/');
            if (fslash >= 0) name = name.Substring(fslash + 1);
            string stem = StripExt(name);
            List<TextEdit> edits = new List<TextEdit>();
            bool changed = false;
            // Only self-contained {from "pattern …"} blocks without nested braces are matched.
            foreach (Match m in Regex.Matches(text, @"\{\s*from\s+""pattern\s+([^""]+)""[^{}]*\}")) {
                string pat = m.Groups[1].Value.Trim();
                if (cat.HasPattern(pat) || stuff.HasPattern(pat)) continue;
                string like = CounterpartValue(cat, category, stem, @"\{\s*from\s+""pattern\s+([^""]+)""");
                // A counterpart value equal to the current one is not a fix, so it is reported as
                // unused.
                if (like.Length > 0 && !String.Equals(like, pat, StringComparison.OrdinalIgnoreCase)) {
                    edits.Add(Replace(m.Groups[1].Index, m.Groups[1].Length, like));
                    rep.Map(rel, LineAt(text, m.Index), "pattern", pat, like);
                    changed = true;
                } else {
                    rep.Unused(rel, LineAt(text, m.Index), "pattern", pat);
                }
            }
            foreach (Match m in Regex.Matches(text, @"\{\s*filling\s+""([^""]+)""[^{}]*\}")) {
                string raw = m.Groups[1].Value;
                string value = raw;
                bool keep = false;
                if (value.StartsWith("ammo ", StringComparison.OrdinalIgnoreCase)) {
                    value = value.Substring(5).Trim();
                    keep = true;
                }
                // A filling is kept if it is a filling or a stuff name in either the catalog or
                // the mod.
                if (cat.HasFilling(value) || stuff.HasFilling(value) || cat.HasStuff(value) || stuff.Has(value)) continue;
                string like = CounterpartValue(cat, category, stem, @"\{\s*filling\s+""([^""]+)""");
                // The counterpart's filling is used only if the catalog itself knows it as a
                // filling.
                if (like.Length > 0 && cat.HasFilling(like)) {
                    string outValue = keep ? "ammo " + like : like;
                    edits.Add(Replace(m.Groups[1].Index, m.Groups[1].Length, outValue));
                    rep.Map(rel, LineAt(text, m.Index), "filling", raw, like);
                    changed = true;
                } else {
                    rep.Unused(rel, LineAt(text, m.Index), "filling", raw);
                }
            }
            // Unlike the passes above, entity values are replaced whenever they differ from the
            // first entity in the catalog's stuff text, whether or not the current value is known.
            if (category == "shell" || category == "ammo" || category == "rocket") {
                string cattext = cat.GetStuffText(DisplayForLookup(stem));
                foreach (Match m in Regex.Matches(text, @"\{\s*entity\s+""([^""]+)""[^{}]*\}")) {
                    string raw = m.Groups[1].Value;
                    string like = ExtractValue(cattext, @"\{\s*entity\s+""([^""]+)""");
                    if (like.Length > 0 && !String.Equals(like, raw, StringComparison.OrdinalIgnoreCase)) {
                        edits.Add(Replace(m.Groups[1].Index, m.Groups[1].Length, like));
                        rep.Map(rel, LineAt(text, m.Index), "entity", raw, like);
                        changed = true;
                    }
                }
            }
            // No edits means the file is left untouched and unread again.
            if (!changed && edits.Count == 0) return;
            string result = TextParams.Apply(text, edits);
            if (commit && !String.Equals(result, text, StringComparison.Ordinal)) {
                // Stuff files are written to their full path, not to a path rebuilt from rel.
                try { File.WriteAllText(path, result, ByteUtil.Ansi); }
                catch (Exception ex) { rep.Warnings.Add(Loc.T("compat.warning", ex.Message)); }
            }
        }

        /// <summary>
        /// Catalog stuff keys use underscores where names have spaces.
        /// </summary>
        static string DisplayForLookup(string name) {
            return name.Replace(' ', '_');
        }

        /// <summary>
        /// Pulls one value from the official counterpart text; an empty string means there is no
        /// counterpart or no match.
        /// </summary>
        static string CounterpartValue(OfficialCatalog cat, string catName, string name, string pattern) {
            string text = cat.GetOfficialCounterpart(catName, name);
            return ExtractValue(text, pattern);
        }

        /// <summary>
        /// Takes the first case-insensitive match only, trimmed; empty or unmatched text gives "".
        /// </summary>
        static string ExtractValue(string text, string pattern) {
            if (String.IsNullOrEmpty(text)) return "";
            Match m = Regex.Match(text, pattern, RegexOptions.IgnoreCase);
            if (!m.Success) return "";
            return m.Groups[1].Value.Trim();
        }

        /// <summary>
        /// Read failures turn into an empty string, which every caller treats as "skip this file".
        /// </summary>
        static string ReadText(string path) {
            try { return ByteUtil.ToAnsi(File.ReadAllBytes(path)); }
            catch { return ""; }
        }

        /// <summary>
        /// "C:\mod\resource\entity\a.def" under "C:\mod" gives "resource/entity/a.def"; a path
        /// outside the root falls back to its bare file name.
        /// </summary>
        static string RelPath(string root, string full) {
            if (full.StartsWith(root, StringComparison.OrdinalIgnoreCase)) {
                return full.Substring(root.Length).Replace('\\', '/').TrimStart('/');
            }
            return Path.GetFileName(full);
        }

        /// <summary>
        /// Offsets refer to the text before any edit is applied.
        /// </summary>
        static TextEdit Replace(int start, int length, string text) {
            return new TextEdit { Start = start, Length = length, Replacement = text };
        }

        /// <summary>
        /// Inserts the "; [compat] " marker after the line's indentation as a zero-length edit, so
        /// the line keeps its layout and content.
        /// </summary>
        static TextEdit CommentLine(string text, int at) {
            int ls = at;
            while (ls > 0 && text[ls - 1] != '\n') ls--;
            int ind = ls;
            while (ind < text.Length && (text[ind] == ' ' || text[ind] == '\t')) ind++;
            return Replace(ind, 0, "; [compat] ");
        }

        /// <summary>
        /// Prefixes every non-blank line with the marker after its indentation; blank lines stay as
        /// they are. Lines are rejoined with CRLF whatever their original endings, and no newline
        /// is added after the last line.
        /// </summary>
        static string CommentBlock(string block) {
            string[] lines = block.Replace("\r\n", "\n").Split('\n');
            StringBuilder sb = new StringBuilder(block.Length + lines.Length * 12);
            for (int i = 0; i < lines.Length; i++) {
                string line = lines[i];
                int ind = 0;
                while (ind < line.Length && (line[ind] == ' ' || line[ind] == '\t')) ind++;
                sb.Append(line.Substring(0, ind));
                if (line.Trim().Length > 0) sb.Append("; [compat] ");
                sb.Append(line.Substring(ind));
                if (i < lines.Length - 1) sb.Append("\r\n");
            }
            return sb.ToString();
        }

        /// <summary>
        /// String.LastIndexOf searches backward from before, so a match may start at or before that
        /// offset; negative offsets are clamped to 0.
        /// </summary>
        static int LastIndexOf(string text, string needle, int before) {
            int i = text.LastIndexOf(needle, Math.Max(0, before), StringComparison.OrdinalIgnoreCase);
            return i;
        }

        /// <summary>
        /// Returns the offset of the '}' that closes the '{' at open, or -1 if it is never closed.
        /// Braces inside strings and ';' comments do not count, just as in CheckDefBlocks.
        /// </summary>
        static int MatchBrace(string text, int open) {
            int depth = 0;
            bool inString = false;
            for (int i = open; i < text.Length; i++) {
                char c = text[i];
                if (inString) {
                    if (c == '\\') i++;
                    else if (c == '"') inString = false;
                    continue;
                }
                if (c == '"') { inString = true; continue; }
                if (c == ';') {
                    while (i < text.Length && text[i] != '\n') i++;
                    continue;
                }
                if (c == '{') depth++;
                else if (c == '}') {
                    depth--;
                    if (depth == 0) return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Checks the whole line around the match for the literal "{weapon", ignoring case; a space
        /// after the brace would not match.
        /// </summary>
        static bool OnWeaponLine(string text, int at) {
            int ls = at;
            while (ls > 0 && text[ls - 1] != '\n') ls--;
            int me = text.IndexOf('\n', at);
            if (me < 0) me = text.Length;
            string line = text.Substring(ls, me - ls);
            return line.IndexOf("{weapon", StringComparison.OrdinalIgnoreCase) >= 0;
        }

        /// <summary>
        /// Any ';' earlier on the same line counts, including one inside a quoted string.
        /// </summary>
        static bool InComment(string text, int at) {
            int ls = at;
            while (ls > 0 && text[ls - 1] != '\n') ls--;
            return text.IndexOf(';', ls, at - ls) >= 0;
        }

        /// <summary>
        /// Both range ends are inclusive.
        /// </summary>
        static bool InRange(List<int[]> ranges, int at) {
            for (int i = 0; i < ranges.Count; i++) {
                if (at >= ranges[i][0] && at <= ranges[i][1]) return true;
            }
            return false;
        }

        /// <summary>
        /// Removes a leading "properties/" (11 characters) after turning backslashes into slashes;
        /// unlike HasProperty it does not trim a leading slash first.
        /// </summary>
        static string StripProperties(string rel) {
            string p = rel.Replace('\\', '/');
            if (p.StartsWith("properties/", StringComparison.OrdinalIgnoreCase)) p = p.Substring(11);
            return p;
        }

        /// <summary>
        /// Drops the last extension only when its dot is not the first character and the extension
        /// has at most six characters: "ap.ext" gives "ap", while ".ext" and "a.grenade" stay
        /// unchanged.
        /// </summary>
        static string StripExt(string file) {
            int dot = file.LastIndexOf('.');
            if (dot <= 0) return file;
            string ext = file.Substring(dot + 1);
            if (ext.Length > 6) return file;
            return file.Substring(0, dot);
        }
    }
}
