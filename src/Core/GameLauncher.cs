using System;
using System.Diagnostics;
using System.IO;

namespace TortaNor.Core
{
    public static class GameLauncher
    {
        public static bool LaunchGame(GameInfo game, string gameDir, out string error)
        {
            return Launch(game, gameDir, false, out error);
        }

        public static bool LaunchEditor(GameInfo game, string gameDir, out string error)
        {
            return Launch(game, gameDir, true, out error);
        }

        private static bool Launch(GameInfo game, string gameDir, bool editor, out string error)
        {
            error = "";
            if (game == null || string.IsNullOrEmpty(gameDir)) { error = "game not selected"; return false; }
            string exe = editor ? GameRegistry.FindEditorExe(game, gameDir) : GameRegistry.FindGameExe(game, gameDir);
            string args = "";
            if (exe.Length == 0 && editor)
            {
                exe = GameRegistry.FindGameExe(game, gameDir);
                args = "-edit";
            }
            if (exe.Length == 0) { error = (editor ? "editor" : "game") + " executable not found in " + gameDir; return false; }
            try
            {
                ProcessStartInfo si = new ProcessStartInfo();
                si.FileName = exe;
                si.Arguments = args;
                si.WorkingDirectory = Path.GetDirectoryName(exe);
                si.UseShellExecute = true;
                Process.Start(si);
                return true;
            }
            catch (Exception ex)
            {
                error = ex.Message;
                Logger.Error("launch failed: " + exe, ex);
                return false;
            }
        }

        public static bool OpenFolder(string path)
        {
            try
            {
                if (string.IsNullOrEmpty(path) || !Directory.Exists(path)) return false;
                // Started without the shell, which under Mono hands a bare .exe name to mono
                // without searching PATH; Windows finds explorer.exe either way.
                Process.Start(new ProcessStartInfo("explorer.exe", "\"" + path.TrimEnd('\\') + "\"") { UseShellExecute = false });
                return true;
            }
            catch { return false; }
        }

        /// <summary>Opens Explorer with the file or folder selected; a failure to start it is ignored.</summary>
        public static void Reveal(string path)
        {
            // Without the shell, as OpenFolder.
            try { Process.Start(new ProcessStartInfo("explorer.exe", "/select,\"" + path + "\"") { UseShellExecute = false }); }
            catch { }
        }

        public static bool OpenFile(string path)
        {
            try
            {
                if (string.IsNullOrEmpty(path) || !File.Exists(path)) return false;
                Process.Start(DocumentStart(path));
                return true;
            }
            catch { return false; }
        }

        /// <summary>Starts a document with its program through the shell; outside Windows through
        /// xdg-open, as Mono's shell start refuses a document that is not executable.</summary>
        internal static ProcessStartInfo DocumentStart(string path)
        {
            ProcessStartInfo si = Path.DirectorySeparatorChar == '\\' ? new ProcessStartInfo(path) : new ProcessStartInfo("xdg-open", "\"" + Path.GetFullPath(path) + "\"");
            si.UseShellExecute = true;
            return si;
        }
    }
}
