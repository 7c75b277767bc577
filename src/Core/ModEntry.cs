/*
 * A plain data row for one mod folder: name, directory, display name, version bounds,
 * compatibility flag, note, enabled state, size in bytes and a HasInfo flag.
 */
using System.IO;
using System.Windows.Forms;

namespace TortaNor.Core
{
    // A mod row as the manager sees it: the folder on disk plus whether
    // the player intends it in the running game.
    public sealed class ModEntry
    {
        public string Name = "";
        public string Directory = "";
        public string DisplayName = "";
        public string MinVersion = "";
        public string MaxVersion = "";
        public bool Compatible = true;
        public string Note = "";
        public bool Enabled;
        public long SizeBytes;
        public bool HasInfo;
    }
}
