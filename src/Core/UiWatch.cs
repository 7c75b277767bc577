/*
 * Collects timing statistics for named UI actions and logs a warning when one timing exceeds
 * ThresholdMs. A caller gets a Handle from Start, whose Stopwatch begins when the handle is
 * created, and calls Stop when the action ends. Stop passes the elapsed time to Record, which can
 * also be called directly with a time measured elsewhere. Stats and Order are shared static state,
 * both changed only under the lock on Stats, and Summary reads them under that same lock.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;

namespace TortaNor.Core
{
    /// <summary>
    /// Times UI actions: every action is counted for the system-info summary, and one slower than
    /// ThresholdMs is also written to the log. The start-up counterpart is BootTrace.
    /// </summary>
    internal static class UiWatch
    {
        /// <summary>
        /// The comparison in Record is strictly greater, so an action taking exactly 300 ms is
        /// counted but not logged.
        /// </summary>
        public static int ThresholdMs = 300;

        /// <summary>
        /// Total and Max are in milliseconds. Count is at least 1 once a Stat is stored, so Summary
        /// can divide by it.
        /// </summary>
        private sealed class Stat { public int Count; public long Total; public long Max; }

        private static readonly Dictionary<string, Stat> Stats = new Dictionary<string, Stat>();
        /// <summary>
        /// Holds action names in the order they were first recorded, because Summary lists them in
        /// that order rather than in dictionary order.
        /// </summary>
        private static readonly List<string> Order = new List<string>();

        public sealed class Handle
        {
            private readonly string _what;
            private readonly Stopwatch _clock = Stopwatch.StartNew();
            internal Handle(string what) { _what = what; }

            /// <summary>
            /// The clock keeps running after Stop, so a second call records a second, longer sample
            /// for the same action.
            /// </summary>
            public long Stop()
            {
                long ms = _clock.ElapsedMilliseconds;
                Record(_what, ms);
                return ms;
            }
        }

        public static Handle Start(string what) { return new Handle(what); }

        public static void Record(string what, long ms)
        {
            lock (Stats)
            {
                Stat s;
                // The first sample for a name creates its Stat and appends the name to Order in
                // the same locked step, so every name in Order has an entry in Stats.
                if (!Stats.TryGetValue(what, out s)) { s = new Stat(); Stats[what] = s; Order.Add(what); }
                s.Count++;
                s.Total += ms;
                if (ms > s.Max) s.Max = ms;
            }
            // The warning is written after the lock is released, so other callers of Record do not
            // wait while the logger writes.
            if (ms > ThresholdMs) Logger.Warn("slow UI: " + what + " " + ms + "ms");
        }

        /// <summary>One line per action: count, average and slowest; "" when nothing was timed.</summary>
        public static string Summary()
        {
            StringBuilder sb = new StringBuilder();
            lock (Stats)
            {
                foreach (string what in Order)
                {
                    Stat s = Stats[what];
                    if (sb.Length > 0) sb.Append("\r\n");
                    // The average uses integer division. For example, a Total of 1000 over a Count
                    // of 3 prints "avg 333ms".
                    sb.Append("  ").Append(what).Append(": ").Append(s.Count).Append("× avg ")
                      .Append(s.Total / s.Count).Append("ms max ").Append(s.Max).Append("ms");
                }
            }
            return sb.ToString();
        }
    }
}
