using System;
using System.Collections.Generic;

namespace TortaNor.Core
{
    // ------------------------------------------------------------------
    // Where a QUANOLIA package gets installed.
    // ------------------------------------------------------------------
    public sealed class InstallTarget
    {
        /// <summary>Relative part of the entity set structure: <see cref="EntityGroup"/> + <see cref="ModelFolder"/>.</summary>
        public string EntitySubdir
        {
            get
            {
                string g = Clean(EntityGroup), m = Clean(ModelFolder);
                if (g.Length == 0) return m;
                if (m.Length == 0) return g;
                return g + "\\" + m;
            }
        }

        private static string Clean(string s)
        {
            return s == null ? "" : s.Trim().Trim('\\', '/');
        }

        /// <summary>Human readable label for lists and status lines.</summary>
        public string FriendlyName
        {
            get
            {
                if (Game == null) return BaseDirectory;
                return Game.LocalizedName + (string.IsNullOrEmpty(ModName) ? "" : "  [" + ModName + "]");
            }
        }

        /// <summary>Path that contains the game or its mods folder.</summary>
        public string BaseDirectory = "";
        /// <summary>Game folder.</summary>
        public string GameDirectory = "";
        /// <summary>Mod name or empty for clean game folder.</summary>
        public string ModName = "";
        /// <summary>Model folder name.</summary>
        public string ModelFolder = "";
        /// <summary>Entities group, for example super_test.</summary>
        public string EntityGroup = "";
        /// <summary>Entity set template.</summary>
        public string EntitySetTemplate = "";
        public string GameVersion = "";
        public GameInfo Game;
        public GameProfile Profile;
    }

    // ------------------------------------------------------------------
    // Planning and result
    // ------------------------------------------------------------------
    public sealed class PlannedFile
    {
        public string SectionTag = "";
        public string SourceName = "";
        public string FullPath = "";
        public long Size;
        public bool IsDirectoryHint;
        /// <summary>Do not overwrite an existing file.</summary>
        public bool SkipIfExists;
        /// <summary>if true the file may be absent from the source even when included</summary>
        public bool Optional;
        /// <summary>special targets that are not plain per-section files: "entityset", "mods" or "" for normal files</summary>
        public string SpecialKind = "";
        /// <summary>In-memory content.</summary>
        public byte[] Data;
        /// <summary>group of optional files</summary>
        public string OptionalGroup = "";

        public override string ToString()
        {
            return SectionTag + "  " + SourceName + "  ->  " + FullPath;
        }
    }

    public sealed class InstallResult
    {
        public readonly List<PlannedFile> Planned = new List<PlannedFile>();
        public readonly List<string> Written = new List<string>();
        public readonly List<string> Skipped = new List<string>();
        public readonly List<string> Errors = new List<string>();
        public readonly List<string> Warnings = new List<string>();

        public string EntitySetPath = "";
        public string IncPath = "";
        public bool EntitySetUpdated;
        public bool IncludeAdded;
        /// <summary>number of repaired files</summary>
        public int Repaired;
        public long BytesWritten;
        public bool HasErrors { get { return Errors.Count > 0; } }
    }
}
