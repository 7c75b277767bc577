namespace TortaNor.Core
{
    /// <summary>How the body of a package section is laid out.</summary>
    public enum QuanoliaSectionKind
    {
        Unknown,
        Single,
        EntryList,
        ResourcePack,
        Raw
    }

    /// <summary>How the entries of a section are named when installed.</summary>
    public enum QuanoliaNameScheme
    {
        Plain,
        ModelFolder,
        ModelFolderDamage,
        ModelIcon
    }
}
