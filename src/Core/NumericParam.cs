namespace TortaNor.Core
{
    /// <summary>One number in a .def text: its key, its text and where that text sits.</summary>
    public sealed class NumericParam
    {
        public string Key = "";
        public string Value = "";
        public int ValueStart;
        public int ValueLength;
    }
}
