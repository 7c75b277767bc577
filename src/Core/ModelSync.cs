using System;
using System.Collections.Generic;
using System.IO;

namespace TortaNor.Core
{
    /// <summary>
    /// Pulls a model's files from the 3ds Max export folder into the MOD: only files that are
    /// missing there or older than the exported copy are written.
    /// </summary>
    internal static class ModelSync
    {
        public sealed class Result
        {
            public bool Found;
            public int Copied;
            public readonly List<string> Sources = new List<string>();
        }

        // The export folder holds a model as <m>, entity\<m> or weapon\<m>.
        private static readonly string[] Layers = new string[] { "", "entity", "weapon" };

        /// <summary>
        /// One model. The category is its group below resource\entity, or its own folder there
        /// (a ModelEntry's Category ends with the model name).
        /// </summary>
        public static Result Run(string exportDir, string modDir, string category, string modelName)
        {
            Result r = new Result();
            if (string.IsNullOrEmpty(exportDir) || string.IsNullOrEmpty(modelName) || !Directory.Exists(exportDir)) return r;
            for (int i = 0; i < Layers.Length; i++)
            {
                string src = Layers[i].Length == 0 ? Path.Combine(exportDir, modelName) : Path.Combine(exportDir, Layers[i], modelName);
                if (Directory.Exists(src)) r.Sources.Add(src);
            }
            r.Found = r.Sources.Count > 0;
            if (!r.Found) return r;

            string cat = (category ?? "").Trim('\\', '/');
            string target = Path.Combine(modDir, "resource", "entity", cat);
            string leaf = cat.Substring(cat.LastIndexOfAny(new char[] { '\\', '/' }) + 1);
            if (!string.Equals(leaf, modelName, StringComparison.OrdinalIgnoreCase)) target = Path.Combine(target, modelName);
            for (int i = 0; i < r.Sources.Count; i++)
            {
                string src = r.Sources[i];
                foreach (string file in Directory.GetFiles(src, "*", SearchOption.AllDirectories))
                {
                    string dest = Path.Combine(target, file.Substring(src.Length).TrimStart('\\', '/'));
                    if (File.Exists(dest) && File.GetLastWriteTimeUtc(dest) >= File.GetLastWriteTimeUtc(file)) continue;
                    ByteUtil.EnsureParentDirectory(dest);
                    File.Copy(file, dest, true);
                    r.Copied++;
                }
            }
            return r;
        }

        /// <summary>Every listed model of a group, each into the folder it already has in the MOD.</summary>
        public static Result RunCategory(string exportDir, string modDir, string group, List<string> names)
        {
            Result all = new Result();
            Dictionary<string, string> folders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            List<ModelEntry> models = ModelTools.ListModels(modDir, group, "");
            for (int i = 0; i < models.Count; i++)
                if (!folders.ContainsKey(models[i].Name)) folders[models[i].Name] = models[i].Category;
            for (int i = 0; i < names.Count; i++)
            {
                string cat;
                if (!folders.TryGetValue(names[i], out cat)) cat = group;
                Result r = Run(exportDir, modDir, cat, names[i]);
                all.Found |= r.Found;
                all.Copied += r.Copied;
                all.Sources.AddRange(r.Sources);
            }
            return all;
        }
    }
}
