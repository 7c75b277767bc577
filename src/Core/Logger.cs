/*
 * Appends timestamped, level-tagged lines to a per-day file in the logs folder under the
 * application root. The file path is computed once and cached, so a process that runs past
 * midnight keeps writing to the file named for the day of its first log call. Appends are
 * serialized by a lock, and after each append the file is deleted and restarted with a marker line
 * once it grows past 2 MB. Every failure is swallowed.
 */
using System;
using System.IO;

namespace TortaNor.Core
{
    /// <summary>
    /// Simple size-safe file logger.
    /// </summary>
    internal static class Logger
    {
        private static readonly object Sync = new object();
        private static string _path;
        /// <summary>
        /// Enable(false) makes Write return before the path is ever computed.
        /// </summary>
        private static bool _enabled = true;

        public static void Enable(bool on) { _enabled = on; }

        public static string LogDirectory
        {
            get { return Path.Combine(AppPaths.Root, "logs"); }
        }

        private static string FilePath
        {
            get
            {
                // If the folder cannot be created, an empty path is cached and never retried, so
                // Write skips logging for the rest of the process.
                if (_path == null)
                {
                    try
                    {
                        Directory.CreateDirectory(LogDirectory);
                        _path = Path.Combine(LogDirectory, "run-" + DateTime.Now.ToString("yyyyMMdd") + ".log");
                    }
                    catch { _path = ""; }
                }
                return _path;
            }
        }

        public static void Info(string message) { Write("INFO", message, null); }
        public static void Warn(string message) { Write("WARN", message, null); }
        public static void Error(string message, Exception ex) { Write("ERROR", message, ex); }

        private static void Write(string level, string message, Exception ex)
        {
            if (!_enabled) { return; }
            string p = FilePath;
            if (p.Length == 0) { return; }
            try
            {
                var sb = new System.Text.StringBuilder();
                sb.Append(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                sb.Append("  ").Append(level).Append("  ").Append(message);
                // When an exception is given, its ToString text follows the message on its own
                // lines.
                if (ex != null) { sb.AppendLine().Append(ex).AppendLine(); }
                else { sb.AppendLine(); }
                lock (Sync)
                {
                    File.AppendAllText(p, sb.ToString(), System.Text.Encoding.UTF8);
                    TrimIfNeeded(p);
                }
            }
            catch { }
        }

        private static void TrimIfNeeded(string path)
        {
            try
            {
                var fi = new FileInfo(path);
                // 2 * 1024 * 1024 = 2,097,152 bytes; this check runs inside the lock after every
                // append.
                if (fi.Length > 2 * 1024 * 1024) // 2 MB cap
                {
                    fi.Delete();
                    File.AppendAllText(path, "log rotated " + DateTime.Now + Environment.NewLine, System.Text.Encoding.UTF8);
                }
            }
            catch { }
        }
    }
}
