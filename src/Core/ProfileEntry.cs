/*
 * A plain data row holding a profile's name and its directory.
 */
namespace TortaNor.Core
{
    // A profile row - shared by the change browser and the compare tool.
    public sealed class ProfileEntry
    {
        public string Name = "";
        public string Directory = "";
    }
}
