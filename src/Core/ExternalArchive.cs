/*
 * Lists and unpacks archives by running an external command-line tool. FindTool looks for 7-Zip,
 * or also UnRAR for .rar names, in the Program Files folders on Windows, and on the PATH
 * elsewhere. List and ExtractAll choose their argument syntax by whether the tool found is UnRAR.
 * Both then go through Run, which waits for the process and turns a nonzero exit code into an
 * IOException carrying the error output.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;

namespace TortaNor.Core
{
    /// <summary>
    /// .7z and .rar through an installed 7-Zip (or WinRAR's UnRAR on Windows): this build ships no
    /// decoder of its own.
    /// </summary>
    internal static class ExternalArchive
    {
        /// <summary>The entry names, or an empty list when no decoder is installed.</summary>
        public static List<string> List(string archivePath)
        {
            List<string> names = new List<string>();
            string tool = FindTool(archivePath);
            // When no tool is found this returns an empty list, whereas ExtractAll throws in the
            // same case.
            if (tool.Length == 0) return names;
            bool unrar = IsUnrar(tool);
            // 7-Zip's technical listing (-slt) prints a "Path = " line per entry, and -ba drops
            // the header. UnRAR's lb prints bare names one per line.
            string output = Run(tool, (unrar ? "lb " : "l -slt -ba ") + Quote(archivePath));
            foreach (string raw in output.Split('\n'))
            {
                string line = raw.TrimEnd('\r');
                // UnRAR lines are trimmed and blank ones skipped. For 7-Zip, seven is the length
                // of "Path = ".
                if (unrar) { if (line.Trim().Length > 0) names.Add(line.Trim()); }
                else if (line.StartsWith("Path = ", StringComparison.Ordinal)) names.Add(line.Substring(7));
            }
            return names;
        }

        /// <summary>Unpacks everything into a new temporary folder and returns it; the caller deletes it.</summary>
        public static string ExtractAll(string archivePath, out string credit)
        {
            string tool = FindTool(archivePath);
            string ext = Path.GetExtension(archivePath).TrimStart('.').ToUpperInvariant();
            if (tool.Length == 0)
                throw new NotSupportedException(Loc.T("msg.unsupportedArchive", Path.GetFileName(archivePath), ext));
            // Each call gets its own folder under the temp path, named with the first eight hex
            // digits of a new GUID.
            string root = Path.Combine(Path.GetTempPath(), "tortanor_arc_" + Guid.NewGuid().ToString("N").Substring(0, 8));
            Directory.CreateDirectory(root);
            // UnRAR takes the destination as a separate argument ending in a separator, while
            // 7-Zip wants it joined to -o. Both run with -y so that prompts are answered yes.
            string args = IsUnrar(tool)
                ? "x -y " + Quote(archivePath) + " " + Quote(root + Path.DirectorySeparatorChar)
                : "x -y -o" + Quote(root) + " " + Quote(archivePath);
            Run(tool, args);
            // The credit names the upper-case extension and the tool's file name, for example "RAR
            // unpacked by UnRAR.exe".
            credit = ext + " unpacked by " + Path.GetFileName(tool);
            return root;
        }

        private static bool IsUnrar(string tool)
        {
            return Path.GetFileName(tool).StartsWith("unrar", StringComparison.OrdinalIgnoreCase);
        }

        private static string FindTool(string archivePath)
        {
            List<string> candidates = new List<string>();
            // A backslash directory separator is taken to mean Windows.
            if (Path.DirectorySeparatorChar == '\\')
            {
                foreach (string pf in new[] { Environment.GetEnvironmentVariable("ProgramFiles"), Environment.GetEnvironmentVariable("ProgramFiles(x86)") })
                {
                    if (string.IsNullOrEmpty(pf)) continue;
                    candidates.Add(Path.Combine(pf, "7-Zip\\7z.exe"));
                    // Within each Program Files folder 7-Zip is listed before UnRAR, so it is
                    // preferred when both exist.
                    if (archivePath.EndsWith(".rar", StringComparison.OrdinalIgnoreCase)) candidates.Add(Path.Combine(pf, "WinRAR\\UnRAR.exe"));
                }
            }
            else
            {
                string path = Environment.GetEnvironmentVariable("PATH") ?? "";
                // Each PATH folder is tried for 7z and then 7za, and empty PATH entries are
                // skipped. The first candidate that exists is returned.
                foreach (string dir in path.Split(Path.PathSeparator))
                    foreach (string name in new[] { "7z", "7za" })
                        if (dir.Length > 0) candidates.Add(Path.Combine(dir, name));
            }
            foreach (string c in candidates)
                if (File.Exists(c)) return c;
            return "";
        }

        /// <summary>
        /// The quotes keep paths that contain spaces as single arguments.
        /// </summary>
        private static string Quote(string s) { return "\"" + s + "\""; }

        private static string Run(string tool, string args)
        {
            ProcessStartInfo si = new ProcessStartInfo(tool, args);
            si.UseShellExecute = false;
            si.CreateNoWindow = true;
            si.RedirectStandardOutput = true;
            si.RedirectStandardError = true;
            si.StandardOutputEncoding = Encoding.UTF8;
            using (Process p = Process.Start(si))
            {
                string err = "";
                // Standard error is collected asynchronously while standard output is read to the
                // end, so neither redirected pipe waits on the other.
                p.ErrorDataReceived += delegate(object s, DataReceivedEventArgs e) { if (e.Data != null) err += e.Data + "\n"; };
                p.BeginErrorReadLine();
                string output = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                // A nonzero exit becomes an IOException that carries the trimmed error text.
                // Output is decoded as UTF-8.
                if (p.ExitCode != 0) throw new IOException(Path.GetFileName(tool) + " failed (" + p.ExitCode + "): " + err.Trim());
                return output;
            }
        }
    }
}
