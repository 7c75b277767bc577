/*
 * Converts BMP and PNG images into 32-bit uncompressed TGA files next to them. SaveTga redraws a
 * bitmap into 32bpp ARGB and writes an 18-byte header plus raw rows. ConvertDirectory collects and
 * sorts the sources and ConvertInto converts each one, skipping targets that are already newer
 * than their source or were produced earlier in the same run, so a BMP wins over a PNG with the
 * same base name.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace TortaNor.Core
{
    public static class FxTools
    {
        public static void SaveTga(Bitmap source, string path)
        {
            int w = source.Width;
            int h = source.Height;
            Bitmap bgra = null;
            try
            {
                // Redrawing gives 4 bytes per pixel in memory order B, G, R, A whatever the source
                // format, which is what the header promises.
                bgra = new Bitmap(w, h, PixelFormat.Format32bppArgb);
                using (Graphics g = Graphics.FromImage(bgra))
                {
                    g.Clear(Color.Transparent);
                    g.DrawImage(source, 0, 0, w, h);
                }
                BitmapData data = bgra.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
                try
                {
                    using (FileStream fs = new FileStream(path, FileMode.Create, FileAccess.Write))
                    {
                        byte[] header = new byte[18];
                        header[2] = 2;                     // uncompressed true color
                        // Width and height are stored as little-endian 16-bit values holding only
                        // their low 16 bits; 300 becomes 0x2C, 0x01.
                        header[12] = (byte)(w & 0xFF);
                        header[13] = (byte)((w >> 8) & 0xFF);
                        header[14] = (byte)(h & 0xFF);
                        header[15] = (byte)((h >> 8) & 0xFF);
                        header[16] = 32;                   // 32 bits
                        // 0x28 combines 8 alpha bits (0x08) and the top-left origin bit (0x20),
                        // matching rows written from y = 0 down.
                        header[17] = 0x28;                 // alpha channel, top-down
                        fs.Write(header, 0, header.Length);
                        // Rows are copied one at a time because Stride can include padding; only w
                        // * 4 bytes of each are written.
                        byte[] row = new byte[w * 4];
                        for (int y = 0; y < h; y++)
                        {
                            // The address is computed in 64 bits so large images do not overflow
                            // an int offset.
                            IntPtr ptr = new IntPtr(data.Scan0.ToInt64() + (long)y * data.Stride);
                            System.Runtime.InteropServices.Marshal.Copy(ptr, row, 0, row.Length);
                            fs.Write(row, 0, row.Length);
                        }
                    }
                }
                finally { bgra.UnlockBits(data); }
            }
            finally { if (bgra != null) bgra.Dispose(); }
        }

        /// <summary>
        /// Converted counts TGA files written; Skipped counts up-to-date, duplicate and failed
        /// sources; Errors holds readable messages.
        /// </summary>
        public sealed class ConvertResult
        {
            public int Converted;
            public int Skipped;
            public List<string> Errors = new List<string>();
        }

        public static ConvertResult ConvertDirectory(string directory, bool recursive)
        {
            ConvertResult result = new ConvertResult();
            // A missing directory returns an empty result with no error.
            if (string.IsNullOrEmpty(directory) || !Directory.Exists(directory)) return result;
            SearchOption option = recursive ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly;
            string[] files;
            string[] pngs;
            try
            {
                files = Directory.GetFiles(directory, "*.bmp", option);
                pngs = Directory.GetFiles(directory, "*.png", option);
            }
            catch (Exception ex)
            {
                // An enumeration failure is recorded as a single error and nothing is converted.
                result.Errors.Add(ex.Message);
                return result;
            }
            // Sorting ignoring case gives a stable conversion order across runs.
            Array.Sort(files, StringComparer.OrdinalIgnoreCase);
            Array.Sort(pngs, StringComparer.OrdinalIgnoreCase);
            List<string> done = new List<string>();
            // BMPs go first and share the done list with PNGs, so with a.bmp and a.png, a.bmp is
            // converted and a.png is then skipped.
            ConvertInto(files, result, done);
            ConvertInto(pngs, result, done);
            return result;
        }

        private static void ConvertInto(string[] files, ConvertResult r, List<string> done)
        {
            for (int i = 0; i < files.Length; i++)
            {
                string source = files[i];
                string target = Path.ChangeExtension(source, ".tga");
                bool taken = false;
                for (int d = 0; d < done.Count; d++)
                    if (string.Equals(done[d], target, StringComparison.OrdinalIgnoreCase)) { taken = true; break; }
                if (taken) { r.Skipped++; continue; }
                // A target whose write time is equal to or later than its source's counts as up to
                // date and is left alone.
                if (File.Exists(target) && File.GetLastWriteTimeUtc(target) >= File.GetLastWriteTimeUtc(source))
                {
                    r.Skipped++;
                    continue;
                }
                try
                {
                    // Read through File: GDI+ under Mono opens a path itself, without MONO_IOMAP's '\' mapping.
                    using (Bitmap bmp = new Bitmap(new MemoryStream(File.ReadAllBytes(source)))) SaveTga(bmp, target);
                    r.Converted++;
                    // Only successful conversions claim their target, so a failed BMP still lets a
                    // PNG of the same name try.
                    done.Add(target);
                }
                catch (Exception ex)
                {
                    // A failure is counted as skipped as well as recorded with the source file
                    // name.
                    r.Errors.Add(Path.GetFileName(source) + ": " + ex.Message);
                    r.Skipped++;
                }
            }
        }
    }
}
