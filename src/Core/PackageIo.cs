using System;
using System.Collections.Generic;
using System.IO;

namespace TortaNor.Core
{
    /// <summary>
    /// Reads a package from any of its shells (plain, zip, 7z, rar) and writes one, plain or as a
    /// zip for sharing.
    /// </summary>
    internal static class PackageIo
    {
        /// <summary>The package bytes; format is "raw" for a plain package, else the shell's name. Throws on failure.</summary>
        public static byte[] Load(string path, out string format)
        {
            byte[] head = new byte[4];
            using (FileStream fs = File.OpenRead(path)) fs.Read(head, 0, 4);
            string ext = Path.GetExtension(path).ToLowerInvariant();
            if (head[0] == 'P' && head[1] == 'K' && head[2] == 3 && head[3] == 4)
            {
                format = "zip";
                string entry = ZipStore.FindPackageName(path);
                if (entry.Length == 0) throw new InvalidDataException(Path.GetFileName(path) + ": no .mow_quanolia / .mow_bak inside the zip");
                return ZipStore.Extract(path, entry);
            }
            if (ext == ".7z" || ext == ".rar")
            {
                format = ext.Substring(1);
                string credit;
                string root = ExternalArchive.ExtractAll(path, out credit);
                try
                {
                    foreach (string suffix in new[] { "*.mow_quanolia", "*.mow_bak" })
                    {
                        string[] found = Directory.GetFiles(root, suffix, SearchOption.AllDirectories);
                        if (found.Length > 0) return File.ReadAllBytes(found[0]);
                    }
                    throw new InvalidDataException(Path.GetFileName(path) + ": no .mow_quanolia / .mow_bak inside the " + format);
                }
                finally
                {
                    try { Directory.Delete(root, true); } catch { }
                }
            }
            format = "raw";
            return File.ReadAllBytes(path);
        }

        /// <summary>The parsed package and its shell's name (see Load). Throws on failure: every caller reports the message.</summary>
        public static QuanoliaPackage LoadPackage(string path, out string format)
        {
            return QuanoliaPackage.Parse(Load(path, out format));
        }

        /// <summary>
        /// Writes the package and returns the path written. With compress it becomes a .zip beside
        /// the asked name, holding one entry named like the package (x.mow_quanolia in x.zip).
        /// </summary>
        public static string Save(string path, byte[] data, bool compress)
        {
            ByteUtil.EnsureParentDirectory(path);
            if (!compress)
            {
                File.WriteAllBytes(path, data);
                return path;
            }
            string ext = Path.GetExtension(path);
            bool askedZip = string.Equals(ext, ".zip", StringComparison.OrdinalIgnoreCase);
            string zip = askedZip ? path : Path.ChangeExtension(path, ".zip");
            string entry = Path.GetFileNameWithoutExtension(path) + (askedZip || ext.Length == 0 ? ".mow_quanolia" : ext);
            if (File.Exists(zip)) File.Delete(zip);
            ZipStore.CreateFromFile(zip, entry, data);
            return zip;
        }
    }
}
