/*
 * Finds package files in one folder and installs them one at a time through PackageInstaller, with
 * each outcome recorded as an Item in a Report. CollectPackages gives a sorted path list, and Run
 * takes it with a cancel check and a progress callback. Each package is loaded, planned, applied
 * and, for other engine versions, remapped with VersionCompat. A failure in one package is logged
 * against its Item and the loop moves on.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace TortaNor.Core
{
    // 坦克包批量装包纯逻辑。
    //
    // 这里只有两件事：在文件夹里找出所有包、逐个装、统计。装哪种单元完全交给
    // PackageInstaller，不在这里另起一套装法。
    internal static class PackageBatch
    {
        // 只收点名后缀的包文件，其余一律不碰。
        public static List<string> CollectPackages(string folder)
        {
            List<string> files = new List<string>();
            if (string.IsNullOrEmpty(folder) || !Directory.Exists(folder)) return files;
            // Path.GetExtension returns only the last extension, so "a.tar.7z" matches ".7z";
            // GetFiles reads only the top folder.
            string[] exts = { ".mow_quanolia", ".mow_bak", ".zip", ".7z", ".rar" };
            try
            {
                foreach (string f in Directory.GetFiles(folder))
                {
                    string ext = Path.GetExtension(f).ToLowerInvariant();
                    for (int i = 0; i < exts.Length; i++)
                    {
                        if (ext != exts[i]) continue;
                        files.Add(f);
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error("batch list failed: " + folder, ex);
                // The error is logged and then rethrown, so the caller still sees the failure.
                throw;
            }
            // 按文件名排，保证反复执行得到的报告顺序一致。
            files.Sort(StringComparer.OrdinalIgnoreCase);
            return files;
        }

        // 逐个装包。onItem 每处理完一个回调一次（文件名、已完成数、总数），给界面滚日志用。
        public static Report Run(string gameDir, string modName, string group,
            IList<string> packages, Func<bool> cancel, Action<string, int, int> onItem)
        {
            Report r = new Report();
            // Null or empty input returns a Report with Total 0 and no items.
            if (packages == null || packages.Count == 0) return r;
            r.Total = packages.Count;

            for (int i = 0; i < packages.Count; i++)
            {
                string path = packages[i];
                // Skipped empty paths add no Item, so Items.Count can be less than Total.
                if (string.IsNullOrEmpty(path)) continue;
                // Cancel is checked before each package, and packages not yet reached get no Item.
                if (cancel != null && cancel()) { r.Cancelled = true; break; }

                Item item = new Item();
                item.Package = Path.GetFileName(path);
                // The callback fires before the install with a 1-based position, e.g. 1 of 5 for
                // the first package.
                if (onItem != null) onItem(item.Package, i + 1, packages.Count);

                try
                {
                    string problem;
                    QuanoliaPackage pkg = PackageIo.LoadPackage(path, out problem);
                    // Turning a null load into an exception sends it through the same catch and
                    // logging as other failures.
                    if (pkg == null) throw new InvalidDataException("读不出包内容");
                    item.Unit = pkg.PackageName;

                    InstallTarget target = PackageInstaller.BuildTarget(gameDir, modName, pkg.PackageName, group);
                    InstallResult result = PackageInstaller.Plan(pkg, target);
                    PackageInstaller.KeepOptional(result, true, true);
                    InstallResult applied = PackageInstaller.ApplyPlan(target, result, false);

                    item.Files = applied.Written.Count;
                    item.Bytes = applied.BytesWritten;
                    // Only the first error is kept on the item.
                    if (applied.HasErrors) item.Error = applied.Errors[0];
                    for (int w = 0; w < applied.Warnings.Count; w++) item.Notes.Add(applied.Warnings[w]);

                    // 引擎版本不同：装上去之后就地把引用映射为本机有的。
                    if (item.Error.Length == 0 && target.Profile != null && target.Profile.NeedsCrossVersionCompat)
                    {
                        CompatReport cr = VersionCompat.Apply(target.BaseDirectory, target.GameDirectory, target.Profile.Engine);
                        if (cr != null && cr.Ran)
                        {
                            item.CompatMapped = cr.MappedCount;
                            item.CompatDropped = cr.DroppedCount;
                        }
                    }
                }
                catch (Exception ex)
                {
                    item.Error = ex.Message;
                    Logger.Error("batch install failed: " + Path.GetFileName(path), ex);
                }

                r.Items.Add(item);
            }
            return r;
        }

        internal sealed class Item
        {
            public string Package = "";
            public string Unit = "";
            public int Files;
            public long Bytes;
            public string Error = "";
            public int CompatMapped;
            public int CompatDropped;
            public readonly List<string> Notes = new List<string>();
            /// <summary>
            /// An item is successful exactly when its Error is empty.
            /// </summary>
            public bool Ok { get { return Error.Length == 0; } }
        }

        internal sealed class Report
        {
            public bool Cancelled;
            public int Total;
            public readonly List<Item> Items = new List<Item>();
            /// <summary>
            /// Run never sets Folder.
            /// </summary>
            public string Folder = "";
            public int Succeeded
            {
                // Recounted on each read; Failed is derived from it, so cancelled or skipped
                // packages count as neither.
                get { int n = 0; for (int i = 0; i < Items.Count; i++) if (Items[i].Ok) n++; return n; }
            }
            public int Failed { get { return Items.Count - Succeeded; } }
        }
    }
}
