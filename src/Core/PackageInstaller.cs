/*
 * Turns a parsed QUANOLIA package into a list of planned files under a game or MOD directory, then
 * writes or deletes them. BuildTarget settles the directories, game profile and names; Plan walks
 * every section and the trailer entries, passes each package path through ResolveUnder so it stays
 * under the base directory, rewrites some payloads (.mtl, .mdl, trailing markers) and ends by
 * adding MOD scaffolding. KeepOptional can prune the optional entries of a plan before ApplyPlan
 * writes it, where include, entity-set, mod.info and empty-include entries each get their own
 * handling. Uninstall rebuilds the same plan, deletes the plain non-shared files, then removes
 * empty folders.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace TortaNor.Core {
    /// <summary>Builds the install/uninstall plan from a parsed QUANOLIA package and writes
    /// (or removes) the MOD files, resolving every package path under the game or
    /// MOD directory.</summary>
    internal static class PackageInstaller {

        /// <summary>Resolve the install directory and build the target record.</summary>
        public static InstallTarget BuildTarget(string gameDir, string modName, string modelFolder) {
            // Passes an empty entity group, which Trim leaves empty, so TrailerRoot later receives
            // "".
            return BuildTarget(gameDir, modName, modelFolder, "");
        }

        /// <summary>Build the target with an explicit entity group.</summary>
        public static InstallTarget BuildTarget(string gameDir, string modName,
                                                string modelFolder, string entityGroup) {
            InstallTarget t = new InstallTarget();
            // Trailing backslashes are stripped, so "C:\Game\\" and "C:\Game" give the same
            // GameDirectory for detection, version lookup and ModDirectory.
            t.GameDirectory = gameDir == null ? "" : gameDir.TrimEnd('\\');
            // The detected game selects the profile and the entity-set template; the profile is
            // used again later for Version, ModDirectory and, in AddScaffold, ModInfoText.
            t.Game = GameRegistry.Detect(t.GameDirectory);
            t.Profile = GameProfile.For(t.Game);
            t.EntitySetTemplate = EntitySetTemplates.For(t.Game);
            t.ModName = modName == null ? "" : modName.Trim();
            t.ModelFolder = modelFolder == null ? "" : modelFolder.Trim();
            t.EntityGroup = entityGroup == null ? "" : entityGroup.Trim();
            t.GameVersion = t.Profile.Version(t.GameDirectory);
            // With a MOD name every planned file goes under the profile's MOD directory, otherwise
            // straight under the game directory; AddScaffold and Uninstall's folder pruning also
            // branch on whether ModName is empty.
            if (t.ModName.Length > 0)
                t.BaseDirectory = t.Profile.ModDirectory(t.GameDirectory, t.ModName, false);
            else
                t.BaseDirectory = t.GameDirectory;
            return t;
        }

        /// <summary>Map a package-internal path onto a file under <paramref name="baseDir"/>
        /// (the game or MOD directory). Returns null and logs why when the path cannot
        /// be resolved or when it would leave the base directory.</summary>
        static string ResolveUnder(string baseDir, string relative, string sectionTag, InstallResult r) {
            // The result parameter is not touched here; rejection is signalled only by the null
            // return and a log line.
            if (string.IsNullOrEmpty(baseDir) || relative == null) return null;
            // SanitizeRelative hands back the same string when nothing was replaced, so the
            // comparison below warns only when a name was really rewritten.
            string rel = SanitizeRelative(relative);
            if (!string.Equals(rel, relative, StringComparison.Ordinal))
                Logger.Warn("package entry name sanitized: [" + sectionTag + "] " + DescribeRaw(relative));
            string full;
            try {
                // GetFullPath collapses "." and ".." segments and throws on names it cannot form a
                // path from; that throw rejects only this entry and does not stop the install.
                full = Path.GetFullPath(Path.Combine(baseDir, rel));
            } catch (Exception e) {
                Logger.Warn("package entry path rejected: [" + sectionTag + "] " + DescribeRaw(relative) + " — " + e.Message);
                return null;
            }
            string bound;
            try { bound = Path.GetFullPath(baseDir); } catch { return null; }
            // The trailing separator stops a sibling with a longer name from passing: bound
            // "C:\G\mods\M\" rejects "C:\G\mods\MX\a.dds", which a bare "C:\G\mods\M" prefix would
            // accept.
            if (!bound.EndsWith(Path.DirectorySeparatorChar.ToString(), StringComparison.Ordinal)) bound += Path.DirectorySeparatorChar;   // "\\" on Windows, '/' under Mono
            // Example: base "C:\G\mods\M" with relative "..\..\x.dds" becomes "C:\G\x.dds", which
            // lacks the bound prefix and is logged and dropped. The comparison ignores case.
            if (!full.StartsWith(bound, StringComparison.OrdinalIgnoreCase)) {
                Logger.Warn("package entry escapes MOD directory: [" + sectionTag + "] " + full);
                return null;
            }
            return full;
        }

        /// <summary>Replace characters that are illegal in a Windows filename with
        /// '_' so a crafted entry name cannot abort the whole install. Returns
        /// the input unchanged when it holds no illegal character, so the caller can
        /// log when (and only when) a name actually had to be rewritten.</summary>
        static string SanitizeRelative(string relative) {
            char[] chars = relative.ToCharArray();
            bool changed = false;
            for (int i = 0; i < chars.Length; i++) {
                char c = chars[i];
                // Control characters below 0x20, DEL, the double quote, both angle brackets and
                // the pipe become '_'; slashes and backslashes are kept so the folder structure of
                // the name survives.
                if (c < 0x20 || c == '"' || c == '<' || c == '>' || c == '|' || c == 0x7F) {
                    chars[i] = '_';
                    changed = true;
                }
            }
            // Only when something changed is a new string built; otherwise the very input instance
            // is returned.
            return changed ? new string(chars) : relative;
        }

        /// <summary>An entry name for the log: control characters shown as \xNN so a
        /// crafted name can not inject newlines or ESC sequences into it.</summary>
        static string DescribeRaw(string s) {
            // Null and empty both log as two double quotes.
            if (string.IsNullOrEmpty(s)) return "\"\"";
            StringBuilder sb = new StringBuilder(s.Length + 8);
            for (int i = 0; i < s.Length; i++) {
                char c = s[i];
                // Example: a name holding a newline logs as "a\x0Ab" instead of breaking the log
                // line; DEL shows as \x7F.
                if (c < 0x20 || c == 0x7F) sb.Append("\\x").Append(((int)c).ToString("X2"));
                else sb.Append(c);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Builds the full list of files an install would produce, without writing any of them;
        /// sections with nothing to install are listed in Skipped. A null package or target, or an
        /// empty base directory, yields an empty result. Apply and Uninstall both call this, so
        /// they agree on every path.
        /// </summary>
        public static InstallResult Plan(QuanoliaPackage pkg, InstallTarget target) {
            InstallResult r = new InstallResult();
            if (pkg == null || target == null || string.IsNullOrEmpty(target.BaseDirectory))
                return r;

            string baseDir = target.BaseDirectory;
            // An explicit model folder wins over the package name; whitespace and any leading or
            // trailing slashes are trimmed, so " Tiger/ " becomes "Tiger".
            string model = string.IsNullOrEmpty(target.ModelFolder) ? pkg.PackageName : target.ModelFolder;
            model = model.Trim().Trim('\\', '/');

            // The entity subfolder falls back to the model folder.
            string entitySubdir = target.EntitySubdir;
            // An empty entity subfolder falls back to the model folder, so OBJ files then land in
            // resource\entity\<model>.
            if (entitySubdir.Length == 0) entitySubdir = model;

            // section files
            for (int i = 0; i < pkg.Sections.Count; i++) {
                QuanoliaSection s = pkg.Sections[i];
                QuanoliaLayoutInfo info = QuanoliaLayout.Info(s.Tag);

                // The preview section always lands as 0.png in the model's texture folder,
                // whatever format the bytes are in; an empty preview plans nothing.
                if (string.Equals(s.Tag, Secrets.S(Secrets.TagJpg), StringComparison.OrdinalIgnoreCase)) {
                    // preview image -> model/<name>/0.png
                    if (s.Raw.Length > 0) {
                        string full = ResolveUnder(baseDir,
                            "resource\\texture\\common\\model\\" + model + "\\0.png", s.Tag, r);
                        if (full != null) {
                            PlannedFile pf = new PlannedFile();
                            pf.SectionTag = s.Tag; pf.SourceName = "0.png"; pf.FullPath = full;
                            pf.Size = s.Raw.Length; pf.Data = s.Raw;
                            r.Planned.Add(pf);
                        }
                    }
                } else if (info.Kind == QuanoliaSectionKind.Unknown || info.PreviewOnly) {
                    if (s.Raw.Length > 0)
                        r.Skipped.Add(s.Tag + " (" + s.Raw.Length + " B)");
                } else if (string.Equals(s.Tag, Secrets.S(Secrets.TagTankInc), StringComparison.OrdinalIgnoreCase)) {
                    // include file + entity set
                    string entSetDir = GameRegistry.FindEntitySetDirectory(baseDir, true);
                    {
                        // The include file is planned even when the section is empty; SpecialKind
                        // "inc-empty" then makes ApplyPlan create an empty file only if none
                        // exists, while "inc" merges the bytes into it.
                        string incPath = Path.Combine(entSetDir, Secrets.S(Secrets.IncFileName));
                        PlannedFile pf = new PlannedFile();
                        pf.SectionTag = s.Tag; pf.SourceName = Secrets.S(Secrets.IncFileName); pf.FullPath = incPath;
                        pf.Size = s.Raw.Length; pf.Data = s.Raw; pf.SpecialKind = s.Raw.Length > 0 ? "inc" : "inc-empty";
                        r.Planned.Add(pf);
                        r.IncPath = incPath;

                        // The entity-set entry carries no data; ApplyPlan turns it into a call to
                        // AddIncludeLine. Both paths are also stored on the result for later use.
                        string esPath = Path.Combine(entSetDir, Secrets.S(Secrets.EntitySetFileName));
                        PlannedFile es = new PlannedFile();
                        es.SectionTag = s.Tag; es.SourceName = Secrets.S(Secrets.EntitySetFileName); es.FullPath = esPath;
                        es.SpecialKind = "entityset-include";
                        r.Planned.Add(es);
                        r.EntitySetPath = esPath;
                    }
                } else if (info.Kind == QuanoliaSectionKind.ResourcePack) {
                    // resource pack: files written relative to the resource root
                    foreach (QuanoliaEntry e in s.Entries) {
                        // Nameless pack entries are dropped; others go under "resource\" with
                        // forward slashes turned into backslashes, and become optional in the
                        // "pack" group so KeepOptional can leave them out.
                        if (e.Name.Length == 0) continue;
                        string rel = "resource" + "\\" + e.Name.Replace('/', '\\');
                        // MakeFile receives null when ResolveUnder rejected the path, hence the
                        // FullPath test before adding.
                        PlannedFile pf = MakeFile(s.Tag, e, ResolveUnder(baseDir, rel, s.Tag, r));
                        if (pf.FullPath != null) {
                            pf.Optional = true; pf.OptionalGroup = "pack";
                            r.Planned.Add(pf);
                        }
                    }
                } else if (info.Kind == QuanoliaSectionKind.EntryList) {
                    List<QuanoliaEntry> list = s.Entries;
                    for (int ei = 0; ei < list.Count; ei++) {
                        QuanoliaEntry e = list[ei];
                        // Zero-size entries plan nothing; an entry without a name gets "entry_"
                        // plus its index, so the fourth one becomes "entry_3".
                        if (e.Size <= 0) continue;
                        string name = e.Name.Replace('/', '\\').TrimStart('\\');
                        if (name.Length == 0) name = "entry_" + ei;

                        // Icon slots that are empty, or hold exactly the type marker and nothing
                        // more, are skipped; otherwise IconFileName adds the extension and model
                        // prefix, for example model "Tiger", name "icon", extension ".png" giving
                        // "Tiger_icon.png".
                        if (info.NameScheme == QuanoliaNameScheme.ModelIcon) {
                            // an empty slot or one holding only the type marker carries no image data
                            if (e.Data == null || e.Data.Length == 0) continue;
                            if (info.TypePrefix.Length > 0 && e.Data.Length == info.TypePrefix.Length
                                    && ByteUtil.ToAnsi(e.Data) == info.TypePrefix)
                                continue;
                            name = IconFileName(model, name, info.ForceExtension);
                        } else {
                            // The forced extension is added only to names without one, so "hull"
                            // gains it and "hull.dds" keeps its own.
                            if (info.ForceExtension.Length > 0 && Path.GetExtension(name).Length == 0)
                                name = name + info.ForceExtension;
                            // ModelFolder puts the file at "Tiger\name", ModelFolderDamage at
                            // "Tiger\damage\name"; any other scheme keeps the name as it is.
                            if (info.NameScheme == QuanoliaNameScheme.ModelFolder)
                                name = SafeJoin(model, name);
                            else if (info.NameScheme == QuanoliaNameScheme.ModelFolderDamage)
                                name = SafeJoin(SafeJoin(model, "damage"), name);
                        }

                        byte[] data = e.Data;
                        // Only the last entry of the list has its payload trimmed: first the type
                        // marker at its tail, then a bare "<…>" closing line.
                        if (ei == list.Count - 1) {
                            byte[] marked = TrimTypeMarker(data, info.TypePrefix);
                            // TrimTypeMarker returns a new array only when it cut something, so a
                            // reference test tells whether the payload changed.
                            if (!object.ReferenceEquals(marked, data)) data = marked;
                            bool stripped;
                            byte[] bare = StripBareTrailingMarker(data, out stripped);
                            if (stripped) {
                                data = bare;
                                Logger.Info(s.Tag + ": " + name + " 末行的 <…> 收尾标记已剥掉");
                            }
                        }
                        // InstallRelative is joined to the name with no separator added between
                        // them.
                        string path = ResolveUnder(baseDir, info.InstallRelative + name, s.Tag, r);
                        if (path != null) {
                            // Entries of shared sections become optional "shared" entries that are
                            // never overwritten and never deleted on uninstall.
                            PlannedFile pf = IsSharedSection(s.Tag) ? MakeSharedFile(s.Tag, e, path) : MakeFile(s.Tag, e, path);
                            // Because MakeFile copies e.Size, a trimmed payload must also replace
                            // Size, otherwise BytesWritten would count the untrimmed length.
                            if (!object.ReferenceEquals(data, e.Data)) { pf.Data = data; pf.Size = data == null ? 0 : data.Length; }
                            r.Planned.Add(pf);
                        }
                    }
                } else {
                    // single-entry assets
                    List<QuanoliaEntry> list = s.Entries;
                    // Sections of this kind install only their first entry; an empty entry list
                    // plans nothing.
                    if (list.Count == 0) continue;
                    QuanoliaEntry e = list[0];
                    string name = e.Name.Replace('/', '\\').TrimStart('\\');
                    // The two OBJ tags install under resource\entity\<entity subfolder> and need
                    // both a name and non-empty data; the other single-entry tags use the layout's
                    // install folder.
                    if (Same(s.Tag, Secrets.S(Secrets.TagObj)) || Same(s.Tag, Secrets.S(Secrets.TagObjMtl))) {
                        // these install under resource\entity\<entity subfolder>
                        if (name.Length > 0 && e.Data != null && e.Data.Length > 0) {
                            string monoPath = ResolveUnder(baseDir,
                                "resource\\entity\\" + SafeJoin(entitySubdir, name), s.Tag, r);
                            if (monoPath != null) r.Planned.Add(MakeFile(s.Tag, e, monoPath));
                        }
                    } else {
                        // A nameless entry falls back to "<model>\<tag>", or to the bare tag when
                        // the model folder is empty.
                        if (name.Length == 0)
                            name = (model.Length > 0 ? model + "\\" + s.Tag : s.Tag);

                        string path = ResolveUnder(baseDir, info.InstallRelative + name, s.Tag, r);
                        if (path != null) r.Planned.Add(MakeFile(s.Tag, e, path));
                    }
                }
            }

            // trailer: textures / material / model
            List<QuanoliaEntry> trailer = pkg.TrailerEntries;
            // The set is built before the loop so that every .mtl, wherever it sits in the
            // trailer, sees the textures carried anywhere in the package.
            HashSet<string> relocated = CollectRelocatedTextures(trailer, model);
            for (int ti = 0; ti < trailer.Count; ti++) {
                QuanoliaEntry e = trailer[ti];
                // Raw-tail entries, markers that are not trailer tags, zero-size entries and
                // nameless entries produce no file.
                if (e.RawTail) continue;          // verbatim on the wire, no file of its own
                if (!QuanoliaLayout.IsTrailerTag(e.Marker)) continue;
                if (e.Size <= 0) continue;
                string name = e.Name.Replace('/', '\\').TrimStart('\\');
                if (name.Length == 0) continue;

                // The preview names 0.jpg, 0.png and 0.bmp are never given the model prefix.
                bool modelFile = name.Equals("0.jpg", StringComparison.OrdinalIgnoreCase)
                              || name.Equals("0.png", StringComparison.OrdinalIgnoreCase)
                              || name.Equals("0.bmp", StringComparison.OrdinalIgnoreCase);
                // A texture name without a folder gains the model prefix: "hull.dds" with model
                // "Tiger" becomes "Tiger_hull.dds", while "Tiger_hull.dds" and "sub\hull.dds" stay
                // as they are; this matches the "Tiger_" suffix TransformMtl writes into material
                // paths.
                if (QuanoliaLayout.IsTextureMarker(e.Marker) && name.IndexOf('\\') < 0 && !modelFile
                        && !name.StartsWith(model + "_", StringComparison.OrdinalIgnoreCase))
                    name = model + "_" + name;

                // An empty root from TrailerRoot means this marker has no install place for the
                // given entity group and model, so the entry is dropped.
                string root = QuanoliaLayout.TrailerRoot(e.Marker, target.EntityGroup, model);
                if (root.Length == 0) continue;

                byte[] payload = e.Data;
                string ext = Path.GetExtension(name);
                // Only entries under a model marker have their .mtl or .mdl payload rewritten;
                // every other file keeps its bytes.
                if (QuanoliaLayout.IsModelMarker(e.Marker)) {
                    if (string.Equals(ext, ".mtl", StringComparison.OrdinalIgnoreCase)) {
                        payload = TransformMtl(e.Data, model, relocated);
                    } else if (string.Equals(ext, ".mdl", StringComparison.OrdinalIgnoreCase)) {
                        payload = TransformMdl(e.Data, model);
                    }
                }
                PlannedFile pf = MakeFile(e.Marker, e, ResolveUnder(baseDir, root + name, e.Marker, r));
                if (pf.FullPath == null) continue;
                // As with section files, a replaced payload brings its own Size.
                if (!ReferenceEquals(payload, e.Data)) {
                    pf.Data = payload; pf.Size = payload == null ? 0 : payload.Length;
                }
                r.Planned.Add(pf);
            }

            // Scaffolding is appended after the package's own files, so a package that carries its
            // own include section has already planned those entries.
            AddScaffold(pkg, target, r, baseDir);
            return r;
        }

        /// <summary>Remove the type marker from the end of the payload when it is there.</summary>
        static byte[] TrimTypeMarker(byte[] data, string typePrefix) {
            // Null or empty data and an empty type prefix leave the payload untouched.
            if (data == null || data.Length == 0 || string.IsNullOrEmpty(typePrefix)) return data;
            byte[] marker = ByteUtil.FromAnsi(typePrefix);
            if (marker.Length == 0 || data.Length < marker.Length) return data;
            // The ANSI bytes of the prefix are compared with the last bytes of the payload; with
            // prefix "ABC", data "xyzABC" becomes "xyz", while "xyzAB" is returned unchanged.
            int start = data.Length - marker.Length;
            for (int i = 0; i < marker.Length; i++)
                if (data[start + i] != marker[i]) return data;
            // A fresh shorter array is returned, leaving the caller's original bytes as they were.
            byte[] trimmed = new byte[start];
            Array.Copy(data, trimmed, start);
            return trimmed;
        }

        /// <summary>Keep the optional part of a plan only when the user asked for it.</summary>
        public static void KeepOptional(InstallResult plan, bool shared, bool pack) {
            if (plan == null) return;
            // Walking backwards keeps indices valid across RemoveAt. The "pack" group follows the
            // pack flag; every other optional file, the "shared" group among them, follows the
            // shared flag.
            for (int i = plan.Planned.Count - 1; i >= 0; i--) {
                PlannedFile pf = plan.Planned[i];
                if (!pf.Optional) continue;
                bool keep = string.Equals(pf.OptionalGroup, "pack", StringComparison.OrdinalIgnoreCase)
                    ? pack : shared;
                if (!keep) plan.Planned.RemoveAt(i);
            }
        }

        /// <summary>Keep only the optional files whose paths are listed.</summary>
        public static void KeepOptional(InstallResult plan, System.Collections.Generic.ICollection<string> keepPaths) {
            if (plan == null) return;
            for (int i = plan.Planned.Count - 1; i >= 0; i--) {
                PlannedFile pf = plan.Planned[i];
                if (!pf.Optional) continue;
                // A null collection removes every optional file; matching uses the collection's
                // own comparer on the full path.
                if (keepPaths == null || !keepPaths.Contains(pf.FullPath)) plan.Planned.RemoveAt(i);
            }
        }

        // ------------------------------------------------------------------
        // MOD scaffolding for a standalone package install
        // ------------------------------------------------------------------
        static void AddScaffold(QuanoliaPackage pkg, InstallTarget target, InstallResult r, string baseDir) {
            // No scaffolding without a MOD name.
            if (target == null || target.Profile == null) return;
            // Without a MOD name there is no scaffolding at all: no mod.info, no include file, no
            // entity-set entry.
            if (string.IsNullOrEmpty(target.ModName)) return;

            string modInfo = Path.Combine(baseDir, "mod.info");
            // mod.info is planned only when it does not exist at planning time; ApplyPlan checks
            // again before writing, so a file that appears in between is kept.
            if (!File.Exists(modInfo)) {
                PlannedFile pf = new PlannedFile();
                pf.SectionTag = "mod.info"; pf.SourceName = "mod.info"; pf.FullPath = modInfo;
                pf.Data = ByteUtil.FromAnsi(target.Profile.ModInfoText(
                    target.ModName, target.GameVersion));
                pf.Size = pf.Data.Length; pf.SpecialKind = "modinfo";
                r.Planned.Add(pf);
            }

            // A package with its own include section already plans the include files.
            if (pkg.Find(Secrets.S(Secrets.TagTankInc)) != null) return;

            // Reached only when the package has no include section, so these entries are not
            // planned twice.
            string entSetDir = GameRegistry.FindEntitySetDirectory(baseDir, true);
            string incPath = Path.Combine(entSetDir, Secrets.S(Secrets.IncFileName));
            // An empty include file is planned only when none exists yet; the entity-set entry
            // below is planned in every case and ApplyPlan decides whether the line is really
            // needed.
            if (!File.Exists(incPath)) {
                PlannedFile pf = new PlannedFile();
                pf.SectionTag = "tank_inc"; pf.SourceName = Secrets.S(Secrets.IncFileName); pf.FullPath = incPath;
                pf.Data = new byte[0]; pf.SpecialKind = "inc-empty";
                r.Planned.Add(pf);
            }
            PlannedFile es = new PlannedFile();
            es.SectionTag = "tank_inc"; es.SourceName = Secrets.S(Secrets.EntitySetFileName);
            es.FullPath = Path.Combine(entSetDir, Secrets.S(Secrets.EntitySetFileName));
            es.SpecialKind = "entityset-include";
            r.Planned.Add(es);
            r.EntitySetPath = es.FullPath;
            r.IncPath = incPath;
        }

        /// <summary>
        /// Joins with exactly one backslash: SafeJoin("Tiger\\", "a.dds") gives "Tiger\a.dds"; an
        /// empty first part returns the second unchanged.
        /// </summary>
        static string SafeJoin(string a, string b) {
            if (string.IsNullOrEmpty(a)) return b;
            return a.TrimEnd('\\') + "\\" + b;
        }

        // ------------------------------------------------------------------
        // model icon slots
        // ------------------------------------------------------------------
        static string IconFileName(string modelFolder, string name, string forceExt) {
            // The forced extension is added only when the name has none.
            if (Path.GetExtension(name).Length == 0 && forceExt.Length > 0) name += forceExt;
            if (!string.IsNullOrEmpty(modelFolder)) {
                string prefix = modelFolder.TrimEnd('\\') + "_";
                // Names with a folder, and names already starting with "<model>_" in any case, are
                // left unprefixed.
                if (name.IndexOf('\\') < 0 && !name.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
                    name = prefix + name;
            }
            return name;
        }

        /// <summary>
        /// fullPath may be null when ResolveUnder rejected the entry; every caller tests
        /// pf.FullPath before adding the result to the plan.
        /// </summary>
        static PlannedFile MakeFile(string tag, QuanoliaEntry e, string fullPath) {
            // pf.Data aliases e.Data. Callers that change the payload on the result
            // must set pf.Size to the replacement's length.
            return new PlannedFile() { SectionTag = tag, SourceName = e.Name, FullPath = fullPath, Size = e.Size, Data = e.Data };
        }

        /// <summary>Take off a bare "&lt;…&gt;" last line. The line must hold only word
        /// characters between its brackets, at least one of them, and nothing but
        /// whitespace in front of its "&lt;"; otherwise the payload is left alone.</summary>
        static byte[] StripBareTrailingMarker(byte[] data, out bool stripped) {
            stripped = false;
            // Payloads shorter than four bytes are never stripped.
            if (data == null || data.Length < 4) return data;

            int end = data.Length - 1;
            while (end >= 0 && (data[end] == 10 || data[end] == 13)) end--;
            if (end < 0 || data[end] != 62) return data;            // does not end on ">"

            int lt = end;
            while (lt >= 0 && data[lt] != 60) lt--;                 // opening "<"
            if (lt < 0) return data;

            for (int i = lt + 1; i < end; i++) {                    // only word characters inside
                byte c = data[i];
                // Word characters here are ASCII letters, digits, underscore and hyphen; a space
                // or dot between the brackets keeps the payload as data.
                bool word = (c >= 97 && c <= 122) || (c >= 65 && c <= 90)
                         || (c >= 48 && c <= 57) || c == 95 || c == 45;
                if (!word) return data;
            }
            if (end - lt < 2) return data;                          // "<>" holds nothing

            // Finds the start of the line holding the '<' by scanning back to the previous LF, or
            // to the start of the data.
            int lineStart = lt - 1;
            while (lineStart >= 0 && data[lineStart] != 10) lineStart--;
            lineStart++;
            // Only spaces, tabs and CR may sit before the '<'; anything else means the marker
            // shares a line with content.
            for (int i = lineStart; i < lt; i++)
                if (data[i] != 32 && data[i] != 9 && data[i] != 13) return data;   // data, not a closing line

            // The cut keeps everything before the line start, including the preceding line break:
            // "a\r\n<end>\r\n" gives end 7, lt 3, lineStart 3, and the result "a\r\n".
            byte[] cut = new byte[lineStart];
            Array.Copy(data, cut, lineStart);
            stripped = true;
            return cut;
        }

        /// <summary>Base names of every texture the package carries as its own file.
        /// Only names without a folder count; preview images are left out.</summary>
        static HashSet<string> CollectRelocatedTextures(List<QuanoliaEntry> trailer, string modelFolder) {
            HashSet<string> set = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            if (trailer == null) return set;
            for (int i = 0; i < trailer.Count; i++) {
                QuanoliaEntry e = trailer[i];
                // Uses the same filters and name normalization as the trailer loop in Plan, so the
                // set names exactly the textures that loop installs without a folder.
                if (e == null || e.RawTail) continue;
                if (!QuanoliaLayout.IsTextureMarker(e.Marker) || e.Size <= 0) continue;
                string name = e.Name.Replace('/', '\\').TrimStart('\\');
                if (name.Length == 0 || name.IndexOf('\\') >= 0) continue;
                if (name.Equals("0.jpg", StringComparison.OrdinalIgnoreCase)
                 || name.Equals("0.png", StringComparison.OrdinalIgnoreCase)
                 || name.Equals("0.bmp", StringComparison.OrdinalIgnoreCase)) continue;
                // Stored without extension and without the model prefix: "hull.dds" is stored as
                // "hull", which is the form quoted in .mtl files.
                set.Add(Path.GetFileNameWithoutExtension(name));
            }
            return set;
        }

        /// <summary>
        /// QuotedName matches only quoted runs of ASCII letters, digits, underscore and hyphen, so
        /// quoted paths holding '/' or '.' never match; QuotedAny matches any non-empty quoted text
        /// and is what RestoreMtl uses.
        /// </summary>
        static readonly Regex QuotedName = new Regex("\"([A-Za-z0-9_\\-]+)\"", RegexOptions.Compiled);
        static readonly Regex QuotedAny = new Regex("\"([^\"]+)\"", RegexOptions.Compiled);

        /// <summary>Rewrite the bare quoted texture names inside an .mtl so they read
        /// "$/model/&lt;model&gt;/&lt;model&gt;_x".</summary>
        internal static byte[] TransformMtl(byte[] raw, string modelName) {
            // A null set rewrites every matching quoted name.
            return TransformMtl(raw, modelName, null);
        }

        /// <summary>When <paramref name="relocated"/> is given, only the names it holds
        /// are rewritten.</summary>
        internal static byte[] TransformMtl(byte[] raw, string modelName, HashSet<string> relocated) {
            if (raw == null || raw.Length == 0) return raw;
            string model = (modelName ?? "").Trim();
            if (model.Length == 0) return raw;
            string text = ByteUtil.ToAnsi(raw);
            // Example: model "Tiger" and "hull" give "$/model/Tiger/Tiger_hull"; names missing
            // from a non-null set are put back exactly as they were.
            string prefix = "$/model/" + model + "/" + model + "_";
            string rewritten = QuotedName.Replace(text, delegate(Match m) {
                string name = m.Groups[1].Value;
                if (relocated != null && !relocated.Contains(name)) return "\"" + name + "\"";
                return "\"" + prefix + name + "\"";
            });
            // The original array is returned when no text changed, which the caller's reference
            // test reads as "payload unchanged".
            if (!string.Equals(rewritten, text, StringComparison.Ordinal)) return ByteUtil.FromAnsi(rewritten);
            return raw;
        }

        /// <summary>Undo <see cref="TransformMtl(byte[], string)"/>: a quoted path
        /// "$/model/&lt;model&gt;/&lt;model&gt;_x" becomes the bare name "x". Only this
        /// package's own prefix is rewritten, only when one leaf remains, and, when
        /// <paramref name="packedTextures"/> is given, only for names it holds; any
        /// other path is left exactly as found.</summary>
        internal static byte[] RestoreMtl(byte[] raw, string modelName, HashSet<string> packedTextures) {
            if (raw == null || raw.Length == 0) return raw;
            string model = (modelName ?? "").Trim();
            if (model.Length == 0) return raw;
            string text = ByteUtil.ToAnsi(raw);
            string prefix = "$/model/" + model + "/" + model + "_";
            string rewritten = QuotedAny.Replace(text, delegate(Match m) {
                string path = m.Groups[1].Value;
                // Only quoted paths starting with this model's prefix, compared ignoring case, are
                // candidates; everything else is returned as matched.
                if (!path.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
                    return "\"" + path + "\"";                  // not ours to rewrite
                string bare = path.Substring(prefix.Length);
                // Example: "$/model/Tiger/Tiger_hull" becomes "hull", but
                // "$/model/Tiger/Tiger_a/b" and a bare prefix with nothing after it stay as found.
                if (bare.Length == 0 || bare.IndexOf('/') >= 0 || bare.IndexOf('\\') >= 0)
                    return "\"" + path + "\"";                  // deeper than one leaf: left exactly as found
                if (packedTextures != null && !packedTextures.Contains(bare))
                    return "\"" + path + "\"";
                return "\"" + bare + "\"";
            });
            if (!string.Equals(rewritten, text, StringComparison.Ordinal)) return ByteUtil.FromAnsi(rewritten);
            return raw;
        }

        /// <summary>Rewrite a packaged .mdl header for the install layout. Only the
        /// header before "{Skeleton" is touched: ";Exported by:" and ";File:" lines are
        /// restamped, every other line is left as found.</summary>
        internal static byte[] TransformMdl(byte[] raw, string modelName) {
            if (raw == null || raw.Length == 0) return raw;
            string model = (modelName ?? "").Trim();
            if (model.Length == 0) return raw;
            string text = ByteUtil.ToAnsi(raw);
            int payload = text.IndexOf("{Skeleton", StringComparison.Ordinal);
            // Without "{Skeleton", or with it at the very start, there is no header and the
            // payload is returned unchanged.
            if (payload <= 0) return raw;
            string head = text.Substring(0, payload);
            string tail = text.Substring(payload);
            // The header's own line ending is kept: CRLF if any appears in it, otherwise LF; lines
            // are split on LF after folding CRLF.
            string eol = head.IndexOf("\r\n", StringComparison.Ordinal) >= 0 ? "\r\n" : "\n";
            string[] lines = head.Replace("\r\n", "\n").Split(new char[] { '\n' });
            for (int i = 0; i < lines.Length; i++) {
                string l = lines[i];
                // Example: ";File: tank.obj" with model "Tiger" becomes ";File:        Tiger.obj",
                // and any ";Exported by:" line is replaced whole; the text from "{Skeleton" on is
                // appended untouched.
                if (l.StartsWith(";Exported by:", StringComparison.OrdinalIgnoreCase))
                    lines[i] = ";Exported by: quanolia";
                else if (l.StartsWith(";File:", StringComparison.OrdinalIgnoreCase))
                    lines[i] = ";File:        " + model + ".obj";
            }
            string result = String.Join(eol, lines) + tail;
            if (!string.Equals(result, text, StringComparison.Ordinal)) return ByteUtil.FromAnsi(result);
            return raw;
        }

        static PlannedFile MakeSharedFile(string tag, QuanoliaEntry e, string fullPath) {
            PlannedFile pf = MakeFile(tag, e, fullPath);
            // Shared files are optional, are never overwritten when present, and Uninstall keeps
            // them.
            pf.SkipIfExists = true; pf.Optional = true; pf.OptionalGroup = "shared";
            return pf;
        }

        // Sections whose files are shared with the rest of the game: an existing copy is kept.
        static bool IsSharedSection(string tag) {
            // Five section tags count as shared, compared ignoring case.
            return Same(tag, Secrets.S(Secrets.TagGun)) || Same(tag, Secrets.S(Secrets.TagShell)) || Same(tag, Secrets.S(Secrets.TagSound))
                || Same(tag, Secrets.S(Secrets.TagSound2)) || Same(tag, Secrets.S(Secrets.TagAmmo));
        }

        static bool Same(string a, string b) { return string.Equals(a, b, StringComparison.OrdinalIgnoreCase); }

        // The three icon slot sections.
        static bool IsIconSection(string tag) { return Same(tag, Secrets.S(Secrets.TagUnitIcon)) || Same(tag, Secrets.S(Secrets.TagUnitIcon2)) || Same(tag, Secrets.S(Secrets.TagUnitIconSmall)); }

        // ------------------------------------------------------------------
        // file writing
        // ------------------------------------------------------------------
        public static InstallResult Apply(QuanoliaPackage pkg, InstallTarget target, bool dryRun) {
            // A dry run returns the plan itself, so callers can show it before writing.
            InstallResult plan = Plan(pkg, target);
            return ApplyPlan(target, plan, dryRun);
        }

        public static InstallResult ApplyPlan(InstallTarget target, InstallResult r, bool dryRun) {
            if (r == null) return new InstallResult();
            // In a dry run nothing is written and Written, Skipped and Errors hold only what Plan
            // recorded.
            if (dryRun) return r;

            for (int i = 0; i < r.Planned.Count; i++) {
                PlannedFile pf = r.Planned[i];
                // An icon entry of size zero is reported as an empty slot instead of writing an
                // empty image.
                if (pf.Size == 0 && IsIconSection(pf.SectionTag)) {
                    r.Skipped.Add(pf.FullPath + " (empty icon slot)");
                    continue;
                }
                try {
                    if (pf.SpecialKind == "inc") {
                        // The include payload is merged into the existing file rather than
                        // replacing it; false means the exact bytes were already there.
                        bool changed = MergeIncludePayload(pf.FullPath, pf.Data);
                        if (changed) { r.Written.Add(pf.FullPath); r.BytesWritten += pf.Size; }
                        else r.Skipped.Add(pf.FullPath + " (already contains this tank)");
                        continue;
                    }
                    if (pf.SpecialKind == "entityset-include") {
                        // Adds the include line to the entity set; EntitySetUpdated is set
                        // whenever this entry is reached, IncludeAdded only when a line was really
                        // written.
                        bool added = AddIncludeLine(pf.FullPath, Secrets.S(Secrets.IncFileName),
                            target.EntitySetTemplate);
                        r.EntitySetUpdated = true; r.IncludeAdded = added;
                        if (added) r.Written.Add(pf.FullPath);
                        else r.Skipped.Add("entity.set already references the inc");
                        continue;
                    }
                    if (pf.SpecialKind == "modinfo") {
                        // mod.info and the empty include file are created only when missing and
                        // are never overwritten.
                        if (File.Exists(pf.FullPath)) { r.Skipped.Add(pf.FullPath + " (exists, kept)"); continue; }
                        ByteUtil.EnsureParentDirectory(pf.FullPath);
                        File.WriteAllBytes(pf.FullPath, pf.Data);
                        r.Written.Add(pf.FullPath); r.BytesWritten += pf.Size; continue;
                    }
                    if (pf.SpecialKind == "inc-empty") {
                        if (File.Exists(pf.FullPath)) { r.Skipped.Add(pf.FullPath + " (exists, kept)"); continue; }
                        ByteUtil.EnsureParentDirectory(pf.FullPath);
                        File.WriteAllBytes(pf.FullPath, new byte[0]);
                        r.Written.Add(pf.FullPath); continue;
                    }
                    // An entry without data, such as a stray entity-set placeholder, is passed
                    // over without any note in the result.
                    if (pf.Data == null) continue;
                    if (pf.SkipIfExists && File.Exists(pf.FullPath)) {
                        r.Skipped.Add(pf.FullPath + " (exists, kept)"); continue;
                    }
                    ByteUtil.EnsureParentDirectory(pf.FullPath);
                    File.WriteAllBytes(pf.FullPath, pf.Data);
                    r.Written.Add(pf.FullPath); r.BytesWritten += pf.Size;
                } catch (Exception e) {
                    r.Errors.Add(pf.FullPath + " : " + e.Message);
                    Logger.Error("install write failed: " + pf.FullPath, e);
                }
            }
            // The post-install check runs even when some writes failed; its own exceptions are
            // logged and do not reach the caller.
            try { ModPreflight.VerifyWritten(target, r); }
            catch (Exception ex) { Logger.Error("post-install preflight failed", ex); }
            return r;
        }

        // Appending a package's declarations to an existing include file must not
        // leave it without the opening token.
        static bool MergeIncludePayload(string incPath, byte[] payload) {
            // Nothing to merge means no change, so the entry is reported as already present.
            if (payload == null || payload.Length == 0) return false;
            byte[] tank1Tok = ByteUtil.FromAnsi("{\"tank1\"");
            // A new include file starts with the Tank1 template followed by the payload.
            if (!File.Exists(incPath)) {
                ByteUtil.EnsureParentDirectory(incPath);
                File.WriteAllBytes(incPath, ByteUtil.Concat(new byte[][] { IncTemplates.Tank1, payload }));
                return true;
            }
            byte[] existing = File.ReadAllBytes(incPath);
            // The whole payload is searched for byte-for-byte; if found, the file is left as it is
            // and the caller reports it as already installed.
            if (ContainsBytes(existing, payload)) return false;
            // A non-empty file missing the {"tank1" opening token gets the template placed in
            // front before the payload is appended.
            if (existing.Length > 0 && !ContainsBytes(existing, tank1Tok))
                existing = ByteUtil.Concat(new byte[][] { IncTemplates.Tank1, existing });
            byte[] lead = new byte[0];
            // CRLF is inserted only when the existing content does not already end in CR or LF, so
            // the payload starts on its own line.
            if (existing.Length > 0 && existing[existing.Length - 1] != 0x0A && existing[existing.Length - 1] != 0x0D)
                lead = ByteUtil.FromAnsi("\r\n");
            byte[] merged = ByteUtil.Concat(new byte[][] { existing, lead, payload });
            File.WriteAllBytes(incPath, merged);
            return true;
        }

        /// <summary>
        /// Plain byte search from offset zero; a needle found anywhere counts.
        /// </summary>
        static bool ContainsBytes(byte[] data, byte[] needle) {
            return ByteUtil.IndexOf(data, needle, 0) >= 0;
        }

        // ------------------------------------------------------------------
        // uninstall: delete exactly the non-shared files the package defines, keep
        // the include files, mod.info and shared files
        // ------------------------------------------------------------------
        public static InstallResult Uninstall(QuanoliaPackage pkg, InstallTarget target, bool dryRun) {
            // The plan is rebuilt from the same package and target, so the paths deleted here are
            // the ones an install would write, with no KeepOptional filtering applied.
            InstallResult r = Plan(pkg, target);
            if (dryRun) return r;
            for (int i = 0; i < r.Planned.Count; i++) {
                PlannedFile pf = r.Planned[i];
                try {
                    // Include, entity-set, mod.info and empty-include entries may be used by other
                    // packages and are kept.
                    if (pf.SpecialKind == "entityset-include" || pf.SpecialKind == "inc"
                            || pf.SpecialKind == "modinfo" || pf.SpecialKind == "inc-empty") {
                        r.Skipped.Add(pf.FullPath + " (shared, kept)");
                        continue;
                    }
                    if (pf.SkipIfExists) { r.Skipped.Add(pf.FullPath + " (shared, kept)"); continue; }
                    // On uninstall Written lists the files actually deleted; planned files that
                    // were already absent go to Skipped.
                    if (File.Exists(pf.FullPath)) { File.Delete(pf.FullPath); r.Written.Add(pf.FullPath); }
                    else r.Skipped.Add(pf.FullPath);
                } catch (Exception e) { r.Errors.Add(pf.FullPath + " : " + e.Message); }
            }
            // A MOD install prunes every empty folder under the MOD directory; a game-directory
            // install prunes only the folders above each deleted file.
            if (!string.IsNullOrEmpty(target.ModName)) TryPruneEmptyUnder(target.BaseDirectory);
            else for (int i = 0; i < r.Written.Count; i++) TryPruneEmptyParents(r.Written[i], target.BaseDirectory);
            return r;
        }

        static void TryPruneEmptyParents(string filePath, string baseDir) {
            if (string.IsNullOrEmpty(baseDir) || string.IsNullOrEmpty(filePath)) return;
            try {
                string bound = Path.GetFullPath(baseDir);
                if (!bound.EndsWith(Path.DirectorySeparatorChar.ToString(), StringComparison.Ordinal)) bound += Path.DirectorySeparatorChar;
                string d = Path.GetDirectoryName(filePath);
                // Climbs from the file's folder towards the base, deleting while each folder
                // exists and is empty; the base itself stops the loop because, without its
                // trailing separator, it does not match the bound. Any exception ends pruning
                // silently.
                while (!string.IsNullOrEmpty(d) && d.Length >= bound.Length
                        && d.StartsWith(bound, StringComparison.OrdinalIgnoreCase)
                        && Directory.Exists(d) && Directory.GetFileSystemEntries(d).Length == 0) {
                    Directory.Delete(d);
                    d = Path.GetDirectoryName(d);
                }
            } catch { }
        }

        static void TryPruneEmptyUnder(string baseDir) {
            if (string.IsNullOrEmpty(baseDir) || !Directory.Exists(baseDir)) return;
            try {
                string[] dirs = Directory.GetDirectories(baseDir, "*", SearchOption.AllDirectories);
                // A folder is removed only if it holds no files and no subfolders when it is
                // reached; failures on single folders are ignored and the base directory itself is
                // never deleted.
                Array.Reverse(dirs);
                foreach (string d in dirs) {
                    try {
                        if (Directory.GetFiles(d).Length == 0 && Directory.GetDirectories(d).Length == 0)
                            Directory.Delete(d);
                    } catch { }
                }
            } catch { }
        }

        // ------------------------------------------------------------------
        // add our include line to the entity set
        // ------------------------------------------------------------------
        public static bool AddIncludeLine(string entitySetPath, string incFileName) {
            // An empty template makes WithInclude fall back to its built-in entity-set text.
            return AddIncludeLine(entitySetPath, incFileName, "");
        }

        /// <summary>Insert the include line before the last top-level closing brace.
        /// A missing or empty entity set is written from the template. Returns false
        /// when the file already names the include.</summary>
        public static bool AddIncludeLine(string entitySetPath, string incFileName, string templateText) {
            byte[] raw;
            // A missing entity set is created from the template with the include line and counts
            // as added.
            if (File.Exists(entitySetPath)) {
                raw = File.ReadAllBytes(entitySetPath);
            } else {
                raw = ByteUtil.FromAnsi(WithInclude(templateText, incFileName));
                ByteUtil.EnsureParentDirectory(entitySetPath);
                File.WriteAllBytes(entitySetPath, raw);
                return true;
            }
            // An existing but empty file is rewritten the same way.
            if (raw.Length == 0) {
                File.WriteAllBytes(entitySetPath, ByteUtil.FromAnsi(WithInclude(templateText, incFileName)));
                return true;
            }
            byte[] incBytes = ByteUtil.FromAnsi(incFileName);
            // Any occurrence of the include name's bytes, in exact case, counts as already
            // included.
            if (ByteUtil.IndexOf(raw, incBytes, 0) >= 0) return false;

            // The new line is CRLF, a tab, the include directive, then the quoted file name and a
            // closing parenthesis.
            byte[] line = ByteUtil.FromAnsi("\r\n\t" + Secrets.S(Secrets.IncludeDirective) + "\"" + incFileName + "\")");
            // The line goes just before the closing brace of the last top-level block; without one
            // the line is appended followed by a new closing brace.
            int brace = LastTopLevelBrace(raw);
            byte[] merged;
            if (brace < 0)
                merged = ByteUtil.Concat(new byte[][] { raw, line, ByteUtil.FromAnsi("\r\n}\r\n") });
            else
                merged = ByteUtil.Concat(new byte[][] {
                    ByteUtil.Slice(raw, 0, brace),
                    line,
                    ByteUtil.Slice(raw, brace, raw.Length - brace)
                });
            File.WriteAllBytes(entitySetPath, merged);
            return true;
        }

        static string WithInclude(string templateText, string incFileName) {
            // Without a template a built-in entity list already naming one include file is used;
            // if that text, or the given template, already names incFileName in any case, it is
            // returned as is.
            string t = string.IsNullOrEmpty(templateText) ? "{entities\r\n\t(include \"tank_quanolia.inc\")\r\n}" : templateText;
            if (t.IndexOf(incFileName, StringComparison.OrdinalIgnoreCase) >= 0) return t;
            int end = t.LastIndexOf('}');
            string line = "\r\n\t" + Secrets.S(Secrets.IncludeDirective) + "\"" + incFileName + "\")";
            if (end < 0) return t + line;
            // Whitespace before the last '}' is trimmed, the include line and "\r\n}" follow it,
            // and any text after that brace is dropped.
            return t.Substring(0, end).TrimEnd(default(char[])) + line + "\r\n}";
        }

        static int LastTopLevelBrace(byte[] raw) {
            // Braces are counted byte by byte with no regard to quotes or comments; idx is the
            // last '}' that brings depth back to zero, so "{a{b}}" gives 5, and a file without
            // such a brace gives -1.
            int depth = 0, idx = -1;
            for (int i = 0; i < raw.Length; i++) {
                byte b = raw[i];
                if (b == '{') depth++;
                else if (b == '}') { depth--; if (depth == 0) idx = i; }
            }
            return idx;
        }

        // ------------------------------------------------------------------
        // remove our include lines (on uninstall)
        // ------------------------------------------------------------------
        public static void RemoveIncludeLine(string entitySetPath, string incFileName) {
            // A missing entity set is left alone.
            if (!File.Exists(entitySetPath)) return;
            byte[] raw = File.ReadAllBytes(entitySetPath);
            string text = ByteUtil.ToAnsi(raw);
            string[] lines = text.Replace("\r\n", "\n").Split('\n');
            StringBuilder sb = new StringBuilder();
            bool first = true;
            for (int i = 0; i < lines.Length; i++) {
                // Every line naming the include file, ignoring case, is dropped; the rest are
                // rejoined with CRLF and written back in the ANSI encoding.
                if (lines[i].IndexOf(incFileName, StringComparison.OrdinalIgnoreCase) >= 0) continue;
                if (!first) sb.Append("\r\n");
                sb.Append(lines[i]);
                first = false;
            }
            File.WriteAllText(entitySetPath, sb.ToString(), ByteUtil.Ansi);
        }

        // ------------------------------------------------------------------
        // check for existing targets
        // ------------------------------------------------------------------
        public static List<string> ExistingConflicts(InstallResult plan) {
            List<string> list = new List<string>();
            for (int i = 0; i < plan.Planned.Count; i++) {
                PlannedFile pf = plan.Planned[i];
                // Only plain files count: special kinds, shared entries and any optional entry are
                // never reported, as ApplyPlan handles those itself.
                if (pf.SpecialKind.Length > 0) continue;
                if (pf.SkipIfExists || pf.Optional) continue;
                if (File.Exists(pf.FullPath)) list.Add(pf.FullPath);
            }
            return list;
        }
    }
}
