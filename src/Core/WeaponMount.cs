namespace TortaNor.Core
{
    /// <summary>
    /// One hardpoint's weapon: its place, weapon, ammo, count, foresight and link fields, with where the
    /// fields sit in the text.
    /// </summary>
    public sealed class WeaponMount
    {
        public bool Basic;
        public string Place = "";
        public string Weapon = "";
        public string Ammo = "";
        public string Count = "";
        public string Foresight = "";
        public string Type = "";
        public string Gunner = "";
        public string Charger = "";
        public string LinkBone = "";
        public string LinkAnimation = "";

        // Where the fields sit in the text.
        public int WeaponStart, WeaponLength, AmmoLength, CountLength, ForesightLength;
        public int AmmoStart = -1, CountStart = -1, ForesightStart = -1;
        public bool RestoreIk;

        public int PlaceStart, PlaceEnd;
    }
}
