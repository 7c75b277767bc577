namespace TortaNor.Core
{
    /// <summary>Stored as 0..2 in the settings; the texts are prot.level0..2.</summary>
    internal enum ProtectionLevel
    {
        Off = 0,
        Warn = 1,
        Block = 2
    }
}
