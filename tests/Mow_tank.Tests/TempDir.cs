/*
 * Creates a uniquely named folder under the system temp path, hands out paths inside it whose
 * parent folders exist, and deletes it recursively on Dispose.
 */
using System;
using System.IO;

namespace Mow_tank.Tests
{
    /// <summary>A scratch folder that is deleted again when the test ends.</summary>
    internal sealed class TempDir : IDisposable
    {
        /// <summary>
        /// Eight hex characters of a fresh Guid in "N" format, which has no dashes.
        /// </summary>
        public readonly string Path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "mowtank_" + Guid.NewGuid().ToString("N").Substring(0, 8));

        public TempDir() { Directory.CreateDirectory(Path); }

        public string Sub(string rel)
        {
            // Backslashes in rel become the platform separator, so Windows-style test paths work
            // elsewhere.
            string p = System.IO.Path.Combine(Path, rel.Replace('\\', System.IO.Path.DirectorySeparatorChar));
            Directory.CreateDirectory(System.IO.Path.GetDirectoryName(p));
            return p;
        }

        /// <summary>
        /// Errors while deleting are swallowed, so a file left open does not fail the test.
        /// </summary>
        public void Dispose() { try { Directory.Delete(Path, true); } catch { } }
    }
}
