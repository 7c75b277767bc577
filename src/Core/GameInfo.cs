/*
 * Holds one supported game's fixed description: ids, titles in two languages, profile folder,
 * Steam app ids, executables and layout flags.
 */
using System;
using Microsoft.Win32;

namespace TortaNor.Core
{
    public sealed class GameInfo
    {
        public string Id = "";
        public string NameEn = "";           // the game's title in English
        public string NameZh = "";           // the same title in Chinese
        public int Index;
        public int Year;
        public string ProfileFolder = "";
        public string[] SteamAppIds = new string[0];
        public string[] GameExes = new string[0];
        public string[] EditorExes = new string[0];
        public bool BinariesLayout;
        public bool ModSubfolder = true;

        public string LocalizedName
        {
            get
            {
                // Any language other than "zh" falls back to the English title.
                return Loc.Current == "zh" ? NameZh : NameEn;
            }
        }
    }
}
