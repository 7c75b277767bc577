/*
 * Finds image files that belong to a model and turns them into small centered thumbnails, which
 * are kept in a static cache. ModelDir resolves a model's directory from its def path, its mdl
 * path or its folder. Candidates builds a fixed-order list of possible image paths in that
 * directory, its parent and a mod texture tree. FirstExisting takes the first existing jpg (for
 * icons) or non-jpg (for previews) candidate, and falls back to any existing one. LoadIcon decodes
 * the chosen file, scales it with ScaleTo and caches the bitmap under a key that includes the
 * file's size and write time. Cached bitmaps stay owned by the cache until ClearCache disposes
 * them.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;

namespace TortaNor.Core
{
    /// Model 图标查找 + 缩略图生成与缓存。
    /// 缓存键 = 完整路径 + 文件大小 + 最后修改时间；源文件改动后自动失效。
    internal static class ModelArt
    {
        /// <summary>
        /// This is both the width and the height of the thumbnail canvas; images are shrunk to fit
        /// inside it but are never enlarged.
        /// </summary>
        internal const int IconSize = 40; // 列表中缩略图边长

        /// model 目录；优先取 def，其次 mdl，都没有时用 Folder。
        internal static string ModelDir(ModelEntry m)
        {
            if (m == null) return "";
            // An empty DefPath selects MdlPath; both are read through Length directly, so neither
            // may be null.
            string p = m.DefPath.Length > 0 ? m.DefPath : m.MdlPath;
            if (p.Length == 0) return m.Folder;
            // If GetDirectoryName throws on a malformed path, this returns "", and Candidates then
            // yields no paths.
            try { return Path.GetDirectoryName(p) ?? ""; }
            catch { return ""; }
        }

        /// 图标：优先 jpg 候选，否则任意存在的候选。
        internal static string FindIcon(ModelEntry m) { return FindIconAt(ModelDir(m)); }

        /// 大预览：优先非 jpg 候选（0.png > <name>.png > mod 纹理目录 0.png），否则任意存在的候选。
        internal static string FindPreviewAt(string modelDir) { return FirstExisting(modelDir, false); }

        /// 图标：优先 jpg 候选（0.jpg > <name>.jpg > mod 纹理目录 0.jpg），再回退任意存在文件。
        internal static string FindIconAt(string modelDir) { return FirstExisting(modelDir, true); }

        internal static string FindPreview(ModelEntry m) { return FindPreviewAt(ModelDir(m)); }

        private static string FirstExisting(string dir, bool iconFirst)
        {
            string[] c = Candidates(dir);
            for (int i = 0; i < c.Length; i++)
            {
                if (c[i].Length == 0) continue;
                bool isJpg = EndsWithJpg(c[i]);
                // In the first pass, iconFirst true accepts only .jpg/.jpeg candidates and false
                // accepts only the others; list order then decides priority, e.g. for a preview
                // 0.png beats parent\<name>.png.
                if (iconFirst == isJpg && File.Exists(c[i])) return c[i];
            }
            // 回退：任何存在的候选
            for (int i = 0; i < c.Length; i++) if (c[i].Length > 0 && File.Exists(c[i])) return c[i];
            // An empty string means no candidate exists; this also covers an empty dir.
            return "";
        }
        private static bool EndsWithJpg(string path) { return path.EndsWith(".jpg", StringComparison.OrdinalIgnoreCase) || path.EndsWith(".jpeg", StringComparison.OrdinalIgnoreCase); }

        private static string[] Candidates(string dir)
        {
            if (string.IsNullOrEmpty(dir)) return new string[0];
            // Trimming the trailing separator makes GetFileName return the last directory name, so
            // "a\tank\" gives "tank" instead of "".
            string name = Path.GetFileName(dir.TrimEnd(Path.DirectorySeparatorChar));
            string parent = Path.GetDirectoryName(dir) ?? "";
            // Unavailable candidates stay in the array as "" so positions keep their priority;
            // FirstExisting skips them.
            string mod = ModRootOf(dir);
            return new[]
            {
                Path.Combine(dir, "0.jpg"),
                Path.Combine(dir, "0.png"),
                parent.Length > 0 ? Path.Combine(parent, name + ".png") : "",
                parent.Length > 0 ? Path.Combine(parent, name + ".jpg") : "",
                // mod 根下按模型名存放的纹理目录。
                mod.Length > 0 ? Path.Combine(mod, @"resource\texture\common\model\" + name + @"\0.jpg") : "",
                mod.Length > 0 ? Path.Combine(mod, @"resource\texture\common\model\" + name + @"\0.png") : "",
            };
        }

        /// 沿父目录向上找 mod.info（mod 根）；最多往上看 6 级，避免误跳到无关目录。
        private static string ModRootOf(string dir)
        {
            try
            {
                // The search starts at the parent, so a mod.info inside dir itself is never found,
                // and at most six ancestors are checked.
                DirectoryInfo d = Directory.GetParent(dir);
                for (int guard = 0; guard < 6 && d != null; d = d.Parent, guard++)
                    if (File.Exists(Path.Combine(d.FullName, "mod.info"))) return d.FullName;
            }
            catch { }
            return "";
        }

        /// 生成 IconSize×IconSize 的居中预览图；带缓存；读取坏图返回 null。
        private static readonly Dictionary<string, Bitmap> _cache = new Dictionary<string, Bitmap>(StringComparer.OrdinalIgnoreCase);

        internal static Bitmap LoadIcon(string path)
        {
            if (string.IsNullOrEmpty(path)) return null;
            string key = path; FileInfo fi = null;
            // If FileInfo throws, the bare path becomes the key, and that entry no longer tracks
            // later changes to the file.
            try { fi = new FileInfo(path); key = path + "|" + fi.Length + "|" + fi.LastWriteTimeUtc.Ticks; } catch { }
            Bitmap cached;
            // A hit returns the shared instance; callers must not dispose it, because ClearCache
            // disposes every cached bitmap.
            if (_cache.TryGetValue(key, out cached)) return cached;

            Bitmap thumb = null;
            try
            {
                // The file is read fully and decoded from a MemoryStream, so the file is not held
                // open; the Image is used only inside the using block, where ScaleTo copies it
                // into a new bitmap.
                byte[] bytes = File.ReadAllBytes(path);
                using (var ms0 = new MemoryStream(bytes))
                using (Image img = Image.FromStream(ms0, true, true))
                {
                    // ScaleTo returns null for zero-size images, which is then handled like a
                    // decode failure.
                    thumb = ScaleTo(img, IconSize);
                }
            }
            catch { thumb = null; }
            // Failures are not cached, so a bad file is read and decoded again on every call.
            if (thumb == null) return null;
            // At 512 entries the whole cache is flushed and disposed rather than evicting a single
            // entry, so bitmaps handed out earlier become disposed.
            if (_cache.Count >= 512) ClearCache();   // 简单上限，防止长时间使用无限增长
            _cache[key] = thumb;
            return thumb;
        }

        private static Bitmap ScaleTo(Image img, int box)
        {
            int w = img.Width, h = img.Height;
            if (w <= 0 || h <= 0) return null;
            // The scale is capped at 1. Example: a 200×100 image with box 40 gives s=0.2, drawn at
            // 40×20 at offset (0,10).
            double s = Math.Min(1.0, (double)box / Math.Max(w, h));
            int nw = Math.Max(1, (int)Math.Round(w * s)), nh = Math.Max(1, (int)Math.Round(h * s));
            // The canvas is always box×box; pixels outside the drawn image keep the new bitmap's
            // initial value.
            var bmp = new Bitmap(box, box);
            using (Graphics g = Graphics.FromImage(bmp))
            {
                g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                g.PixelOffsetMode = PixelOffsetMode.HighQuality;
                g.SmoothingMode = SmoothingMode.None;
                g.DrawImage(img, (box - nw) / 2, (box - nh) / 2, nw, nh);
            }
            return bmp;
        }

        internal static void ClearCache()
        {
            // Disposes every cached bitmap, including ones callers still hold; Dispose exceptions
            // are swallowed so the clear always completes.
            foreach (var kv in _cache) if (kv.Value != null) { try { kv.Value.Dispose(); } catch { } }
            _cache.Clear();
        }
    }
}
