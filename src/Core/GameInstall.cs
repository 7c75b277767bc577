namespace TortaNor.Core
{
    /// <summary>One game folder found on this machine, and where it was found.</summary>
    internal sealed class GameInstall
    {
        public GameInfo Game;              // null when the folder is not a known game
        public string Directory = "";
        public string Source = "";         // manual, steam, steam+profiles, gamelog

        public string Display
        {
            get { return Game == null ? System.IO.Path.GetFileName(Directory) : Game.Year + "  " + Game.LocalizedName; }
        }
    }
}
