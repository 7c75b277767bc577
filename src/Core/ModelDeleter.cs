/*
 * Removes one model from a mod along with everything tied to it: its entity folder, the <name>_x
 * and <name>_xx entries in the sibling "x" folder, its texture folder, its block in the entity-set
 * inc file, and entries made by the reinforcement, bot-purchase and localization injectors.
 * Preview lists these targets without changing anything. Delete performs the removals, editing the
 * inc file and injector entries first and deleting files and folders last. SafeModelFolder
 * confines folder deletion to category subfolders under resource\entity, and outcomes are
 * collected in a DeleteModelReport.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace TortaNor.Core
{
    /// <summary>
    /// Removed holds deleted paths, plus the inc file when its block was cut. Missing holds sidecar
    /// or texture paths that did not exist. Warnings holds messages from injector removals that
    /// failed. UnitId is the id used for those removals.
    /// </summary>
    public sealed class DeleteModelReport
    {
        public readonly List<string> Removed = new List<string>();
        public readonly List<string> Missing = new List<string>();
        public readonly List<string> Warnings = new List<string>();
        public string UnitId = "";
    }

    /// 删除一个 model：目录、x 侧车、纹理目录、inc 块以及各注入条目。
    public static class ModelDeleter
    {
        /// 列出删除时将会移除的项目。
        public static List<string> Preview(string modDir, ModelEntry m)
        {
            var list = new List<string>();
            // Null or empty input yields an empty list rather than an error.
            if (string.IsNullOrEmpty(modDir) || m == null) return list;
            string entity = EntityRoot(modDir);
            // An empty result means the folder is outside the allowed area; it is then neither
            // listed nor used to locate sidecars.
            string folder = SafeModelFolder(entity, m.Folder);
            if (folder.Length > 0 && Directory.Exists(folder)) list.Add(folder);
            // Sidecars are looked up in an "x" folder next to the model folder, that is, inside
            // its category directory.
            string sib = folder.Length > 0 ? Path.GetDirectoryName(folder) : "";
            if (!string.IsNullOrEmpty(sib))
            {
                for (int v = 0; v < 2; v++)
                {
                    string suffix = v == 0 ? "_x" : "_xx";
                    string xf = Path.Combine(sib, "x", m.Name + suffix);
                    if (Directory.Exists(xf) || File.Exists(xf)) list.Add(xf);
                }
            }
            string tex = TextureFolder(modDir, m.Name);
            if (tex.Length > 0 && Directory.Exists(tex)) list.Add(tex);
            string inc = IncPath(modDir);
            // This item is the inc path followed by the model name in brackets, so it is a display
            // label, not a usable path.
            if (inc.Length > 0 && File.Exists(inc) && HasIncBlock(inc, m.Name)) list.Add(inc + "  [" + m.Name + "]");
            if (m.Name.Length > 0 && ReinforcementInjector.IsInjected(modDir, m.Name))
                list.Add("unitset: " + m.Name);
            return list;
        }

        public static bool Delete(string modDir, string gameDir, ModelEntry m, out DeleteModelReport report, out string error)
        {
            error = ""; report = new DeleteModelReport();
            // Validation failures return false with a localized message and leave the disk
            // unchanged.
            if (string.IsNullOrEmpty(modDir) || !Directory.Exists(modDir)) { error = Loc.T("rein.noMod"); return false; }
            if (m == null) { error = Loc.T("msg.nothingSelected"); return false; }
            report.UnitId = m.Name ?? "";
            string entity = EntityRoot(modDir);
            string folder = SafeModelFolder(entity, m.Folder);
            // A model whose folder is missing or rejected by SafeModelFolder is refused entirely,
            // so neither its inc block nor its injector entries are touched.
            if (folder.Length == 0 || !Directory.Exists(folder)) { error = Loc.T("delete.noFolder", m.Folder ?? ""); return false; }

            try
            {
                string inc = IncPath(modDir);
                // The inc block is cut first; if a later step throws, it stays removed even though
                // folders may remain.
                if (inc.Length > 0 && File.Exists(inc) && RemoveIncBlock(inc, m.Name)) report.Removed.Add(inc);

                // The unit id prefers the def file's name without extension over the model name,
                // and it overwrites the UnitId set earlier.
                string unit = string.IsNullOrEmpty(m.DefPath) ? m.Name : Path.GetFileNameWithoutExtension(m.DefPath);
                if (!string.IsNullOrEmpty(unit))
                {
                    report.UnitId = unit;
                    string why;
                    // The detected game chooses the removal path: a conquest reinforcement catalog
                    // processed for each of its sides, or the generic reinforcement and
                    // bot-purchase injectors.
                    GameProfile profile = GameProfile.For(GameRegistry.Detect(gameDir));
                    if (profile.UsesConquestReinforcement && !string.IsNullOrEmpty(gameDir))
                    {
                        using (GohReinforcement.Catalog catalog = GohReinforcement.Catalog.Load(gameDir))
                        {
                            // If the catalog did not load, nothing is removed from it and no
                            // warning is recorded.
                            if (catalog.Ok)
                                for (int s = 0; s < catalog.Sides.Count; s++)
                                    if (!GohReinforcement.Remove(modDir, catalog, catalog.Sides[s], unit, out why))
                                        report.Warnings.Add(why);
                        }
                    }
                    else
                    {
                        if (!ReinforcementInjector.Remove(modDir, unit, out why)) report.Warnings.Add(why);
                        if (!BotPurchaseInjector.Remove(modDir, gameDir, unit, out why)) report.Warnings.Add(why);
                    }
                    // Localized names are removed in both branches; injector failures become
                    // warnings and do not stop the deletion.
                    if (!LocalizationInjector.RemoveName(modDir, gameDir, unit, out why)) report.Warnings.Add(why);
                }

                string parent = Path.GetDirectoryName(folder);
                for (int v = 0; v < 2; v++)
                {
                    string suffix = v == 0 ? "_x" : "_xx";
                    // Both sidecar names are attempted whether or not they exist; absent ones end
                    // up in report.Missing.
                    DeletePath(Path.Combine(parent, "x", m.Name + suffix), report);
                }
                string tex = TextureFolder(modDir, m.Name);
                if (tex.Length > 0) DeletePath(tex, report);
                // Exceptions from DeletePath reach the catch below, so the call reports failure
                // after possibly partial removal.
                DeletePath(folder, report);
                // x 目录删空后一并移除
                string xDir = Path.Combine(parent, "x");
                try
                {
                    // The shared "x" folder is removed only when empty; errors here are ignored
                    // because the model itself is already gone.
                    if (Directory.Exists(xDir) && Directory.GetFileSystemEntries(xDir).Length == 0) Directory.Delete(xDir);
                }
                catch { }
                return true;
            }
            catch (Exception ex)
            {
                error = ex.Message;
                return false;
            }
        }

        /// 只允许删除 entity 根下分类目录中的 model 目录；inventory/x 与武器、弹药目录绝不删除。
        private static string SafeModelFolder(string entityRoot, string folder)
        {
            if (string.IsNullOrEmpty(entityRoot) || string.IsNullOrEmpty(folder)) return "";
            // Both paths are normalized to backslashes with trailing separators removed, so the
            // prefix test compares like with like.
            string root = Path.GetFullPath(entityRoot).Replace('/', '\\').TrimEnd('\\');
            string full;
            try { full = Path.GetFullPath(folder).TrimEnd('\\'); } catch { return ""; }
            // Requiring root plus a separator rejects siblings that only share a prefix, e.g.
            // resource\entity2\….
            if (!full.Replace('/', '\\').StartsWith(root + "\\", StringComparison.OrdinalIgnoreCase)) return "";
            string rel = full.Substring(root.Length + 1).Replace('/', '\\');
            // The relative path needs at least two segments, e.g. "vehicle\tank" passes while
            // "vehicle" alone is rejected.
            if (rel.IndexOf('\\') < 0) return ""; // 不能是 entity 根的直接子目录
            string top = rel.Split('\\')[0].ToLowerInvariant();
            // Only the first segment is checked against the protected names, compared in
            // lowercase.
            if (top == "inventory" || top == "x" || top == "_weapon" || top == "_ammo" || top == "ammo" || top == "weapon") return "";
            return full;
        }

        private static void DeletePath(string path, DeleteModelReport r)
        {
            if (string.IsNullOrEmpty(path)) return;
            // Directories are removed recursively; exceptions propagate to Delete's catch.
            if (Directory.Exists(path)) { Directory.Delete(path, true); r.Removed.Add(path); return; }
            if (File.Exists(path)) { File.Delete(path); r.Removed.Add(path); return; }
            r.Missing.Add(path);
        }

        private static string EntityRoot(string modDir) { return Path.Combine(modDir.TrimEnd('\\'), @"resource\entity"); }

        private static string TextureFolder(string modDir, string model)
        {
            if (string.IsNullOrEmpty(model)) return "";
            return Path.Combine(modDir.TrimEnd('\\'), @"resource\texture\common\model\" + model);
        }

        private static string IncPath(string modDir)
        {
            // An empty directory means there is no inc file, and callers then skip inc handling.
            string dir = GameRegistry.FindEntitySetDirectory(modDir, false);
            if (string.IsNullOrEmpty(dir)) return "";
            // The file name is produced at run time by Secrets.S.
            return Path.Combine(dir, Secrets.S(Secrets.IncFileName));
        }

        /// 查找 {"<model> 开标记；其后须为引号、空白或文件尾。找不到返回 -1。
        private static int FindOpen(byte[] data, string model)
        {
            if (string.IsNullOrEmpty(model)) return -1;
            // The pattern is {" followed directly by the name, without a closing quote, so the
            // byte after it is checked separately.
            byte[] pat = System.Text.Encoding.ASCII.GetBytes("{\"" + model);
            int from = 0;
            while (from < data.Length)
            {
                int i = ByteUtil.IndexOf(data, pat, from);
                if (i < 0) return -1;
                int end = i + pat.Length;
                // A match that ends exactly at the end of the data still counts as an open marker.
                if (end >= data.Length) return i; // 行尾没有，仍视作打开标记
                byte c = data[end];
                // This boundary check rejects longer names: searching "tank" skips {"tank2 because
                // '2' is neither a quote nor whitespace, and the search resumes one byte later.
                if (c == (byte)'"' || c == (byte)' ' || c == (byte)'\t' || c == (byte)'\r' || c == (byte)'\n') return i;
                from = i + 1;
            }
            return -1;
        }

        private static bool HasIncBlock(string incPath, string model)
        {
            try
            {
                byte[] data = File.ReadAllBytes(incPath);
                // Read errors are reported as "no block" rather than thrown.
                return FindOpen(data, model) >= 0;
            }
            catch { return false; }
        }

        /// 按花括号配对删掉整个块，连同前导空白和其后的换行。
        private static bool RemoveIncBlock(string incPath, string model)
        {
            // Unlike HasIncBlock, read and write errors here propagate to Delete's catch.
            byte[] data = File.ReadAllBytes(incPath);
            int open = FindOpen(data, model);
            if (open < 0) return false;
            int depth = 0, close = -1;
            // Depth counting starts at the opening brace, so braces of nested blocks are passed
            // over until the matching close.
            for (int i = open; i < data.Length; i++)
            {
                if (data[i] == (byte)'{') depth++;
                else if (data[i] == (byte)'}')
                {
                    depth--;
                    if (depth == 0) { close = i; break; }
                }
            }
            // An unbalanced block leaves the file untouched and returns false.
            if (close < 0) return false;
            int start = open;
            while (start > 0 && (data[start - 1] == (byte)' ' || data[start - 1] == (byte)'\t')) start--;
            int end = close + 1;
            while (end < data.Length && (data[end] == (byte)'\r' || data[end] == (byte)'\n')) end++;
            // The result is the bytes before start joined with the bytes after end, written back
            // over the same file.
            byte[] fixed1 = new byte[data.Length - (end - start)];
            Array.Copy(data, 0, fixed1, 0, start);
            Array.Copy(data, end, fixed1, start, data.Length - end);
            File.WriteAllBytes(incPath, fixed1);
            return true;
        }
    }
}
