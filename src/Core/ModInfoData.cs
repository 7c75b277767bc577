/*
 * Mutable holder for a mod's folder, name, description, version bounds, file id and TextDocument;
 * the strings start empty and Doc starts null.
 */
namespace TortaNor.Core
{
    public sealed class ModInfoData
    {
        public bool Exists;
        public string Directory = "";
        public string Name = "";
        public string Description = "";
        public string MinVersion = "";
        public string MaxVersion = "";
        public string FileId = "";
        public TextDocument Doc;
    }
}
