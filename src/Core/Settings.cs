/*
 * Wraps an IniFile loaded from AppPaths.ConfigFile and exposes typed properties over three
 * sections: game paths and mod name, application options, and named quick-edit presets. Getters
 * fall back to a default when a key is missing or invalid. Setters change only the in-memory
 * IniFile, so changes persist only after Save is called, and Save logs a write failure instead of
 * throwing. Path-like values pass through Expand when read.
 */
using System;
using System.Collections.Generic;

namespace TortaNor.Core
{
    /// <summary>配置。</summary>
    internal sealed class Settings
    {
        /// <summary>
        /// Game directory, game index, mod name and custom directory are kept in this section; the
        /// other application options are under SEC_APP.
        /// </summary>
        private const string SEC_OLD = "配置";
        private const string SEC_APP = "app";
        private const string SEC_PRESET = "快捷修改";

        private readonly IniFile _ini;

        public Settings(IniFile ini) { _ini = ini; }
        public static Settings Load() { return new Settings(IniFile.Load(AppPaths.ConfigFile)); }
        public IniFile Raw { get { return _ini; } }
        /// <summary>
        /// Exceptions are logged and swallowed, so callers cannot tell whether the file was
        /// written.
        /// </summary>
        public void Save() { try { _ini.Save(); } catch (Exception e) { Logger.Error("save settings failed", e); } }

        /// <summary>
        /// Key names differ from property names, and existing config files depend on these keys, so
        /// renaming a key loses stored values.
        /// </summary>
        public string GameDirectory { get { return Expand(_ini.Get(SEC_OLD, "目录", "")); } set { _ini.Set(SEC_OLD, "目录", value ?? ""); } }
        public int GameIndex { get { return _ini.GetInt(SEC_OLD, "-1", -1); } set { _ini.Set(SEC_OLD, "-1", value.ToString()); } }
        public string ModName { get { return _ini.Get(SEC_OLD, "你的MOD", ""); } set { _ini.Set(SEC_OLD, "你的MOD", value ?? ""); } }
        public string CustomDirectory { get { return Expand(_ini.Get(SEC_OLD, "指定目录", "")); } set { _ini.Set(SEC_OLD, "指定目录", value ?? ""); } }

        public string Language { get { return _ini.Get(SEC_APP, "Language", "auto"); } set { _ini.Set(SEC_APP, "Language", value); } }
        public string FontFamily { get { return _ini.Get(SEC_APP, "FontFamily", "Segoe UI"); } set { _ini.Set(SEC_APP, "FontFamily", value); } }
        public float FontSize
        {
            get
            {
                float f;
                string s = _ini.Get(SEC_APP, "FontSize", "");
                // Invariant culture makes "9.5" parse the same under any locale; a missing,
                // unparsable, zero or negative value gives 9.
                if (!float.TryParse(s, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out f) || f <= 0) return 9f;
                return f;
            }
            // "0.#" writes at most one decimal, so 10f is stored as "10" and 9.5f as "9.5".
            set { _ini.Set(SEC_APP, "FontSize", value.ToString("0.#", System.Globalization.CultureInfo.InvariantCulture)); }
        }
        public string Theme
        {
            get
            {
                string v = _ini.Get(SEC_APP, "Theme", "system");
                // A null or empty value gives "system", but a whitespace-only value trims to "".
                return string.IsNullOrEmpty(v) ? "system" : v.Trim();
            }
            set { _ini.Set(SEC_APP, "Theme", string.IsNullOrEmpty(value) ? "system" : value.Trim()); }
        }
        /// <summary>保密等级（0–2，默认 1）。</summary>
        public ProtectionLevel Protection
        {
            get
            {
                int v = _ini.GetInt(SEC_APP, "Protection", 1);
                // An out-of-range stored number such as 5 becomes 1, so no undefined enum value is
                // returned.
                if (v < 0 || v > 2) v = 1;
                return (ProtectionLevel)v;
            }
            set { _ini.Set(SEC_APP, "Protection", ((int)value).ToString()); }
        }
        /// <summary>联网开关，默认关闭。</summary>
        public bool OnlineEnabled { get { return _ini.GetBool(SEC_APP, "Online", false); } set { _ini.Set(SEC_APP, "Online", value ? "1" : "0"); } }
        public string ExportDirectory
        {
            get
            {
                string v = Expand(_ini.Get(SEC_APP, "ExportDir", ""));
                // An empty setting resolves to the desktop on each read and is not written back.
                if (string.IsNullOrEmpty(v)) v = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
                return v;
            }
            set { _ini.Set(SEC_APP, "ExportDir", value ?? ""); }
        }
        public string MaxExportDirectory
        {
            get
            {
                string v = Expand(_ini.Get(SEC_APP, "MaxExportDir", ""));
                if (string.IsNullOrEmpty(v)) v = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
                return v;
            }
            set { _ini.Set(SEC_APP, "MaxExportDir", value ?? ""); }
        }
        /// <summary>External text editor (exe path); "" when unset.</summary>
        public string ExternalEditorPath { get { return Expand(_ini.Get(SEC_APP, "EditorExe", "")); } }
        public bool CompressOnPack { get { return _ini.GetBool(SEC_APP, "Compress", false); } set { _ini.Set(SEC_APP, "Compress", value ? "1" : "0"); } }
        public bool ShowModelIcons { get { return _ini.GetBool(SEC_APP, "ShowIcons", true); } set { _ini.Set(SEC_APP, "ShowIcons", value ? "1" : "0"); } }
        public int ModelSortCol { get { return _ini.GetInt(SEC_APP, "SortCol", 2); } set { _ini.Set(SEC_APP, "SortCol", value.ToString()); } }
        /// <summary>
        /// Any nonzero stored number counts as ascending; the default 0 means descending.
        /// </summary>
        public bool ModelSortAsc { get { return _ini.GetInt(SEC_APP, "SortAsc", 0) != 0; } set { _ini.Set(SEC_APP, "SortAsc", value ? "1" : "0"); } }
        /// <summary>醒目提示阈值（毫秒）。</summary>
        public int SlowUiMs { get { return _ini.GetInt(SEC_APP, "SlowMs", 120); } set { _ini.Set(SEC_APP, "SlowMs", value.ToString()); } }
        /// <summary>
        /// Stored under the key "Copy", not "EditorHandoff".
        /// </summary>
        public bool EditorHandoff { get { return _ini.GetBool(SEC_APP, "Copy", false); } set { _ini.Set(SEC_APP, "Copy", value ? "1" : "0"); } }
        public bool AdminMode { get { return _ini.GetBool(SEC_APP, "Admin", false); } set { _ini.Set(SEC_APP, "Admin", value ? "1" : "0"); } }
        public bool SidePanelHidden { get { return _ini.GetBool(SEC_APP, "HidePanel", false); } set { _ini.Set(SEC_APP, "HidePanel", value ? "1" : "0"); } }

        /// <summary>快捷修改预设名列表。</summary>
        public List<string> PresetNames() { return _ini.Keys(SEC_PRESET); }
        public string GetPreset(string name)
        {
            string v = _ini.Get(SEC_PRESET, name, "");
            // Presets are kept on one INI line with "|" between lines, so "a|b" reads back as "a"
            // and "b" on separate lines; a literal "|" in preset text also becomes a line break.
            return v.Replace("|", Environment.NewLine);
        }
        public void SetPreset(string name, string text)
        {
            // An empty name is ignored, so no preset with an empty key is created.
            if (string.IsNullOrEmpty(name)) return;
            // CRLF is reduced to LF first, so "a\r\nb" becomes "a|b" rather than leaving a stray
            // "\r".
            string line = (text ?? "").Replace("\r\n", "\n").Replace("\n", "|");
            _ini.Set(SEC_PRESET, name, line);
        }
        public bool RemovePreset(string name)
        {
            // An empty name returns false without touching the file; otherwise the result of
            // IniFile.Remove is returned.
            return !string.IsNullOrEmpty(name) && _ini.Remove(SEC_PRESET, name);
        }

        public string EditorHotkey { get { return _ini.Get(SEC_APP, "Hotkey", "F2"); } set { _ini.Set(SEC_APP, "Hotkey", value); } }
        public bool WriteBackupWithPackage { get { return _ini.GetBool(SEC_APP, "BackupWithPackage", true); } set { _ini.Set(SEC_APP, "BackupWithPackage", value ? "1" : "0"); } }
        public string ModelSubdir { get { return _ini.Get(SEC_APP, "ModelSubdir", ""); } set { _ini.Set(SEC_APP, "ModelSubdir", value ?? ""); } }
        public bool QuickRepair { get { return _ini.GetBool(SEC_APP, "QuickRepair", false); } set { _ini.Set(SEC_APP, "QuickRepair", value ? "1" : "0"); } }

        private static string Expand(string value)
        {
            // Null becomes "", so callers get a non-null string.
            if (string.IsNullOrEmpty(value)) return value ?? "";
            string v = value.Trim();
            // A value starting with "$" is returned trimmed but without environment-variable
            // expansion.
            if (v.StartsWith("$")) return v;
            // If expansion throws, the trimmed text is returned unchanged.
            try { return Environment.ExpandEnvironmentVariables(v); } catch { return v; }
        }
    }
}
