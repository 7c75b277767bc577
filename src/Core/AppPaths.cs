/*
 * Computes the application root once and caches it, then builds the config file path and a temp
 * folder beneath it; the temp getter tries to create that folder on every access and ignores
 * failure.
 */
using System;
using System.IO;

namespace TortaNor.Core
{
    /// <summary>
    /// Resolves runtime paths relative to the application directory.
    /// </summary>
    internal static class AppPaths
    {
        private static string _root;

        public static string Root
        {
            get
            {
                if (_root == null)
                {
                    try
                    {
                        // Trailing backslashes are trimmed, so the cached root never ends in a
                        // separator.
                        _root = AppDomain.CurrentDomain.BaseDirectory.TrimEnd('\\');
                    }
                    catch
                    {
                        _root = Environment.CurrentDirectory;
                    }
                    // Falls back to the relative "." so Path.Combine never receives a null or
                    // empty root.
                    if (string.IsNullOrEmpty(_root)) { _root = "."; }
                }
                return _root;
            }
        }

        public static string ConfigFile
        {
            get { return Path.Combine(Root, "conn.ini"); }
        }

        public static string TempDirectory
        {
            get
            {
                string p = Path.Combine(Root, "temp");
                try { Directory.CreateDirectory(p); } catch { }
                return p;
            }
        }
    }
}
