/*
 * Holds the counts, byte total, compression flag, missing-item counts, paths and warnings gathered
 * while packing one model; it contains no logic of its own.
 */
using System.Collections.Generic;

namespace TortaNor.Core
{
    public sealed class ModelPackResult
    {
        public int Guns, Shells, AmmoFiles, Sounds, ReloadSounds, ZybFiles, TrailerFiles;
        public long Bytes;
        public bool Compressed;
        public int OfficialStuff, MissingWeapons, MissingShells;
        public bool IncBlockMissing;   // inc 文件里找不到 {"<name>" 块
        public string ModelName = "";
        public string OutputPath = "";
        public string StuffGameDir = "";
        public readonly List<string> Warnings = new List<string>();
    }

}
