namespace TortaNor.Core
{
    /// <summary>Options for giving a unit to the bot.</summary>
    public sealed class BotSpawnOptions
    {
        public int PurchaseIndex;
        public string UnitId = "";
        public string Side = "rus";
        public string ClassName = "Tank";
        public double Priority = 1.0;
    }
}
