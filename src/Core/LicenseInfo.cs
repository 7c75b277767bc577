/*
 * Builds a fixed list of four bilingual component and license entries once, on first use, and
 * renders it as plain text. Each entry's visible fields are chosen by the current Loc language.
 */
using System.Collections.Generic;
using System.Text;

namespace TortaNor.Core
{
    /// <summary>
    /// 本软件用到的第三方组件及许可。按运行时真实依赖列出；
    /// 游戏自身资产属于用户的游戏副本，工具只做编辑与打包，并如实注明。
    /// </summary>
    internal static class LicenseCatalog
    {
        /// <summary>
        /// Stays null until Ensure fills it; after that the same list instance is returned on every
        /// access.
        /// </summary>
        private static List<LicenseItem> _kept;

        public static IList<LicenseItem> InUse
        {
            get { Ensure(); return _kept; }
        }

        private static void Ensure()
        {
            // Builds only on the first call; later calls return immediately.
            if (_kept != null) return;
            _kept = new List<LicenseItem>();
            // Each entry takes English and Chinese component, license and role text, then a URL;
            // an empty URL is allowed.
            _kept.Add(new LicenseItem(
                "Microsoft .NET Framework 4.x", "Microsoft .NET Framework 4.x",
                "Microsoft .NET Framework redistributable (proprietary, redistributable)",
                "Microsoft .NET Framework 可再发行组件（专有，允许再发行）",
                "Runtime and base class library: System, System.Drawing, System.Windows.Forms, System.Xml",
                "运行时与基础类库：System、System.Drawing、System.Windows.Forms、System.Xml",
                "https://dotnet.microsoft.com/download/dotnet-framework"));
            _kept.Add(new LicenseItem(
                "DEFLATE / ZIP (System.IO.Compression.DeflateStream)", "DEFLATE / ZIP（System.IO.Compression.DeflateStream）",
                "Part of the .NET Framework (Microsoft)", "随 .NET Framework 提供（Microsoft）",
                "Shareable .zip output and reading old zip packages; implemented on the built-in stream, no third-party code",
                "生成分享用 .zip、读取旧版 zip 包；使用系统自带流实现，不含第三方代码",
                "https://learn.microsoft.com/dotnet/api/system.io.compression.deflatestream"));
            _kept.Add(new LicenseItem(
                "Windows Shell / Kernel32 API", "Windows Shell / Kernel32 API",
                "Windows API, no separate license", "Windows 系统 API，无单独许可",
                "P/Invoke for recycle-bin delete, console attach and anti-debug probes",
                "P/Invoke：回收站删除、控制台附加、反调试探测",
                "https://learn.microsoft.com/windows/win32/api/"));
            _kept.Add(new LicenseItem(
                "Mow_tank itself", "Mow_tank 本程序",
                "Proprietary, Copyright (c) quanolia", "专有软件，版权归 quanolia 所有", "This application; format and behaviour kept compatible with the original tool", "本软件；包格式与行为兼容原易语言版", ""));
        }

        /// <summary>以当前语言渲染完整清单，用于 About 对话框的可选中/复制文本。</summary>
        public static string ToPlainText()
        {
            // Needed because this method reads _kept directly instead of going through InUse.
            Ensure();
            StringBuilder sb = new StringBuilder();
            // The text has the title with the version, then a header and a list header, then one '
            // - component | license | role' line per entry with its URL indented below, and
            // finally a game-assets note.
            sb.AppendLine(Loc.T("app.title") + " " + AppInfo.VersionString);
            sb.AppendLine(Loc.T("lic.header"));
            sb.AppendLine();
            sb.AppendLine(Loc.T("lic.keptHeader"));
            for (int i = 0; i < _kept.Count; i++)
            {
                sb.AppendLine(" - " + _kept[i].Component + " | " + _kept[i].License + " | " + _kept[i].Role);
                // Entries with an empty Url get no URL line, so the last entry prints as a single
                // line.
                if (_kept[i].Url.Length > 0) sb.AppendLine("   " + _kept[i].Url);
            }
            sb.AppendLine();
            sb.AppendLine(Loc.T("lic.gameAssets") + ": " + Loc.T("lic.gameAssetsNote"));
            return sb.ToString();
        }
    }

    /// <summary>
    /// Plain bilingual record; fields default to empty strings, so the properties return null only
    /// if null is passed to the constructor.
    /// </summary>
    public sealed class LicenseItem
    {
        public string ComponentEn = "";
        public string ComponentZh = "";
        public string LicenseEn = "";
        public string LicenseZh = "";
        public string RoleEn = "";
        public string RoleZh = "";
        public string Url = "";

        public LicenseItem(string componentEn, string componentZh, string licenseEn, string licenseZh, string roleEn, string roleZh, string url)
        {
            ComponentEn = componentEn; ComponentZh = componentZh;
            LicenseEn = licenseEn; LicenseZh = licenseZh;
            RoleEn = roleEn; RoleZh = roleZh;
            Url = url;
        }

        /// <summary>按当前语言返回用户可见字段：中文时取中文，否则取英文。</summary>
        public string Component { get { return Loc.Current == "zh" ? ComponentZh : ComponentEn; } }
        /// <summary>
        /// Like Component, these compare Loc.Current with 'zh' exactly; any other code selects the
        /// English text.
        /// </summary>
        public string License { get { return Loc.Current == "zh" ? LicenseZh : LicenseEn; } }
        public string Role { get { return Loc.Current == "zh" ? RoleZh : RoleEn; } }
    }
}
