// Stand-in for the programs Mow_tank starts, which can't run here: explorer.exe, the games' own
// exes and map editors, and the companion Mow_Player.exe. Built under each of those names by
// build.sh. It only records what it was asked: one line per start (its name, working folder and
// arguments) in the file named by MOWTANK_STUB_LOG, else calls.log beside itself. As Mow_Player.exe
// it also records the HKCU\Software\Mow_Player values that EditorHandoff wrote for it.
using System;
using System.IO;
using Microsoft.Win32;

internal static class Recorder
{
    private static int Main(string[] args)
    {
        string self = Path.GetFileName(Environment.GetCommandLineArgs()[0]);
        string line = DateTime.Now.ToString("s") + "\t" + self + "\t" + Environment.CurrentDirectory + "\t" + string.Join(" ", args);
        if (self.Equals("Mow_Player.exe", StringComparison.OrdinalIgnoreCase))
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(@"Software\Mow_Player"))
                line += "\tname=" + (key == null ? "" : key.GetValue("name", "")) + "\tUrl=" + (key == null ? "" : key.GetValue("Url", ""));
        }
        string log = Environment.GetEnvironmentVariable("MOWTANK_STUB_LOG");
        if (string.IsNullOrEmpty(log)) log = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "calls.log");
        File.AppendAllText(log, line + Environment.NewLine);
        return 0;
    }
}
