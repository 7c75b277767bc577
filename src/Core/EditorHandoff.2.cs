/*
 * Hands a model name and directory to a separate player executable by storing them under a
 * per-user registry key, and starts that executable from the application's base directory. Write
 * and Launch are separate calls. Both log failures and return false instead of throwing.
 */
using System;
using System.Diagnostics;
using System.IO;
using Microsoft.Win32;

namespace TortaNor.Core
{
    internal static class EditorHandoff
    {
        internal const string RegKey = "Software\\Mow_Player";

        internal static bool Write(string modelName, string modelDir)
        {
            try
            {
                using (RegistryKey k = Registry.CurrentUser.CreateSubKey(RegKey))
                {
                    // CreateSubKey can return null; that case is reported as failure.
                    if (k == null) return false;
                    k.SetValue("name", modelName ?? "");
                    k.SetValue("Url", modelDir ?? "");
                }
                return true;
            }
            catch (Exception ex)
            {
                Logger.Error("handoff registry write failed", ex);
                return false;
            }
        }

        /// <summary>
        /// Returns "" if building the path throws.
        /// </summary>
        internal static string PlayerPath()
        {
            try
            {
                return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Mow_Player.exe");
            }
            catch { return ""; }
        }

        internal static bool Launch()
        {
            string player = PlayerPath();
            if (player.Length == 0 || !File.Exists(player)) return false;
            try
            {
                var psi = new ProcessStartInfo(player);
                // Runs the player from its own folder; a failure here is ignored and the start
                // still goes ahead.
                try { psi.WorkingDirectory = Path.GetDirectoryName(player) ?? ""; }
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
