namespace TortaNor.Core
{
    /// <summary>Why ModEditor.CheckName refuses a MOD folder name.</summary>
    public enum ModNameProblem
    {
        None,
        Empty,
        InvalidChar,
        Reserved
    }
}
