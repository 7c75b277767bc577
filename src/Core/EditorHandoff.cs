/*
 * Passes a mod to the companion map editor through the current user's registry, then starts that
 * editor from the trainer's own folder. Write stores the mod name and its data folder under one
 * key. Launch starts Mow_Player.exe without arguments, so the mod reaches the editor only through
 * the values Write stored. Write and Launch report failure as false and log exceptions instead of
 * throwing.
 */
using System;
using System.Diagnostics;
using System.IO;
using Microsoft.Win32;

namespace TortaNor.Core
{
    // Trainer -> map-editor handoff through one HKCU key:
    //
    //   HKCU\Software\Mow_Player
    //     name : string -- the mod to open.
    //     Url  : string -- the mod's data folder.
    internal static class EditorHandoff
    {
        internal const string RegKey = @"Software\Mow_Player";

        /// <summary>Writes name + Url. Returns false when the registry write fails.</summary>
        internal static bool Write(string modelName, string modelDir)
        {
            try
            {
                // CreateSubKey opens the key, creating it if needed. Null values are stored as
                // empty strings.
                using (RegistryKey key = Registry.CurrentUser.CreateSubKey(RegKey))
                {
                    if (key == null) return false;
                    key.SetValue("name", modelName ?? "");
                    key.SetValue("Url", modelDir ?? "");
                }
                return true;
            }
            catch (Exception ex)
            {
                Logger.Error("handoff registry write failed", ex);
                return false;
            }
        }

        /// <summary>Full path of the companion editor executable next to the trainer,
        /// or "" when it cannot be built.</summary>
        internal static string PlayerPath()
        {
            // Resolves against the application base directory, not the current working directory.
            try { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Mow_Player.exe"); }
            catch { return ""; }
        }

        internal static bool Launch()
        {
            string exe = PlayerPath();
            // Returns false without logging when the executable is absent.
            if (exe.Length == 0 || !File.Exists(exe)) return false;
            try
            {
                var psi = new ProcessStartInfo(exe);
                // Uses the executable's folder as the working directory. A failure there is
                // ignored, and the start is still attempted.
                try { psi.WorkingDirectory = Path.GetDirectoryName(exe) ?? ""; }
                catch { }
                Process.Start(psi);
                return true;
            }
            catch (Exception ex)
            {
                Logger.Error("start Mow_Player failed", ex);
                return false;
            }
        }
    }
}
