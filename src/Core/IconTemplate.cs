/*
 * Finds the pixel size a game expects for one kind of interface image (a role) on a given engine,
 * then picks template PSD frames from a folder named after that size. Resolve checks the role
 * against the engine and calls Measure. Measure tries, in turn, the mod's scene folder, that
 * folder's child folders, two game scene layouts, the game's pak archives and then a small
 * built-in size table, and it caches the result per argument tuple in a static dictionary. Next,
 * the group folders under the template root whose names match the size key and hold PSD files
 * become candidates. SuggestGroup chooses one by engine, and FillFiles takes the first frames;
 * SelectGroup can later switch groups. Because of the cache, changes on disk are not seen until
 * ClearMeasureCache runs.
 */
using System;
using System.IO;
using System.Collections.Generic;

namespace TortaNor.Core
{
    /// <summary>
    /// 规范图标模板。
    ///
    /// 流程：角色 → 尺寸 → 规范帧。
    ///  ① 角色决定图标所在的 scene 子目录，以及适用于哪些引擎。
    ///  ② 尺寸按以下顺序测量：mod 目录、mod 子目录、游戏目录、游戏 pak，最后才用已知尺寸。
    ///     尺寸不能写死，不同引擎的同一角色尺寸不同。
    ///  ③ 帧取自程序目录 icon\ 下与尺寸键（宽x高）对应的组目录里的 *.psd。
    /// </summary>
    static class IconTemplate
    {
        // —— 角色 ——
        // Engines：空 = 所有引擎都有；否则是该角色存在的引擎白名单。
        // PerModelDir ：该角色的数据按模型各存一个目录（结构建筑、整车图）。
        internal sealed class Role
        {
            /// <summary>
            /// Matched case-insensitively by FindRole and also part of Measure's cache key.
            /// </summary>
            public string Key = "";            // 角色键
            public string LabelKey = "";      // Loc 键；用于 UI 显示
            /// <summary>
            /// Used as the scene subfolder name in every measured path and inside the pak search
            /// needle "/scene/&lt;Dir&gt;/".
            /// </summary>
            public string Dir = "";            // 规范目录名
            public bool PerModelDir;
            /// <summary>
            /// FillFiles takes at most this many sorted frames; a value of zero or less falls back
            /// to 4.
            /// </summary>
            public int States = 4;             // 每组取的帧数
            public string NamePrefix = "";     // 规范文件前缀
            /// <summary>
            /// Each comma-separated entry is trimmed and compared case-insensitively, so "cta, goh"
            /// also matches "GOH".
            /// </summary>
            public string Engines = "";        // 逗号分隔的白名单；空 = 全引擎
            /// <summary>
            /// When set, Resolve shows this text instead of the generic no-size message with the
            /// folder name.
            /// </summary>
            public string MissingNoteKey = ""; // 测不到尺寸时显示的说明
        }

        // 只列有规范目录的角色。
        internal static readonly Role[] Roles = new Role[]
        {
            new Role { Key = "unit_icon",       LabelKey = "psd.role.icon", Dir = "unit_icon",       States = 4, NamePrefix = "" },
            new Role { Key = "unit_icon_small", LabelKey = "psd.role.small", Dir = "unit_icon_small", States = 4, NamePrefix = "" },
            new Role { Key = "portrait_squad",  LabelKey = "psd.role.portrait",  Dir = "portrait_squad",  States = 4, NamePrefix = "", Engines = "cta,coldwar,goh" },
            new Role { Key = "structure",       LabelKey = "psd.role.structure", Dir = "structure",      PerModelDir = true, States = 1, NamePrefix = "scheme" },
            new Role { Key = "vehicle_view",    LabelKey = "psd.role.vehicle",   Dir = "vehicle_view",   PerModelDir = true, States = 1, NamePrefix = "body", Engines = "cta,coldwar,goh",
                       MissingNoteKey = "psd.missing.vehicle" },
        };

        /// <summary>
        /// Linear, case-insensitive search; a null or unknown key matches nothing and returns null.
        /// </summary>
        internal static Role FindRole(string key)
        {
            for (int i = 0; i < Roles.Length; i++)
                if (string.Equals(Roles[i].Key, key, StringComparison.OrdinalIgnoreCase)) return Roles[i];
            return null;
        }

        /// <summary>
        /// A null role never applies, and an empty list applies to every engine. For example,
        /// engine "GOH" against "cta,coldwar,goh" is lowered to "goh", matches the third entry and
        /// returns true.
        /// </summary>
        internal static bool RoleApplies(Role role, string engine)
        {
            if (role == null) return false;
            if (role.Engines.Length == 0) return true;
            string e = (engine ?? "").ToLowerInvariant();
            foreach (string part in role.Engines.Split(','))
                if (string.Equals(part.Trim(), e, StringComparison.OrdinalIgnoreCase)) return true;
            return false;
        }

        // ========================================================================
        // 规范图标组（目录）
        // ========================================================================

        // 规范组根目录：默认是程序目录下的 icon\，可被覆盖。测量结果按参数缓存。
        static string _rootOverride = "";
        /// <summary>
        /// Holds failed results (Measured false) as well as successes, so a miss is not measured
        /// again until ClearMeasureCache. Callers get the shared Info instance.
        /// </summary>
        static readonly Dictionary<string, Info> _measured = new Dictionary<string, Info>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Null becomes "", which puts Root back to the program's icon folder.
        /// </summary>
        internal static void SetRootOverride(string dir) { _rootOverride = dir ?? ""; }

        internal static string Root()
        {
            if (_rootOverride.Length > 0) return _rootOverride;
            // If building the default path throws, "" is returned, and GroupFiles and Groups then
            // give empty lists.
            try { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "icon"); }
            catch { return ""; }
        }

        internal static string SceneRoot(string modDir)
        {
            // Joins the mod folder with a fixed relative path written with backslash separators.
            return Path.Combine(modDir, "resource\\interface\\scene");
        }

        // 组里的帧文件（*.psd，按文件名排序）。
        internal static List<string> GroupFiles(string sizeKey)
        {
            // The parameter is a group folder name, which Resolve and FillFiles pass. An empty
            // root, an empty name, a missing folder or any I/O error gives an empty list.
            List<string> r = new List<string>();
            string root = Root();
            if (root.Length == 0 || string.IsNullOrEmpty(sizeKey)) return r;
            string dir = Path.Combine(root, sizeKey);
            if (!Directory.Exists(dir)) return r;
            try
            {
                string[] all = Directory.GetFiles(dir, "*.psd");
                // Ordinal, case-insensitive name order sets the frame order, so "10.psd" sorts
                // before "2.psd". Only the folder's top level is searched.
                Array.Sort(all, StringComparer.OrdinalIgnoreCase);
                for (int i = 0; i < all.Length; i++) r.Add(all[i]);
            }
            catch { }
            return r;
        }

        internal static List<string> Groups()
        {
            List<string> r = new List<string>();
            string root = Root();
            if (root.Length == 0 || !Directory.Exists(root)) return r;
            try
            {
                string[] d = Directory.GetDirectories(root);
                Array.Sort(d, StringComparer.OrdinalIgnoreCase);
                // Keeps the bare folder names, not full paths, because IsSizeGroup and GroupFiles
                // work on names.
                for (int i = 0; i < d.Length; i++) r.Add(Path.GetFileName(d[i]));
            }
            catch { }
            return r;
        }

        // ========================================================================
        // 尺寸数据
        // ========================================================================

        internal static string SizeKey(int w, int h)
        {
            // For example, 104 and 52 give "104x52". Unlike Request.SizeKey, this does not guard
            // against an unmeasured 0x0.
            return w + "x" + h;
        }

        // ========================================================================
        // 规范流程：角色 → 尺寸 → 帧。
        // ========================================================================

        internal sealed class Request
        {
            public Role Role;
            public int Width, Height;        // Measured 时有效
            /// <summary>
            /// True only after a group gave at least one frame and no explanation was recorded.
            /// </summary>
            public bool Ready { get { return Files.Count > 0 && Reason.Length == 0; } }

            // 尺寸键：<宽>x<高>。
            // 未测到时返回 ""，别拼出 "0x0" 这种读不懂的键。
            public string SizeKey { get { return Measured ? Width + "x" + Height : ""; } }
            public bool Measured;
            /// <summary>
            /// Where the size came from: a file name, "sub\file", "pak → entry", or the built-in
            /// table's text.
            /// </summary>
            public string Source = "";

            public readonly List<string> Groups = new List<string>();   // 全部候选
            public string Group = "";                                    // 当前选中

            public readonly List<string> Files = new List<string>();
            public string Reason = "";                                       // 说明；非空且 Files 为空时不出图
        }

        // 必须先解析角色与尺寸，再把帧交给预览/写盘：
        // 角色拿不到就不选帧 —— 选了帧也不知道往哪写。
        internal static Request Resolve(string modDir, string gameDir, string engine, Role role)
        {
            Request q = new Request();
            q.Role = role;
            // Every early return leaves Files empty and Reason set, so Ready stays false. For
            // example, engine "as2" with the vehicle role fails at the RoleApplies step.
            if (role == null) { q.Reason = Loc.T("psd.err.noRole"); return q; }
            if (!RoleApplies(role, engine)) { q.Reason = Loc.T("psd.roleAbsent", role.Dir); return q; }

            // The fields are copied out of the cached Info, so later edits to the Request do not
            // touch the cache.
            Info measured = Measure(modDir, gameDir, engine, role);
            q.Measured = measured.Measured;
            q.Width = measured.Width;
            q.Height = measured.Height;
            q.Source = measured.Source;
            if (!measured.Measured)
            {
                q.Reason = role.MissingNoteKey.Length > 0 ? Loc.T(role.MissingNoteKey) : Loc.T("psd.err.noSize", role.Dir);
                return q;
            }

            string sk = SizeKey(measured.Width, measured.Height);
            List<string> all = Groups();
            for (int i = 0; i < all.Count; i++)
            {
                string name = all[i];
                // Empty folders are skipped. For size 104x52, the folders "104x52" and "104x52_a"
                // qualify if they hold PSDs, but "104x520" does not.
                if (IsSizeGroup(name, sk) && GroupFiles(name).Count > 0) q.Groups.Add(name);
            }
            if (q.Groups.Count == 0)
            {
                q.Reason = Loc.T("psd.err.noTemplate", sk, role.Dir);
                return q;
            }

            // Groups arrive in sorted order, which is the order SuggestGroup falls back on.
            q.Group = SuggestGroup(q.Groups, engine);
            FillFiles(q);
            return q;
        }

        // 换组。帧是跟着组走的，不单独选帧。
        internal static void SelectGroup(Request r, string group)
        {
            // Names not already among the Request's candidates are ignored (case-insensitive), so
            // only groups with matching size and frames can be chosen.
            if (r == null || string.IsNullOrEmpty(group)) return;
            bool ok = false;
            for (int i = 0; i < r.Groups.Count; i++)
                if (string.Equals(r.Groups[i], group, StringComparison.OrdinalIgnoreCase)) { ok = true; break; }
            if (!ok) return;
            r.Group = group;
            FillFiles(r);
        }

        static void FillFiles(Request r)
        {
            // Clearing first stops frames of the previously selected group from surviving a
            // switch.
            r.Files.Clear();
            if (string.IsNullOrEmpty(r.Group)) return;
            List<string> all = GroupFiles(r.Group);
            int want = r.Role != null && r.Role.States > 0 ? r.Role.States : 4;
            // For example, the structure role has States 1 and gets only the first sorted PSD,
            // while a group with 6 PSDs under the unit icon role yields 4.
            for (int i = 0; i < all.Count && i < want; i++) r.Files.Add(all[i]);
            if (r.Files.Count == 0) r.Reason = Loc.T("psd.err.noTemplate", r.Group, r.Role.Dir);
        }

        // 尺寸组必须是精确键或以 "键_" 开头：104x52、104x52_a。
        static bool IsSizeGroup(string groupName, string sizeKey)
        {
            if (string.IsNullOrEmpty(groupName) || string.IsNullOrEmpty(sizeKey)) return false;
            if (string.Equals(groupName, sizeKey, StringComparison.OrdinalIgnoreCase)) return true;
            // The "_" separator stops "104x520" from matching key "104x52". The comparison ignores
            // case, so "104X52_b" qualifies.
            return groupName.Length > sizeKey.Length && groupName.StartsWith(sizeKey + "_", StringComparison.OrdinalIgnoreCase);
        }

        static string SuggestGroup(List<string> groups, string engine)
        {
            if (groups.Count == 0) return "";
            if (groups.Count == 1) return groups[0];
            string e = (engine ?? "").ToLowerInvariant();
            // The engines "as2", "mow" and "as" prefer a group ending in "_a", and all others
            // prefer "_b". With groups ["104x52", "104x52_a", "104x52_b"], "cta" picks "104x52_b".
            // With only ["104x52", "104x52_a"], it falls back to "104x52".
            string suffix = (e == "as2" || e == "mow" || e == "as") ? "_a" : "_b";
            for (int i = 0; i < groups.Count; i++)
                if (groups[i].EndsWith(suffix, StringComparison.OrdinalIgnoreCase)) return groups[i];
            return groups[0];
        }

        // 测得的尺寸及其来源。
        internal sealed class Info
        {
            public int Width, Height;
            public bool Measured;
            public string Source = "";
        }

        internal static Info Measure(string modDir, string gameDir, string engine, Role role)
        {
            // For example, "D:\mod|D:\game|cta|unit_icon". Null parts become "", and the
            // dictionary compares keys case-insensitively.
            string cacheKey = (modDir ?? "") + "|" + (gameDir ?? "") + "|" + (engine ?? "") + "|" + (role == null ? "" : role.Key);
            Info cached;
            if (_measured.TryGetValue(cacheKey, out cached)) return cached;

            Info info = new Info();
            // Each probe returns true on success, so the && chain stops at the first source that
            // yields a size. The trailing "\\*" tells MeasureFromDir to look one level down, for
            // roles whose images sit in per-model folders. A null role skips everything and still
            // caches an unmeasured result.
            if (role != null &&
                !MeasureFromDir(SceneRoot(modDir) + "\\" + role.Dir, info) &&
                !MeasureFromDir(SceneRoot(modDir) + "\\" + role.Dir + "\\*", info) &&
                !MeasureFromDir(Path.Combine(gameDir ?? "", "resource\\interface\\scene\\" + role.Dir), info) &&
                !MeasureFromDir(Path.Combine(gameDir ?? "", "resource\\interface\\interface\\scene\\" + role.Dir), info) &&
                !MeasureInPaks(gameDir, role.Dir, info))
            {
                // Reached only when every disk and pak probe failed.
                Info known = KnownSize(engine, role.Key);
                if (known != null && known.Measured)
                {
                    info.Width = known.Width;
                    info.Height = known.Height;
                    info.Measured = true;
                    info.Source = known.Source;
                }
            }

            _measured[cacheKey] = info;
            return info;
        }

        internal static void ClearMeasureCache()
        {
            _measured.Clear();
        }

        /// <summary>
        /// Only "as2" and "cta" have entries. Any other engine/role pair leaves w and h at 0 and
        /// returns null; for example, "cta" with portrait_squad gives 112x140.
        /// </summary>
        static Info KnownSize(string engine, string roleKey)
        {
            string e = (engine ?? "").ToLowerInvariant();
            string r = (roleKey ?? "").ToLowerInvariant();
            int w = 0, h = 0;
            string src = "";

            if (e == "as2")
            {
                if (r == "unit_icon") { w = 104; h = 52; src = "interface.pak interface/scene/unit_icon（本机实测）"; }
                else if (r == "unit_icon_small") { w = 112; h = 48; src = "interface.pak interface/scene/unit_icon_small（本机实测）"; }
                else if (r == "structure") { w = 97; h = 140; src = "interface.pak interface/scene/structure/*/scheme.tga（本机实测）"; }
            }
            else if (e == "cta")
            {
                if (r == "unit_icon") { w = 144; h = 72; src = "interface.pak scene/unit_icon（本机实测）"; }
                else if (r == "unit_icon_small") { w = 112; h = 48; src = "interface.pak scene/unit_icon_small（本机实测）"; }
                else if (r == "portrait_squad") { w = 112; h = 140; src = "interface.pak scene/portrait_squad（本机实测）"; }
                else if (r == "vehicle_view") { w = 104; h = 156; src = "interface.pak scene/vehicle_view/*/body.tga（本机实测）"; }
            }

            if (w <= 0 || h <= 0) return null;
            return new Info { Width = w, Height = h, Measured = true, Source = src };
        }

        static bool MeasureFromDir(string dir, Info info)
        {
            if (string.IsNullOrEmpty(dir)) return false;
            // A trailing "*" switches to child-folder mode. TrimEnd strips both '*' and '\\', so
            // "...\\structure\\*" becomes "...\\structure".
            bool includeChildren = dir.EndsWith("*", StringComparison.Ordinal);
            string d = includeChildren ? dir.TrimEnd('*', '\\') : dir;
            if (!Directory.Exists(d)) return false;
            try
            {
                if (!includeChildren)
                {
                    // The first file in SortedFiles order whose header parses wins, and info
                    // changes only on that success.
                    foreach (string f in SortedFiles(d))
                    {
                        int w, h;
                        if (ReadImageSize(f, out w, out h))
                        {
                            info.Width = w; info.Height = h; info.Measured = true;
                            info.Source = Path.GetFileName(f);
                            return true;
                        }
                    }
                }
                else
                {
                    // Each subfolder is scanned in the order GetDirectories returns. The first
                    // readable image in any of them decides the size for the whole role.
                    foreach (string sub in Directory.GetDirectories(d))
                    {
                        foreach (string f in SortedFiles(sub))
                        {
                            int w, h;
                            if (ReadImageSize(f, out w, out h))
                            {
                                info.Width = w; info.Height = h; info.Measured = true;
                                info.Source = Path.GetFileName(sub) + "\\" + Path.GetFileName(f);
                                return true;
                            }
                        }
                    }
                }
            }
            catch { }
            return false;
        }

        static List<string> SortedFiles(string dir)
        {
            List<string> r = new List<string>();
            try
            {
                string[] files = Directory.GetFiles(dir);
                Array.Sort(files, StringComparer.OrdinalIgnoreCase);
                foreach (string f in files)
                {
                    string low = Path.GetFileName(f).ToLowerInvariant();
                    if (!IsImage(low)) continue;
                    // Each preferred name is inserted at index 0, so several of them end up in
                    // reverse sorted order. For example, "a_00.tga", "b_00.tga", "c.tga" give
                    // [b_00, a_00, c].
                    if (low.EndsWith("_00.tga", StringComparison.OrdinalIgnoreCase) ||
                        low.EndsWith("_00.png", StringComparison.OrdinalIgnoreCase) ||
                        low.Equals("scheme.tga", StringComparison.OrdinalIgnoreCase) ||
                        low.Equals("body.tga", StringComparison.OrdinalIgnoreCase))
                        r.Insert(0, f);
                    else
                        r.Add(f);
                }
            }
            catch { }
            return r;
        }

        static bool IsImage(string lowerName)
        {
            // JPEG names pass this filter, but ParseImageSize rejects the JPEG signature, so the
            // scan moves on to the next file.
            return lowerName.EndsWith(".tga", StringComparison.OrdinalIgnoreCase) ||
                   lowerName.EndsWith(".png", StringComparison.OrdinalIgnoreCase) ||
                   lowerName.EndsWith(".dds", StringComparison.OrdinalIgnoreCase) ||
                   lowerName.EndsWith(".jpg", StringComparison.OrdinalIgnoreCase) ||
                   lowerName.EndsWith(".bmp", StringComparison.OrdinalIgnoreCase);
        }

        static bool MeasureInPaks(string gameDir, string roleDir, Info info)
        {
            if (string.IsNullOrEmpty(gameDir) || string.IsNullOrEmpty(roleDir)) return false;
            string res = Path.Combine(gameDir, "resource");
            if (!Directory.Exists(res)) return false;

            List<string> paks = new List<string>();
            // Pak files are collected from four places in a fixed order and de-duplicated, and the
            // first pak with a matching entry wins.
            AddPaks(paks, res, "interface*.pak");
            AddPaks(paks, Path.Combine(res, "interface"), "*.pak");
            AddPaks(paks, res, "texture*.pak");
            AddPaks(paks, Path.Combine(res, "texture"), "*.pak");

            // Entry names must contain this forward-slash fragment. For example,
            // "interface/scene/unit_icon/x.tga" matches for Dir "unit_icon".
            string needle = "/scene/" + roleDir + "/";
            for (int p = 0; p < paks.Count; p++)
            {
                try
                {
                    using (GamePak pak = new GamePak(paks[p]))
                    {
                        List<string> names = pak.Names();
                        // Sorting makes the chosen entry the alphabetically first image within
                        // each pak.
                        names.Sort(StringComparer.OrdinalIgnoreCase);
                        foreach (string name in names)
                        {
                            if (name == null || name.IndexOf(needle, StringComparison.OrdinalIgnoreCase) < 0) continue;
                            string low = name.ToLowerInvariant();
                            if (!low.EndsWith(".tga", StringComparison.OrdinalIgnoreCase) &&
                                !low.EndsWith(".png", StringComparison.OrdinalIgnoreCase) &&
                                !low.EndsWith(".dds", StringComparison.OrdinalIgnoreCase)) continue;
                            // Only the first 32 bytes are requested, which is enough for every
                            // header ParseImageSize reads.
                            byte[] head = pak.ReadHead(name, 32);
                            if (head == null) continue;
                            int w, h;
                            if (!ParseImageSize(head, out w, out h)) continue;
                            info.Width = w; info.Height = h; info.Measured = true;
                            info.Source = Path.GetFileName(paks[p]) + " → " + name;
                            return true;
                        }
                    }
                }
                catch { }
            }
            return false;
        }

        static void AddPaks(List<string> list, string dir, string pattern)
        {
            try
            {
                if (!Directory.Exists(dir)) return;
                string[] files = Directory.GetFiles(dir, pattern);
                Array.Sort(files, StringComparer.OrdinalIgnoreCase);
                for (int i = 0; i < files.Length; i++)
                    if (!list.Contains(files[i])) list.Add(files[i]);
            }
            catch { }
        }

        internal static bool ReadImageSize(string path, out int w, out int h)
        {
            w = h = 0;
            byte[] head = new byte[32];
            try
            {
                int n = 0;
                using (FileStream fs = File.Open(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    while (n < head.Length)
                    {
                        int r = fs.Read(head, n, head.Length - n);
                        if (r <= 0) break;
                        n += r;
                    }
                // Fewer than 18 bytes cannot hold the TGA size fields, so the file is rejected.
                if (n < 18) return false;
                return ParseImageSize(head, out w, out h);
            }
            catch { return false; }
        }

        internal static bool ParseImageSize(byte[] b, out int w, out int h)
        {
            w = h = 0;
            if (b == null || b.Length < 18) return false;
            // This is the standard PNG signature start. The IHDR width and height are big-endian
            // at offsets 16–23; for example, 00 00 00 68 gives 104.
            if (b[0] == 0x89 && b[1] == 0x50 && b[2] == 0x4E && b[3] == 0x47 && b.Length >= 24)
            {
                w = ((int)b[16] << 24) | ((int)b[17] << 16) | ((int)b[18] << 8) | b[19];
                h = ((int)b[20] << 24) | ((int)b[21] << 16) | ((int)b[22] << 8) | b[23];
                return w > 0 && h > 0;
            }
            // After the "DDS " magic, height sits at offset 12 and width at offset 16, both
            // little-endian.
            if (b[0] == (byte)'D' && b[1] == (byte)'D' && b[2] == (byte)'S' && b[3] == (byte)' ' && b.Length >= 20)
            {
                h = b[12] | ((int)b[13] << 8) | ((int)b[14] << 16) | ((int)b[15] << 24);
                w = b[16] | ((int)b[17] << 8) | ((int)b[18] << 16) | ((int)b[19] << 24);
                return w > 0 && h > 0;
            }
            // The JPEG start-of-image marker is rejected, because its size is not at a fixed
            // offset.
            if (b[0] == 0xFF && b[1] == 0xD8) return false;

            // TGA has no magic number, so this branch checks plausibility. Image type (byte 2)
            // must be 1–3, the uncompressed kinds, and pixel depth (byte 16) must be 8, 16, 24 or
            // 32. Bytes 12–15 then hold little-endian width and height; for example, 68 00 34 00
            // gives 104x52. Sizes over 4096 are refused.
            byte cmap = b[2];
            int bpp = b[16];
            if ((cmap >= 1 && cmap <= 3) && (bpp == 8 || bpp == 16 || bpp == 24 || bpp == 32))
            {
                w = b[12] | (b[13] << 8);
                h = b[14] | (b[15] << 8);
                return w > 0 && h > 0 && w <= 4096 && h <= 4096;
            }
            return false;
        }
    }
}
