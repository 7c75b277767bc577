/*
 * Copies template PSD files from an IconTemplate.Request into per-role folders under the mod's
 * scene root, opens them with the associated program, and later removes them. Write creates one
 * Item per template, with its target from TargetFor, and records which copies succeeded in a
 * Result. OpenWithEditor and Cleanup act only on items marked Written, so they need the Result
 * that Write returned.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Diagnostics;
using System.Threading;

namespace TortaNor.Core
{
    // 把模板 PSD 套进 MOD 的 scene 目录. 只是文件操作.
    internal static class IconPsdGenerator
    {
        /// <summary>
        /// Backup is non-empty only when an existing target was copied aside before being
        /// overwritten.
        /// </summary>
        internal sealed class Item
        {
            public bool Written;
            public string Template = "";
            public string Target = "";
            public string Error = "";
            public string Backup = "";
        }

        /// <summary>
        /// Error holds a precondition failure or the first per-item error; later item errors are
        /// kept only on their Items.
        /// </summary>
        internal sealed class Result
        {
            public readonly List<Item> Items = new List<Item>();
            public string Group = "";
            public string Size = "";
            public bool Launched;
            public string Error = "";

            public int Written
            {
                get { int n = 0; for (int i = 0; i < Items.Count; i++) { if (Items[i].Written) n++; } return n; }
            }

            public List<string> WrittenFiles()
            {
                List<string> list = new List<string>();
                for (int i = 0; i < Items.Count; i++) { if (Items[i].Written) list.Add(Items[i].Target); }
                return list;
            }
        }

        // 算出目标路径 (不实际复制).
        internal static string TargetFor(IconTemplate.Request r, string modDir, string model, int index)
        {
            // Example: a per-model role with an empty NamePrefix and one state gives
            // <scene>/<Dir>/<model>/body.psd. A role without PerModelDir at index 3 gives
            // <scene>/<Dir>/<model>_03.psd, because "00" pads the index to two digits.
            if (r == null || r.Role == null) return "";
            string sceneRoot = IconTemplate.SceneRoot(modDir);
            string baseDir = Path.Combine(sceneRoot, r.Role.Dir);
            string file;
            if (r.Role.PerModelDir)
            {
                baseDir = Path.Combine(baseDir, model ?? "");
                string prefix = r.Role.NamePrefix.Length > 0 ? r.Role.NamePrefix : "body";
                file = r.Role.States <= 1 ? prefix + ".psd" : prefix + "_" + index.ToString("00") + ".psd";
            }
            else file = (model ?? "") + "_" + index.ToString("00") + ".psd";
            return Path.Combine(baseDir, file);
        }

        // 把文件写到 MOD. 已有同名文件先备份为 .bak.
        internal static Result Write(IconTemplate.Request r, string modDir, string model)
        {
            Result res = new Result();
            if (r == null || r.Role == null) { res.Error = Loc.T("psd.err.noRole"); return res; }
            if (!r.Ready) { res.Error = r.Reason; return res; }
            if (string.IsNullOrEmpty(modDir) || !Directory.Exists(modDir)) { res.Error = Loc.T("psd.err.noMod"); return res; }
            if (string.IsNullOrEmpty(model)) { res.Error = Loc.T("psd.err.noModel"); return res; }
            res.Group = r.Group;
            res.Size = r.SizeKey;
            // A failure on one file is recorded and the loop continues with the next template.
            for (int i = 0; i < r.Files.Count; i++)
            {
                Item item = new Item();
                item.Template = r.Files[i];
                item.Target = TargetFor(r, modDir, model, i);
                res.Items.Add(item);
                try
                {
                    string dir = Path.GetDirectoryName(item.Target);
                    if (dir.Length > 0 && !Directory.Exists(dir)) Directory.CreateDirectory(dir);
                    if (File.Exists(item.Target))
                    {
                        item.Backup = item.Target + ".bak";
                        // If the backup copy fails, Backup is cleared and the exception is
                        // rethrown to the item's catch, so the existing target is not overwritten.
                        try { File.Copy(item.Target, item.Backup, true); }
                        catch { item.Backup = ""; throw; }
                    }
                    File.Copy(item.Template, item.Target, true);
                    item.Written = true;
                }
                catch (Exception e)
                {
                    item.Error = e.Message;
                    if (res.Error.Length == 0) res.Error = e.Message;
                }
            }
            // This covers a request with no files, where no item error was recorded.
            if (res.Written == 0 && res.Error.Length == 0) res.Error = Loc.T("psd.err.writeFailed");
            return res;
        }

        // 用默认关联程序打开已写入的文件. 不阻塞.
        internal static bool OpenWithEditor(Result res, out string error)
        {
            error = "";
            List<string> files = res.WrittenFiles();
            if (files.Count == 0) { error = Loc.T("psd.err.nothingWritten"); return false; }
            int ok = 0;
            for (int i = 0; i < files.Count; i++)
            {
                try
                {
                    ProcessStartInfo psi = GameLauncher.DocumentStart(files[i]);
                    psi.WorkingDirectory = Path.GetDirectoryName(files[i]);
                    // The process handle is released at once, so the call returns without waiting
                    // for the editor.
                    using (Process p = Process.Start(psi))
                    {
                        if (p != null) { try { p.Dispose(); } catch { } }
                    }
                    ok++;
                }
                catch (Exception e) { if (error.Length == 0) error = e.Message; }
            }
            // Success needs at least one file to start; Launched is set only then.
            if (ok == 0) { if (error.Length == 0) error = Loc.T("psd.err.noEditor"); return false; }
            res.Launched = true;
            return true;
        }

        // 清理: 删掉本次写入的临时 PSD. 如果 deleteBackupFilesToo, 被覆盖的原文件从 .bak 放回原处, 其余 .bak 删掉.
        internal static int Cleanup(Result res, int deleteBackupFilesToo)
        {
            int removed = 0;
            List<string> files = res.WrittenFiles();
            for (int i = 0; i < files.Count; i++)
            {
                try { if (File.Exists(files[i])) { File.Delete(files[i]); removed++; } }
                catch { }
            }
            // Any non-zero value enables this. A .bak left by a failed copy is deleted, since its
            // target was not replaced. A written item's .bak is moved back only if the temporary
            // file is now gone; otherwise it stays in place.
            if (deleteBackupFilesToo != 0)
            {
                for (int i = 0; i < res.Items.Count; i++)
                {
                    string bak = res.Items[i].Backup;
                    if (bak.Length == 0) continue;
                    try
                    {
                        if (!File.Exists(bak)) continue;
                        if (!res.Items[i].Written) File.Delete(bak);
                        else if (!File.Exists(res.Items[i].Target)) File.Move(bak, res.Items[i].Target);
                    }
                    catch { }
                }
            }
            // Counts only deleted PSD files, not restored or deleted backups.
            return removed;
        }

        // 等待指定毫秒数.
        internal static void Wait(int milliseconds)
        {
            if (milliseconds <= 0) return;
            try { Thread.Sleep(milliseconds); } catch { }
        }
    }
}
