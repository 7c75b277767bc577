using System;
using System.Collections.Generic;
using System.IO;

namespace TortaNor.Core
{
    /// <summary>
    /// Paint variants of a model. They live in resource\texture\common\model\&lt;m&gt;: the
    /// default paint is the body slot images (&lt;m&gt;_body_am.dds, ...), and variant "winter"
    /// is the same images named &lt;m&gt;_body_am#winter.dds, chosen by {texmod "winter"}.
    /// The ints returned are file counts; 0 means nothing was done.
    /// </summary>
    internal static class PaintTools
    {
        private static string TextureDir(string modDir, string modelName)
        {
            return Path.Combine(modDir, "resource", "texture", "common", "model", modelName);
        }

        private static string[] Files(string dir)
        {
            return Directory.Exists(dir) ? Directory.GetFiles(dir) : new string[0];
        }

        // "m1_body_am#winter.dds" gives "winter"; a file of the default paint gives "".
        private static string TokenOf(string file)
        {
            string stem = Path.GetFileNameWithoutExtension(file);
            int h = stem.IndexOf('#');
            return h < 0 ? "" : stem.Substring(h + 1);
        }

        // The body slot tag the file name carries (the longest one that fits), or "".
        private static string SlotOf(string file)
        {
            string name = Path.GetFileName(file), best = "";
            for (int s = 0; s <= 4; s++)
            {
                string tag = Secrets.SkinTag(s);
                if (tag.Length > best.Length && name.IndexOf(tag, StringComparison.OrdinalIgnoreCase) >= 0) best = tag;
            }
            return best;
        }

        // The files of one paint: for the default paint only its body slot images.
        private static List<string> VariantFiles(string dir, string token)
        {
            List<string> list = new List<string>();
            foreach (string f in Files(dir))
            {
                if (!string.Equals(TokenOf(f), token, StringComparison.OrdinalIgnoreCase)) continue;
                if (token.Length == 0 && SlotOf(f).Length == 0) continue;
                list.Add(f);
            }
            return list;
        }

        /// <summary>The default paint first, then every variant found, labelled "#token".</summary>
        public static List<PaintVariant> List(string modDir, string modelName)
        {
            List<PaintVariant> list = new List<PaintVariant>();
            PaintVariant def = new PaintVariant();
            def.Label = Loc.T("paint.variantDefault");
            list.Add(def);
            List<string> tokens = new List<string>();
            foreach (string f in Files(TextureDir(modDir, modelName)))
            {
                string t = TokenOf(f);
                if (t.Length > 0 && !tokens.Exists(x => string.Equals(x, t, StringComparison.OrdinalIgnoreCase))) tokens.Add(t);
            }
            tokens.Sort(StringComparer.OrdinalIgnoreCase);
            for (int i = 0; i < tokens.Count; i++)
            {
                PaintVariant v = new PaintVariant();
                v.Token = tokens[i];
                v.Label = "#" + tokens[i];
                list.Add(v);
            }
            return list;
        }

        /// <summary>What the user typed, without "#" and without characters a file name or texmod cannot hold.</summary>
        public static string CleanToken(string text)
        {
            string s = (text ?? "").Trim().TrimStart('#');
            char[] keep = new char[s.Length];
            int n = 0;
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if ((c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || (c >= '0' && c <= '9') || c == '_' || c == '-') keep[n++] = c;
            }
            return new string(keep, 0, n);
        }

        /// <summary>The lowest number not yet used as a variant: "1", "2", ...</summary>
        public static string NextToken(string modDir, string modelName)
        {
            List<PaintVariant> used = List(modDir, modelName);
            for (int n = 1; ; n++)
            {
                string t = n.ToString();
                if (!used.Exists(v => string.Equals(v.Token, t, StringComparison.OrdinalIgnoreCase))) return t;
            }
        }

        /// <summary>A new variant copied from the default paint's body images; existing files are kept.</summary>
        public static int Create(string modDir, string modelName, string token, out string madeDir)
        {
            madeDir = TextureDir(modDir, modelName);
            if (string.IsNullOrEmpty(token)) return 0;
            int n = 0;
            foreach (string f in VariantFiles(madeDir, ""))
            {
                string dest = Path.Combine(madeDir, Path.GetFileNameWithoutExtension(f) + "#" + token + Path.GetExtension(f));
                if (File.Exists(dest)) continue;
                File.Copy(f, dest);
                n++;
            }
            return n;
        }

        /// <summary>
        /// A folder of paint images becomes the next free variant: each image that carries a body
        /// slot tag is stored under the name of the model's image for that slot.
        /// </summary>
        public static int Import(string modDir, string modelName, string sourceDir, out string token, out string madeDir)
        {
            token = NextToken(modDir, modelName);
            madeDir = TextureDir(modDir, modelName);
            List<string> bases = VariantFiles(madeDir, "");
            int n = 0;
            foreach (string f in Directory.GetFiles(sourceDir, "*", SearchOption.AllDirectories))
            {
                string slot = SlotOf(f);
                if (slot.Length == 0) continue;
                string stem = modelName + "_" + slot.TrimStart('_');
                for (int i = 0; i < bases.Count; i++)
                    if (SlotOf(bases[i]) == slot) { stem = Path.GetFileNameWithoutExtension(bases[i]); break; }
                Directory.CreateDirectory(madeDir);
                File.Copy(f, Path.Combine(madeDir, stem + "#" + token + Path.GetExtension(f)), true);
                n++;
            }
            if (n == 0) token = "";
            return n;
        }

        /// <summary>
        /// Copies a paint to &lt;export folder&gt;\&lt;m&gt;_paint[_token], named as a default
        /// paint so the folder can be imported again; sample is that folder.
        /// </summary>
        public static int Export(string modDir, string modelName, string token, out string sample)
        {
            sample = Path.Combine(Settings.Load().ExportDirectory, modelName + "_paint" + (token.Length > 0 ? "_" + token : ""));
            List<string> files = VariantFiles(TextureDir(modDir, modelName), token);
            for (int i = 0; i < files.Count; i++)
            {
                string name = Path.GetFileName(files[i]);
                if (token.Length > 0) name = name.Replace("#" + TokenOf(files[i]), "");
                Directory.CreateDirectory(sample);
                File.Copy(files[i], Path.Combine(sample, name), true);
            }
            return files.Count;
        }

        /// <summary>Deletes a variant's files; the default paint is never deleted.</summary>
        public static int Delete(string modDir, string modelName, string token)
        {
            if (string.IsNullOrEmpty(token)) return 0;
            List<string> files = VariantFiles(TextureDir(modDir, modelName), token);
            for (int i = 0; i < files.Count; i++) File.Delete(files[i]);
            return files.Count;
        }

        /// <summary>Opens the texture folder with the paint's first file selected.</summary>
        public static void OpenFolder(string modDir, string modelName, string token)
        {
            string dir = TextureDir(modDir, modelName);
            List<string> files = VariantFiles(dir, token);
            if (files.Count == 0) { GameLauncher.OpenFolder(dir); return; }
            GameLauncher.Reveal(files[0]);
        }
    }
}
