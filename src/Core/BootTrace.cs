using System.Collections.Generic;
using System.Diagnostics;

namespace TortaNor.Core
{
    /// <summary>
    /// How long every startup phase took, collected as a readable summary.
    /// </summary>
    internal static class BootTrace
    {
        private static readonly Stopwatch Clock = Stopwatch.StartNew();
        private static readonly List<string> Parts = new List<string>();
        private static long _last;

        /// <summary>Record the time since the previous mark under this name.</summary>
        public static void Mark(string name)
        {
            long now = Clock.ElapsedMilliseconds;
            Parts.Add(name + " " + (now - _last) + "ms");
            _last = now;
        }

        public static long ElapsedMs { get { return Clock.ElapsedMilliseconds; } }

        public static string Summary() { return Parts.Count == 0 ? "" : string.Join(", ", Parts.ToArray()) + ", "; }
    }
}
