/*
 * Plain data holders: a profile pairs a name with a folder, and a mod entry adds its enabled flag
 * and size plus fields from its info, compatible by default.
 */
namespace TortaNor.Core
{
    public sealed class ProfileEntry
    {
        public string Name = "";
        public string Directory = "";
    }

    public sealed class ModEntry
    {
        public string Name = "";        // folder name
        public string Directory = "";   // folder path
        public bool Enabled;
        public long SizeBytes;

        public bool HasInfo;
        public string DisplayName = "";
        public string MinVersion = "";
        public string MaxVersion = "";
        public bool Compatible = true;
        public string Note = "";
    }
}
