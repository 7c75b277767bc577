/*
 * Runs start-up probes for an attached debugger and for a program file that doesn't begin with the
 * MZ executable header, and records each hit in one shared findings list. At Warn each finding is
 * logged; at Block the findings are also printed and the process exits. Install must run before
 * CurrentLevel, the two flags, Findings or ActiveSummary say anything, since it resets and refills
 * that shared state.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;

namespace TortaNor.Core
{
    /// <summary>
    /// The start-up hardening: probes for a debugger and for a damaged program file. Off runs no
    /// probe, Warn logs what a probe found, Block stops the program when a probe finds anything.
    /// Probes that need a Windows API are skipped where it isn't there.
    /// </summary>
    internal static class Protection
    {
        private static readonly List<string> _findings = new List<string>();
        private static ProtectionLevel _level = ProtectionLevel.Off;

        [DllImport("kernel32.dll")] private static extern bool IsDebuggerPresent();

        public static ProtectionLevel CurrentLevel { get { return _level; } }
        public static bool IntegrityFailed { get; private set; }
        public static bool DebuggerAttached { get; private set; }
        public static IList<string> Findings { get { return _findings; } }

        /// <summary>
        /// Every flag and the findings list are reset first, so a second Install reflects only its
        /// own run; at Off no probe runs and everything stays empty.
        /// </summary>
        public static void Install(ProtectionLevel level)
        {
            _level = level;
            _findings.Clear();
            IntegrityFailed = false;
            DebuggerAttached = false;
            if (level == ProtectionLevel.Off) return;

            // Either the managed check or the kernel32 check is enough to count as attached.
            DebuggerAttached = Debugger.IsAttached || NativeDebugger();
            if (DebuggerAttached) _findings.Add("debugger attached");
            IntegrityFailed = !ProgramFileIntact();
            if (IntegrityFailed) _findings.Add("program file unreadable or not a PE image");

            for (int i = 0; i < _findings.Count; i++) Logger.Warn(Loc.T("msg.protectionWarn", _findings[i]));
            // Only Block with at least one finding ends the process, with exit code 97; Warn stops
            // after the log entries.
            if (level == ProtectionLevel.Block && _findings.Count > 0)
            {
                ConsoleKit.WriteLine(Loc.T("msg.protectionWarn", string.Join("; ", _findings.ToArray())));
                ConsoleKit.Flush();
                Environment.Exit(97);
            }
        }

        /// <summary>One line: the level and which probes ran.</summary>
        public static string ActiveSummary()
        {
            // The cast picks the text key, so Warn reads prot.level1.
            string text = Loc.T("prot.level" + (int)_level);
            if (_level == ProtectionLevel.Off) return text;
            return text + " · debugger probe" + (Environment.OSVersion.Platform == PlatformID.Win32NT ? " (managed + native)" : " (managed)")
                + " · integrity probe · " + (_findings.Count == 0 ? "no findings" : _findings.Count + " finding(s)");
        }

        private static bool NativeDebugger()
        {
            if (Environment.OSVersion.Platform != PlatformID.Win32NT) return false;
            try { return IsDebuggerPresent(); }
            catch { return false; }
        }

        private static bool ProgramFileIntact()
        {
            try
            {
                string path = Assembly.GetExecutingAssembly().Location;
                // With no location there is no file to read, so the probe reports intact rather
                // than adding a finding.
                if (string.IsNullOrEmpty(path)) return true;
                byte[] head = new byte[2];
                using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    if (fs.Read(head, 0, 2) < 2) return false;
                // A file shorter than two bytes has already failed above; any other file passes
                // only if it starts with 'M' then 'Z', and any I/O exception counts as a failure.
                return head[0] == 'M' && head[1] == 'Z';
            }
            catch { return false; }
        }
    }
}
