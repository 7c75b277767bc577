using System;
using System.Collections.Generic;
using System.IO;

namespace TortaNor.Core
{
    /// <summary>
    /// Renames a model, or copies it under a new name, with everything that names it: its
    /// folder, the x\ variants, the structure / vehicle_view / texture folders, the category
    /// image, the unit icons, and the text that refers to it. Text is edited as GBK bytes, so
    /// everything but the name stays byte for byte, and renaming back restores the tree.
    /// </summary>
    internal static class ModelRename
    {
        public sealed class RenamePlan
        {
            public int Directories;
            public int Files;
            /// <summary>Text files (at their path after Apply) whose references get rewritten.</summary>
            public readonly List<string> TextFiles = new List<string>();
            internal readonly List<bool> TextOwned = new List<bool>();
            internal string OldName = "", NewName = "";
            internal bool Copy;
            internal readonly List<string[]> DirMoves = new List<string[]>();
            internal readonly List<string[]> OuterFiles = new List<string[]>();
            internal readonly List<string[]> InnerRenames = new List<string[]>();
            internal readonly List<string> Suffixes = new List<string>();
        }

        private static readonly string[] SceneDirs = new string[] { "structure", "vehicle_view" };
        private static readonly string[] IconDirs = new string[] { "unit_icon", "unit_icon2", "unit_icon_small" };

        /// <summary>Letters, digits, - and _ only; no trailing _, no _x / _xx variant suffix.</summary>
        public static bool ValidateName(string name, out string reason)
        {
            reason = "";
            if (string.IsNullOrEmpty(name)) { reason = "charset"; return false; }
            for (int i = 0; i < name.Length; i++)
            {
                if (!IsNameChar(name[i])) { reason = "charset"; return false; }
            }
            if (name.EndsWith("_x", StringComparison.OrdinalIgnoreCase) || name.EndsWith("_xx", StringComparison.OrdinalIgnoreCase)) { reason = "variant"; return false; }
            if (name.EndsWith("_", StringComparison.Ordinal)) { reason = "tail"; return false; }
            return true;
        }

        private static bool IsNameChar(char c)
        {
            return (c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || (c >= '0' && c <= '9') || c == '_' || c == '-';
        }

        /// <summary>
        /// The plan, or null with the reason "same", "exists:&lt;name&gt;" or "folder:&lt;path&gt;" (nothing is written).
        /// </summary>
        public static RenamePlan Build(string modDir, string modelFolder, string oldName, string newName, bool copy, out string reason)
        {
            reason = "";
            if (string.Equals(oldName, newName, StringComparison.OrdinalIgnoreCase)) { reason = "same"; return null; }
            // Under Mono a "\\" is no separator for Path; make it one (nothing changes on Windows).
            modDir = modDir.Replace('\\', Path.DirectorySeparatorChar);
            string folder = (modelFolder ?? "").Replace('\\', Path.DirectorySeparatorChar).TrimEnd(Path.DirectorySeparatorChar);
            // Only a model's own folder moves, never a group that holds loose .def files.
            if (!Directory.Exists(folder) || !string.Equals(Path.GetFileName(folder), oldName, StringComparison.OrdinalIgnoreCase)) { reason = "folder:" + folder; return null; }
            RenamePlan p = new RenamePlan();
            p.OldName = oldName; p.NewName = newName; p.Copy = copy;

            string cat = Path.GetDirectoryName(folder);
            string res = Path.Combine(modDir, "resource");
            AddDir(p, folder, Path.Combine(cat, newName));
            AddDir(p, Path.Combine(cat, "x", oldName + "_x"), Path.Combine(cat, "x", newName + "_x"));
            AddDir(p, Path.Combine(cat, "x", oldName + "_xx"), Path.Combine(cat, "x", newName + "_xx"));
            for (int i = 0; i < SceneDirs.Length; i++)
            {
                string scene = Path.Combine(res, "interface", "scene", SceneDirs[i]);
                AddDir(p, Path.Combine(scene, oldName), Path.Combine(scene, newName));
            }
            string tex = Path.Combine(res, "texture", "common", "model");
            AddDir(p, Path.Combine(tex, oldName), Path.Combine(tex, newName));

            // The category image (<m>.png) and the unit icons (<m>_NN.tga).
            foreach (string f in Files(cat, false))
            {
                string n = Path.GetFileName(f);
                if (string.Equals(Path.GetFileNameWithoutExtension(n), oldName, StringComparison.OrdinalIgnoreCase))
                    p.OuterFiles.Add(new string[] { f, Path.Combine(cat, newName + n.Substring(oldName.Length)) });
            }
            for (int i = 0; i < IconDirs.Length; i++)
            {
                string icons = Path.Combine(res, "interface", "scene", IconDirs[i]);
                foreach (string f in Files(icons, false))
                {
                    string n = Path.GetFileName(f);
                    string stem = Path.GetFileNameWithoutExtension(n);
                    if (stem.Length > oldName.Length + 1 && stem.StartsWith(oldName + "_", StringComparison.OrdinalIgnoreCase) && IsDigits(stem.Substring(oldName.Length + 1)))
                        p.OuterFiles.Add(new string[] { f, Path.Combine(icons, newName + n.Substring(oldName.Length)) });
                }
            }

            for (int i = 0; i < p.DirMoves.Count; i++)
            {
                if (Directory.Exists(p.DirMoves[i][1]) || File.Exists(p.DirMoves[i][1])) { reason = "exists:" + Path.GetFileName(p.DirMoves[i][1]); return null; }
                AddSuffix(p, Path.GetFileName(p.DirMoves[i][0]));
            }
            for (int i = 0; i < p.OuterFiles.Count; i++)
            {
                if (File.Exists(p.OuterFiles[i][1])) { reason = "exists:" + Path.GetFileName(p.OuterFiles[i][1]); return null; }
                AddSuffix(p, Path.GetFileName(p.OuterFiles[i][0]));
            }
            p.Directories = p.DirMoves.Count;
            p.Files = p.OuterFiles.Count;

            // Files inside the moved folders: those named after the model get the new name.
            List<string> owned = new List<string>();
            for (int i = 0; i < p.DirMoves.Count; i++)
            {
                string from = p.DirMoves[i][0], to = p.DirMoves[i][1];
                foreach (string f in Files(from, true))
                {
                    string rel = f.Substring(from.Length).TrimStart('\\', '/');
                    string n = Path.GetFileName(f);
                    string dir = Path.GetDirectoryName(Path.Combine(to, rel));
                    string n2 = NamesModel(n, oldName) ? newName + n.Substring(oldName.Length) : n;
                    if (n2 != n)
                    {
                        p.InnerRenames.Add(new string[] { Path.Combine(dir, n), Path.Combine(dir, n2) });
                        AddSuffix(p, n);
                    }
                    p.Files++;
                    if (ModEditor.IsTextExt(Path.GetExtension(n)) && !ModEditor.LooksBinary(f))
                    {
                        owned.Add(f);
                        owned.Add(Path.Combine(dir, n2));
                    }
                }
            }

            byte[] oldB = ByteUtil.FromAnsi(oldName), newB = ByteUtil.FromAnsi(newName);
            bool changed;
            for (int i = 0; i < owned.Count; i += 2)
            {
                Rewrite(File.ReadAllBytes(owned[i]), oldB, newB, true, p.Suffixes, out changed);
                if (changed) { p.TextFiles.Add(owned[i + 1]); p.TextOwned.Add(true); }
            }
            // A rename also rewrites the MOD's shared .inc / .set files (INC blocks, unit lists).
            if (!copy)
            {
                foreach (string f in Files(Path.Combine(res, "set"), true))
                {
                    string ext = Path.GetExtension(f);
                    if (!string.Equals(ext, ".inc", StringComparison.OrdinalIgnoreCase) && !string.Equals(ext, ".set", StringComparison.OrdinalIgnoreCase)) continue;
                    Rewrite(File.ReadAllBytes(f), oldB, newB, false, p.Suffixes, out changed);
                    if (changed) { p.TextFiles.Add(f); p.TextOwned.Add(false); }
                }
            }
            return p;
        }

        private static void AddDir(RenamePlan p, string from, string to)
        {
            if (Directory.Exists(from)) p.DirMoves.Add(new string[] { from, to });
        }

        // "m1_x" or "m1_body_am#1.dds" adds "_x" / "_body_am": tokens that stand for the model.
        private static void AddSuffix(RenamePlan p, string name)
        {
            if (name.Length <= p.OldName.Length + 1 || name[p.OldName.Length] != '_'
                || !name.StartsWith(p.OldName, StringComparison.OrdinalIgnoreCase)) return;
            int e = p.OldName.Length;
            while (e < name.Length && IsNameChar(name[e])) e++;
            string s = name.Substring(p.OldName.Length, e - p.OldName.Length);
            if (!p.Suffixes.Contains(s)) p.Suffixes.Add(s);
        }

        // "m1.def", "m1_x.mdl", "m1_body_am#1.dds" name the model m1; "m10.def" does not.
        private static bool NamesModel(string fileName, string model)
        {
            if (fileName.Length <= model.Length || !fileName.StartsWith(model, StringComparison.OrdinalIgnoreCase)) return false;
            char c = fileName[model.Length];
            return c == '_' || !IsNameChar(c);
        }

        private static bool IsDigits(string s)
        {
            for (int i = 0; i < s.Length; i++) if (s[i] < '0' || s[i] > '9') return false;
            return s.Length > 0;
        }

        private static string[] Files(string dir, bool recursive)
        {
            if (!Directory.Exists(dir)) return new string[0];
            return Directory.GetFiles(dir, "*", recursive ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly);
        }

        /// <summary>Moves (or copies) everything in the plan; returns the number of text files edited.</summary>
        public static int Apply(RenamePlan plan)
        {
            for (int i = 0; i < plan.DirMoves.Count; i++)
            {
                string from = plan.DirMoves[i][0], to = plan.DirMoves[i][1];
                ByteUtil.EnsureParentDirectory(to);
                if (plan.Copy) ModEditor.CopyTree(from, to);
                else Directory.Move(from, to);
            }
            for (int i = 0; i < plan.OuterFiles.Count; i++)
            {
                if (plan.Copy) File.Copy(plan.OuterFiles[i][0], plan.OuterFiles[i][1]);
                else File.Move(plan.OuterFiles[i][0], plan.OuterFiles[i][1]);
            }
            for (int i = 0; i < plan.InnerRenames.Count; i++)
                File.Move(plan.InnerRenames[i][0], plan.InnerRenames[i][1]);

            byte[] oldB = ByteUtil.FromAnsi(plan.OldName), newB = ByteUtil.FromAnsi(plan.NewName);
            int edited = 0;
            for (int i = 0; i < plan.TextFiles.Count; i++)
            {
                bool changed;
                byte[] data = Rewrite(File.ReadAllBytes(plan.TextFiles[i]), oldB, newB, plan.TextOwned[i], plan.Suffixes, out changed);
                if (!changed) continue;
                File.WriteAllBytes(plan.TextFiles[i], data);
                edited++;
            }
            return edited;
        }

        /// <summary>
        /// Replaces every reference to the old name in GBK bytes. A reference is the name as a
        /// whole word, or the name followed by "_..." when that word is one of the model's own
        /// (its variants, textures, icons) or, in the model's own files, any such word.
        /// Double-byte characters are stepped over whole, so no trail byte is taken for a letter.
        /// </summary>
        private static byte[] Rewrite(byte[] data, byte[] oldB, byte[] newB, bool owned, List<string> suffixes, out bool changed)
        {
            changed = false;
            List<byte> o = null;
            int copied = 0;
            bool prevName = false;
            int i = 0;
            while (i < data.Length)
            {
                byte b = data[i];
                if (b >= 0x81 && b <= 0xFE && i + 1 < data.Length) { prevName = false; i += 2; continue; }
                if (!prevName && ByteUtil.IndexOf(data, oldB, i, i + oldB.Length) == i)
                {
                    int end = i + oldB.Length;
                    int word = end;
                    while (word < data.Length && data[word] < 0x80 && IsNameChar((char)data[word])) word++;
                    bool hit = word == end;
                    if (!hit && data[end] == (byte)'_')
                        hit = owned || suffixes.Contains(ByteUtil.ToAnsi(data, end, word - end));
                    if (hit)
                    {
                        if (o == null) o = new List<byte>(data.Length + 64);
                        for (int k = copied; k < i; k++) o.Add(data[k]);
                        o.AddRange(newB);
                        copied = end;
                        changed = true;
                    }
                    i = word;
                    prevName = true;
                    continue;
                }
                prevName = b < 0x80 && IsNameChar((char)b);
                i++;
            }
            if (!changed) return data;
            for (int k = copied; k < data.Length; k++) o.Add(data[k]);
            return o.ToArray();
        }

        /// <summary>True when an entity pak of the game holds a folder or .def of that name.</summary>
        public static bool ExistsInOfficialPaks(string gameDir, string name)
        {
            if (string.IsNullOrEmpty(gameDir) || string.IsNullOrEmpty(name)) return false;
            List<string> paks = new List<string>();
            string res = Path.Combine(gameDir, "resource");
            paks.AddRange(Files(Path.Combine(res, "entity"), false));
            if (Directory.Exists(res)) paks.AddRange(Directory.GetFiles(res, "*entity*.pak"));
            string dirMark = "/" + name.ToLowerInvariant() + "/", defMark = "/" + name.ToLowerInvariant() + ".def";
            for (int p = 0; p < paks.Count; p++)
            {
                if (!paks[p].EndsWith(".pak", StringComparison.OrdinalIgnoreCase)) continue;
                try
                {
                    using (GamePak pak = new GamePak(paks[p]))
                    {
                        List<string> names = pak.Names();
                        for (int i = 0; i < names.Count; i++)
                        {
                            string n = "/" + names[i].Replace('\\', '/').ToLowerInvariant();
                            if (n.Contains(dirMark) || n.EndsWith(defMark, StringComparison.Ordinal)) return true;
                        }
                    }
                }
                catch { }
            }
            return false;
        }
    }
}
