/*
 * Runs ModelPackager.Save for each model in a list and records one Item per attempted model in a
 * Report. Run creates the output folder, then for each non-null model it polls the cancel
 * callback, picks a file name with TargetPath, raises the progress callback, saves, and copies the
 * output path, counters and up to six warnings, or the error message, into the Item. TargetPath
 * cleans names through SafeFileName and records each name it picks in a case-insensitive set
 * shared by the whole run. Report derives its success, failure and per-count totals from its items
 * on each read.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace TortaNor.Core
{
    // Strings the single-model save across a list of models. Failures are collected per model
    // rather than thrown, so a few oddball models don't sink the rest.
    internal static class ModelPackBatch
    {
        // Model names are free-text in mod scripts, so they can hold characters Windows won't
        // accept in a path. Replacing them — rather than refusing the model — keeps the file
        // recognisable while still letting it be written.
        public static string SafeFileName(string name)
        {
            // Null becomes empty and surrounding whitespace is dropped, so null, "" and "   " all
            // fall back to "model".
            string clean = (name ?? "").Trim();
            if (clean.Length == 0) return "model";
            char[] invalid = Path.GetInvalidFileNameChars();
            char[] chars = clean.ToCharArray();
            for (int i = 0; i < chars.Length; i++)
            {
                char c = chars[i];
                // Each bad character is swapped one-for-one, so the length is kept: "T-34/85: A"
                // becomes "T-34_85_ A". The explicit list also covers these characters on
                // platforms whose GetInvalidFileNameChars is shorter.
                if (c == '\\' || c == '/' || c < ' ' || "\"<>|:*?".IndexOf(c) >= 0 || Array.IndexOf(invalid, c) >= 0) chars[i] = '_';
            }
            return new string(chars);
        }

        // Where a model's package should go. If the bare name would collide with another model
        // in the same batch, the category is added; if that still collides, a running number
        // takes over, so a batch never overwrites one of its own files.
        public static string TargetPath(string folder, ModelEntry model, bool compress, ICollection<string> taken)
        {
            // Example with compress on and three models named "T-34", one in "Axis" and two in
            // "Allies": the first gets "T-34.zip", the second "T-34_Allies.zip", and the third
            // "T-34#2.zip".
            string ext = compress ? ".zip" : ".mow_quanolia";
            string baseName = SafeFileName(model == null ? "" : model.Name);
            string candidate = baseName + ext;
            if (IsTaken(taken, candidate))
            {
                // The category is cleaned the same way; an empty category leaves the candidate
                // unchanged, so the numbering loop handles the clash.
                string cat = SafeFileName(model == null ? "" : (model.Category ?? ""));
                if (cat.Length > 0) candidate = baseName + "_" + cat + ext;
            }
            // Numbering starts at 2 and is appended to the bare name, not the category form.
            int n = 2;
            while (IsTaken(taken, candidate))
            {
                candidate = baseName + "#" + n + ext;
                n++;
            }
            // The key is stored lowercased to match IsTaken's lowercase ordinal compare. A null
            // set turns collision tracking off.
            if (taken != null) taken.Add(candidate.ToLowerInvariant());
            return Path.Combine(folder, candidate);
        }

        private static bool IsTaken(ICollection<string> taken, string candidate)
        {
            // A linear scan compares the lowercased candidate against each stored key.
            if (taken == null || taken.Count == 0) return false;
            string key = candidate.ToLowerInvariant();
            foreach (string t in taken) { if (string.Equals(t, key, StringComparison.Ordinal)) return true; }
            return false;
        }

        public static Report Run(string modDir, IList<ModelEntry> models, string folder, bool compress,
                                 Func<bool> cancel, Action<string, int, int> onItem)
        {
            // This overload passes an empty game directory.
            return Run(modDir, models, folder, compress, "", cancel, onItem);
        }

        public static Report Run(string modDir, IList<ModelEntry> models, string folder, bool compress,
                                 string gameDir, Func<bool> cancel, Action<string, int, int> onItem)
        {
            Report report = new Report();
            report.Folder = folder ?? "";
            // With no mod directory or no models, the report comes back with Total 0 but with
            // Folder set.
            if (string.IsNullOrEmpty(modDir) || models == null || models.Count == 0) return report;
            // Total includes null entries, which are later skipped without an Item, so Items.Count
            // can be below Total even when nothing is cancelled.
            report.Total = models.Count;

            HashSet<string> taken = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            // Errors from creating the folder are ignored here. If the folder is unusable, each
            // Save fails and the failure is recorded on that model's Item.
            try { Directory.CreateDirectory(folder); } catch { }

            for (int i = 0; i < models.Count; i++)
            {
                ModelEntry model = models[i];
                if (model == null) continue;
                // Cancel is checked only between models, so a save already under way finishes
                // before the loop stops.
                if (cancel != null && cancel()) { report.Cancelled = true; break; }

                Item item = new Item { Model = model.Name };
                string target = "";
                // A naming failure, such as Path.Combine rejecting a null folder, is recorded on
                // the Item and skips the progress callback.
                try { target = TargetPath(folder, model, compress, taken); }
                catch (Exception ex) { item.Error = ex.Message; report.Items.Add(item); continue; }

                // The position is 1-based and the total is the list count, nulls included.
                if (onItem != null) onItem(model.Name, i + 1, models.Count);

                try
                {
                    ModelPackResult result = ModelPackager.Save(modDir, model, gameDir, target, model.Name, compress, null);
                    item.Path = result.OutputPath;
                    item.OfficialStuff = result.OfficialStuff;
                    item.MissingWeapons = result.MissingWeapons;
                    item.MissingShells = result.MissingShells;
                    // Only the first six warnings are kept.
                    for (int w = 0; w < result.Warnings.Count && w < 6; w++) item.Notes.Add(result.Warnings[w]);
                }
                catch (Exception ex)
                {
                    item.Error = ex.Message;
                    Logger.Error("batch pack failed: " + model.Name, ex);
                }
                report.Items.Add(item);
            }
            return report;
        }

        internal sealed class Item
        {
            public string Model = "";
            public string Path = "";
            public string Error = "";
            public int OfficialStuff;
            public int MissingWeapons;
            public int MissingShells;
            public readonly List<string> Notes = new List<string>();
            /// <summary>
            /// Success depends only on Error being empty; the counters and notes have no effect on
            /// it.
            /// </summary>
            public bool Ok { get { return Error.Length == 0; } }
        }

        internal sealed class Report
        {
            public bool Cancelled;
            public int Total;
            public string Folder = "";
            public readonly List<Item> Items = new List<Item>();
            /// <summary>
            /// The count is recomputed on every read by walking Items.
            /// </summary>
            public int Succeeded { get { int n = 0; for (int i = 0; i < Items.Count; i++) if (Items[i].Ok) n++; return n; } }
            public int Failed { get { return Items.Count - Succeeded; } }
            /// <summary>
            /// These count models with a non-zero value, not the sum of the values.
            /// </summary>
            public int ModelsWithOfficialStuff { get { int n = 0; for (int i = 0; i < Items.Count; i++) if (Items[i].OfficialStuff > 0) n++; return n; } }
            public int ModelsWithMissingWeapons { get { int n = 0; for (int i = 0; i < Items.Count; i++) if (Items[i].MissingWeapons > 0) n++; return n; } }
        }
    }
}
