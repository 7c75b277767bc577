/*
 * Holds one flag definition as plain public fields with non-null defaults: empty strings, an empty
 * ExtraKeys array and AppliesTo set to "any".
 */
namespace TortaNor.Core
{
    /// <summary>
    /// One toggleable stuff flag definition.
    /// </summary>
    public sealed class StuffFlagDef
    {
        public string Id = "";
        public string LocKey = "";
        public string Key = "";
        public string[] ExtraKeys = new string[0];
        public string Template = "";
        public string AppliesTo = "any";
        public bool NeedsValue;
        public string ValueKey = "";
    }
}
