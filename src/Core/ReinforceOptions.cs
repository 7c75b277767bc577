namespace TortaNor.Core
{
    /// <summary>One reinforcement entry: what the unitset line of a unit holds.</summary>
    public sealed class ReinforceOptions
    {
        public string UnitId = "";
        public string Side = "";
        public string Category = "";
        public string Button = "";
        public string Group = "";
        public string Charge = "";        // written only when not empty
        public int Level;
        public int Cost;
        public int Cp = -1;               // written only when >= 0
        public int Cw = -1;
    }
}
