/*
 * Finds stubs/make_game.py by walking up from the test's base directory and runs it with python3
 * against a TempDir folder. If the script exits nonzero, it throws with the script's standard
 * error as the message.
 */
using System;
using System.Diagnostics;
using System.IO;

namespace Mow_tank.Tests
{
    /// <summary>The stand-in games of stubs/, built by stubs/make_game.py into a scratch folder.</summary>
    internal static class StandIn
    {
        public const string As2 = "Men of War Assault Squad 2";
        public const string Goh = "Call to Arms - Gates of Hell";

        /// <summary>Builds every stand-in under t.Path; returns that folder.</summary>
        public static string Build(TempDir t)
        {
            // The loop climbs one parent at a time; GetDirectoryName of a root returns null, which
            // ends the search.
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (dir != null && !File.Exists(Path.Combine(dir, "stubs", "make_game.py"))) dir = Path.GetDirectoryName(dir);
            if (dir == null) throw new FileNotFoundException("stubs/make_game.py not found above " + AppDomain.CurrentDomain.BaseDirectory);

            // Both paths are quoted so spaces in them survive as single arguments.
            ProcessStartInfo si = new ProcessStartInfo("python3", "\"" + Path.Combine(dir, "stubs", "make_game.py") + "\" \"" + t.Path + "\"");
            si.UseShellExecute = false;
            si.RedirectStandardOutput = true;
            si.RedirectStandardError = true;
            using (Process p = Process.Start(si))
            {
                // Standard error is read to its end before waiting, so its text is at hand for the
                // exception.
                string err = p.StandardError.ReadToEnd();
                p.WaitForExit();
                if (p.ExitCode != 0) throw new InvalidOperationException("make_game.py failed: " + err);
            }
            // The scripts build into the folder they are given, so it is returned as is.
            return t.Path;
        }
    }
}
