/*
 * Connects the process to a console through kernel32 and sends Console output to it.
 * EnsureAttached either allocates a new console or attaches to the parent's, then rebinds
 * Console.Out. WriteLine and Flush swallow every exception, so output is silently dropped when no
 * console is usable.
 */
using System;
using System.Runtime.InteropServices;

namespace TortaNor.Core
{
    internal static class ConsoleKit
    {
        private const int ATTACH_PARENT_PROCESS = -1;
        [DllImport("kernel32.dll")] private static extern bool AttachConsole(int dwProcessId);
        [DllImport("kernel32.dll")] private static extern bool AllocConsole();

        /// <summary>
        /// Attach to the parent console, or allocate a new one when forceNew is true.
        /// </summary>
        public static bool EnsureAttached(bool forceNew)
        {
            try
            {
                // Rebind runs whether or not this Win32 call succeeded; the call's result is
                // returned as is.
                bool result = forceNew ? AllocConsole() : AttachConsole(ATTACH_PARENT_PROCESS);
                Rebind();
                return result;
            }
            catch { return false; }
        }

        private static void Rebind()
        {
            try
            {
                var stdout = Console.OpenStandardOutput();
                if (stdout == null) { return; }
                // AutoFlush pushes each line out immediately, written in the system default
                // encoding.
                Console.SetOut(new System.IO.StreamWriter(stdout, System.Text.Encoding.Default)
                {
                    AutoFlush = true
                });
            }
            catch { }
        }

        public static void WriteLine(string text)
        {
            try { Console.Out.WriteLine(text); } catch { }
        }

        public static void Flush()
        {
            try { Console.Out.Flush(); } catch { }
        }
    }
}
