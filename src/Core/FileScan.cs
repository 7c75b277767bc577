/*
 * Gathers every subdirectory below a root breadth-first, one depth level at a time, listing a
 * level's directories in parallel when it has more than one. Results are appended to the caller's
 * list in level order, the root itself is not added, and a directory that cannot be listed adds
 * nothing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace TortaNor.Core
{
    internal static class FileScan
    {
        public static void CollectDirectories(string root, List<string> into)
        {
            List<string> level = new List<string>();
            level.Add(root);
            while (level.Count > 0)
            {
                // One slot per directory, so each parallel worker writes only its own index and
                // the merge below keeps a fixed parent order.
                string[][] kids = new string[level.Count][];
                // A single directory is listed on the calling thread, avoiding Parallel.For
                // overhead.
                if (level.Count > 1)
                {
                    Parallel.For(0, level.Count, delegate(int i)
                    {
                        try { kids[i] = Directory.GetDirectories(level[i]); }
                        catch { kids[i] = Empty; }
                    });
                }
                else
                {
                    try { kids[0] = Directory.GetDirectories(level[0]); }
                    catch { kids[0] = Empty; }
                }
                List<string> next = new List<string>();
                for (int i = 0; i < kids.Length; i++)
                {
                    string[] sub = kids[i];
                    for (int j = 0; j < sub.Length; j++) { into.Add(sub[j]); next.Add(sub[j]); }
                }
                level = next;
            }
        }

        /// <summary>
        /// Shared empty result for directories whose listing throws.
        /// </summary>
        private static readonly string[] Empty = new string[0];
    }
}
