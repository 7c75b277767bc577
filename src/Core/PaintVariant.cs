namespace TortaNor.Core
{
    /// <summary>One paint scheme of a model; Token "" is the default paint.</summary>
    internal sealed class PaintVariant
    {
        public string Token = "";
        public string Label = "";

        public override string ToString() { return Label; }
    }
}
