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

        public static bool OpenFile(string path)
        {
            try
            {
                if (string.IsNullOrEmpty(path) || !File.Exists(path)) return false;
                // Mono's shell start refuses a document that is not executable; xdg-open opens it there.
                ProcessStartInfo si = Path.DirectorySeparatorChar == '\\' ? new ProcessStartInfo(path) : new ProcessStartInfo("xdg-open", "\"" + Path.GetFullPath(path) + "\"");
                si.UseShellExecute = true;
                Process.Start(si);
                return true;
            }
            catch { return false; }
        }
    }
}
