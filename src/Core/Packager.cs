/*
 * Plain data holders for a build: BuildRequest carries source, names, preview and inclusion flags,
 * and BuildReport gathers per-section counts and bytes, warnings and totals.
 */
using System;
using System.Collections.Generic;

namespace TortaNor.Core
{
    public sealed class BuildRequest
    {
        public string SourceDirectory = "";
        public string ModelName = "";
        public string DisplayName = "";
        public string PreviewImagePath = "";
        public bool IncludeUnclaimed = true;
        public bool IncludeModRootFiles;
    }

    public sealed class BuildReport
    {
        public string ModelName = "";
        public string SourceDirectory = "";
        /// <summary>
        /// Section keys are matched case-insensitively, so tags differing only by case share one
        /// count.
        /// </summary>
        public readonly Dictionary<string, int> SectionCounts = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
        public readonly Dictionary<string, long> SectionBytes = new Dictionary<string, long>(StringComparer.OrdinalIgnoreCase);
        public readonly List<string> Warnings = new List<string>();
        public long TotalBytes;
        public long TotalFiles;
        public int TrailerCount;
    }
}
