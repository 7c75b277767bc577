/*
 * A settings dialog that copies values from a Settings object into its controls, lets the user
 * edit them, and writes them back only when OK is pressed. The constructor builds every control
 * with empty captions, then fills in localized texts, then loads the current values; the later
 * steps need the controls the first one creates. Three code lists run parallel to the language,
 * theme and font combo boxes, so a selected index maps back to the stored value. Changing the font
 * family or size redraws the two font pickers in that font straight away. Saving may re-apply the
 * font to open forms, then persists the settings, switches the language and, if the theme changed,
 * shows a restart notice.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Text;
using System.Windows.Forms;
using TortaNor.Core;

namespace TortaNor.UI
{
    /// <summary>Dialog for application settings.</summary>
    internal sealed class SettingsForm : Form
    {
        /// <summary>
        /// The caller's object is edited in place by SaveValues; Cancel leaves it untouched.
        /// </summary>
        private readonly Settings _settings;
        private ComboBox _langBox;
        private ComboBox _protBox;
        private ComboBox _hotkeyBox;
        private ComboBox _themeBox;
        private CheckBox _online;
        private CheckBox _compress;
        private CheckBox _backup;
        private CheckBox _icons;
        private Label _lblFont;
        private Label _lblSize;
        private ComboBox _fontBox;
        private ComboBox _sizeBox;
        private TextBox _exportBox;
        private Label _lblLang;
        private Label _lblProt;
        private Label _lblExport;
        private Label _lblHotkey;
        private Label _lblProtHint;
        private Label _lblTheme;
        private Button _bBrowse;
        private Button _bOk;
        private Button _bCancel;
        private ToolTip _tips;
        /// <summary>
        /// The font used by the font pickers for the live preview. PreviewFont disposes the font it
        /// replaces, and the form's Disposed handler disposes the last one.
        /// </summary>
        private Font _previewFont;
        /// <summary>
        /// Each list holds the stored codes in the same order as the items of its combo box: item i
        /// shows the display text for code i. SaveValues depends on that order being kept.
        /// </summary>
        private readonly List<string> _fontCodes = new List<string>();
        private readonly List<string> _langCodes = new List<string>();
        private readonly List<string> _themeCodes = new List<string>();

        /// <summary>
        /// BuildUi must run first because ApplyTexts and LoadValues set properties on the controls
        /// it creates.
        /// </summary>
        public SettingsForm(Settings settings)
        {
            _settings = settings;
            BuildUi();
            ApplyTexts();
            LoadValues();
        }

        private void BuildUi()
        {
            Font = UiKit.UiFont;
            UiKit.StyleForm(this);
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(600, 474);
            MinimumSize = new Size(500, 340);
            ShowInTaskbar = false;

            // Column 0 holds labels, column 1 stretches to hold the inputs, and column 2 holds the
            // Browse button. Inputs without a button span columns 1 and 2.
            var panel = new TableLayoutPanel { Dock = DockStyle.Fill, Padding = new Padding(12), ColumnCount = 3, RowCount = 13 };
            panel.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            panel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            panel.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            // Rows 0 to 11 are the 34-pixel field rows. Row 12 takes the remaining height and
            // holds the button bar.
            for (int i = 0; i < 12; i++) panel.RowStyles.Add(new RowStyle(SizeType.Absolute, 34));
            panel.RowStyles.Add(new RowStyle(SizeType.Percent, 100));

            // Language.
            _lblLang = UiKit.FieldLabel("");
            _lblLang.AutoSize = true;
            _langBox = new ThemedComboBox();
            _langBox.Dock = DockStyle.Fill;
            _langBox.DropDownStyle = ComboBoxStyle.DropDownList;
            _langBox.Margin = new Padding(3, 3, 6, 3);
            panel.Controls.Add(_lblLang, 0, 0);
            panel.Controls.Add(_langBox, 1, 0);
            panel.SetColumnSpan(_langBox, 2);

            // Theme.
            _lblTheme = UiKit.FieldLabel("");
            _lblTheme.AutoSize = true;
            _themeBox = new ThemedComboBox();
            _themeBox.Dock = DockStyle.Fill;
            _themeBox.DropDownStyle = ComboBoxStyle.DropDownList;
            _themeBox.Margin = new Padding(3, 3, 6, 3);
            panel.Controls.Add(_lblTheme, 0, 1);
            panel.Controls.Add(_themeBox, 1, 1);
            panel.SetColumnSpan(_themeBox, 2);

            // Protection level.
            _lblProt = UiKit.FieldLabel("");
            _lblProt.AutoSize = true;
            _protBox = new ThemedComboBox();
            _protBox.Dock = DockStyle.Fill;
            _protBox.DropDownStyle = ComboBoxStyle.DropDownList;
            _protBox.Margin = new Padding(3, 3, 6, 3);
            panel.Controls.Add(_lblProt, 0, 2);
            panel.Controls.Add(_protBox, 1, 2);
            panel.SetColumnSpan(_protBox, 2);

            // The hint sits alone in row 3 under the protection box. It is not auto-sized and
            // fills its cell, so a long hint wraps inside the cell instead of widening the layout.
            _lblProtHint = UiKit.Label("");
            _lblProtHint.AutoSize = false;
            _lblProtHint.Dock = DockStyle.Fill;
            _lblProtHint.ForeColor = Theme.Muted;
            panel.Controls.Add(_lblProtHint, 1, 3);
            panel.SetColumnSpan(_lblProtHint, 2);

            // Export directory.
            _lblExport = UiKit.FieldLabel("");
            _lblExport.AutoSize = true;
            _exportBox = UiKit.TextBox("", false);
            _exportBox.Dock = DockStyle.Fill;
            _bBrowse = UiKit.Button("");
            _bBrowse.Click += (s, e) => BrowseExport();
            panel.Controls.Add(_lblExport, 0, 4);
            panel.Controls.Add(_exportBox, 1, 4);
            panel.Controls.Add(_bBrowse, 2, 4);

            // Hotkey.
            _lblHotkey = UiKit.FieldLabel("");
            _lblHotkey.AutoSize = true;
            _hotkeyBox = new ThemedComboBox();
            _hotkeyBox.Dock = DockStyle.Fill;
            _hotkeyBox.DropDownStyle = ComboBoxStyle.DropDownList;
            _hotkeyBox.Margin = new Padding(3, 3, 6, 3);
            // The hotkey list is fixed to F1 through F12. LoadValues selects the stored hotkey by
            // setting Text, and SaveValues reads it back from Text.
            for (int i = 1; i <= 12; i++) _hotkeyBox.Items.Add("F" + i);
            panel.Controls.Add(_lblHotkey, 0, 5);
            panel.Controls.Add(_hotkeyBox, 1, 5);
            panel.SetColumnSpan(_hotkeyBox, 2);

            // Checkboxes.
            _online = new CheckBox(); _online.AutoSize = true; _online.Margin = new Padding(3, 8, 3, 3);
            // The ToolTip is created here, before the icons checkbox handler is attached. The
            // Disposed handler disposes the tooltip and whichever preview font is current when the
            // form goes away.
            _tips = new ToolTip();
            Disposed += (s, e) => { _tips.Dispose(); if (_previewFont != null) _previewFont.Dispose(); };
            _tips.SetToolTip(_online, Loc.T("dlg.settingsOnlineHint"));
            panel.Controls.Add(_online, 1, 6); panel.SetColumnSpan(_online, 2);

            _compress = new CheckBox(); _compress.AutoSize = true; _compress.Margin = new Padding(3, 4, 3, 3);
            panel.Controls.Add(_compress, 1, 7); panel.SetColumnSpan(_compress, 2);

            _backup = new CheckBox(); _backup.AutoSize = true; _backup.Margin = new Padding(3, 4, 3, 3);
            panel.Controls.Add(_backup, 1, 8); panel.SetColumnSpan(_backup, 2);

            _icons = new CheckBox(); _icons.AutoSize = true; _icons.Margin = new Padding(3, 4, 3, 3);
            // Each time the checkbox is toggled, the icons tooltip is set again to the same
            // localized hint.
            _icons.CheckedChanged += (s, e) => { if (_tips != null) _tips.SetToolTip(_icons, Loc.T("dlg.settingsIconsHint")); };
            panel.Controls.Add(_icons, 1, 9); panel.SetColumnSpan(_icons, 2);

            // Interface font family / size.
            _lblFont = UiKit.FieldLabel("");
            _lblFont.AutoSize = true;
            _fontBox = new ThemedComboBox();
            _fontBox.Dock = DockStyle.Fill;
            _fontBox.DropDownStyle = ComboBoxStyle.DropDownList;
            _fontBox.Margin = new Padding(3, 3, 6, 3);
            // Sorting stays off so that item indexes keep matching _fontCodes. The Format handler
            // shows each family name exactly as stored.
            _fontBox.Sorted = false;
            _fontBox.Format += (s, e) => e.Value = e.ListItem;
            // Both font pickers call PreviewFont on every selection change, including the
            // selections LoadValues makes.
            _fontBox.SelectedIndexChanged += (s, e) => PreviewFont();
            panel.Controls.Add(_lblFont, 0, 10);
            panel.Controls.Add(_fontBox, 1, 10);
            panel.SetColumnSpan(_fontBox, 2);

            _lblSize = UiKit.FieldLabel("");
            _lblSize.AutoSize = true;
            _sizeBox = new ThemedComboBox();
            _sizeBox.Dock = DockStyle.Fill;
            _sizeBox.DropDownStyle = ComboBoxStyle.DropDownList;
            _sizeBox.Margin = new Padding(3, 3, 6, 3);
            _sizeBox.SelectedIndexChanged += (s, e) => PreviewFont();
            panel.Controls.Add(_lblSize, 0, 11);
            panel.Controls.Add(_sizeBox, 1, 11);
            panel.SetColumnSpan(_sizeBox, 2);

            // Buttons.
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.RightToLeft, Padding = new Padding(0, 6, 0, 0) };
            _bOk = UiKit.Button("");
            _bOk.Click += (s, e) => SaveValues();
            _bCancel = UiKit.Button("");
            // Cancel closes without writing anything to _settings.
            _bCancel.Click += (s, e) => { DialogResult = DialogResult.Cancel; Close(); };
            buttons.Controls.Add(_bOk);
            buttons.Controls.Add(_bCancel);
            panel.Controls.Add(buttons, 0, 12);
            panel.SetColumnSpan(buttons, 3);

            Controls.Add(panel);
            // Enter presses OK and Esc presses Cancel.
            AcceptButton = _bOk;
            CancelButton = _bCancel;
        }

        private void ApplyTexts()
        {
            Text = Loc.T("dlg.settingsTitle");
            _lblLang.Text = Loc.T("dlg.settingsLanguage");
            _lblTheme.Text = Loc.T("dlg.settingsTheme");
            _lblProt.Text = Loc.T("dlg.settingsProtection");
            _lblProtHint.Text = Loc.T("dlg.settingsProtectHint");
            _lblExport.Text = Loc.T("dlg.settingsExportDir");
            _lblHotkey.Text = Loc.T("dlg.settingsHotkey");
            _online.Text = Loc.T("dlg.settingsOnline");
            _compress.Text = Loc.T("dlg.settingsCompress");
            _backup.Text = Loc.T("dlg.settingsBackup");
            _icons.Text = Loc.T("dlg.settingsIcons");
            if (_tips != null) _tips.SetToolTip(_icons, Loc.T("dlg.settingsIconsHint"));
            _lblFont.Text = Loc.T("dlg.settingsFont");
            _lblSize.Text = Loc.T("dlg.settingsFontSize");
            if (_tips != null)
            {
                _tips.SetToolTip(_fontBox, Loc.T("dlg.settingsFontHint"));
                _tips.SetToolTip(_sizeBox, Loc.T("dlg.settingsFontHint"));
            }
            _bBrowse.Text = Loc.T("btn.browse");
            _bOk.Text = Loc.T("btn.ok");
            _bCancel.Text = Loc.T("btn.cancel");
        }

        /// <summary>
        /// Each list is cleared before it is refilled, so calling this more than once does not
        /// duplicate entries.
        /// </summary>
        private void LoadValues()
        {
            // Language: first entry = "Auto".
            _langCodes.Clear();
            _langBox.Items.Clear();
            // Index 0 is always the "auto" entry, which SaveValues also uses when nothing is
            // selected.
            _langCodes.Add("auto");
            _langBox.Items.Add(Loc.T("menu.languageAuto"));
            for (int i = 0; i < Loc.Languages.Count; i++)
            {
                _langCodes.Add(Loc.Languages[i].Code);
                _langBox.Items.Add(Loc.DisplayName(Loc.Languages[i]));
            }
            int langIndex = 0;
            // Matching ignores case, so a stored "DE" selects code "de". The last match wins, and
            // if nothing matches the index stays at 0, which is Auto.
            for (int i = 0; i < _langCodes.Count; i++)
                if (string.Equals(_langCodes[i], _settings.Language, StringComparison.OrdinalIgnoreCase))
                    langIndex = i;
            _langBox.SelectedIndex = langIndex;

            // Theme.
            _themeCodes.Clear();
            _themeBox.Items.Clear();
            // Each display name is looked up under "theme." plus the skin code.
            foreach (string skin in Theme.Skins) { _themeCodes.Add(skin); _themeBox.Items.Add(Loc.T("theme." + skin)); }
            int themeIndex = 0;
            // The stored theme is normalized before matching. SaveValues normalizes it the same
            // way before comparing the old and new theme.
            string normalizedTheme = Theme.Normalize(_settings.Theme);
            for (int i = 0; i < _themeCodes.Count; i++)
                if (string.Equals(_themeCodes[i], normalizedTheme, StringComparison.OrdinalIgnoreCase))
                    themeIndex = i;
            _themeBox.SelectedIndex = themeIndex;

            _protBox.Items.Clear();
            _protBox.Items.Add(Loc.T("prot.level0"));
            _protBox.Items.Add(Loc.T("prot.level1"));
            _protBox.Items.Add(Loc.T("prot.level2"));
            int prot = (int)_settings.Protection;
            // Any value outside 0 to 2 falls back to index 1. For example, a stored 5 selects the
            // second level.
            if (prot < 0 || prot > 2) prot = 1;
            _protBox.SelectedIndex = prot;

            _exportBox.Text = _settings.ExportDirectory;
            _hotkeyBox.Text = _settings.EditorHotkey;
            _online.Checked = _settings.OnlineEnabled;
            _compress.Checked = _settings.CompressOnPack;
            _backup.Checked = _settings.WriteBackupWithPackage;
            _icons.Checked = _settings.ShowModelIcons;

            // Fonts (installed families).
            _fontCodes.Clear();
            _fontBox.Items.Clear();
            List<string> families = UiKit.FontFamilies();
            string curFamily = _settings.FontFamily;
            // A configured family that is not installed is put first in the list, so it stays
            // selected and saving keeps it. An empty family adds nothing and the first list entry
            // is selected.
            if (curFamily.Length > 0 && !families.Contains(curFamily)) families.Insert(0, curFamily);
            for (int i = 0; i < families.Count; i++)
            {
                _fontCodes.Add(families[i]);
                _fontBox.Items.Add(families[i]);
            }
            int famIndex = 0;
            for (int i = 0; i < _fontCodes.Count; i++)
                if (string.Equals(_fontCodes[i], curFamily, StringComparison.OrdinalIgnoreCase)) famIndex = i;
            _fontBox.SelectedIndex = famIndex;

            _sizeBox.Items.Clear();
            float curSize = _settings.FontSize;
            int sizeIndex = 0;
            // The loop adds nine items, 8 through 16 pt, so item i means size 8 + i; PreviewFont
            // and SaveValues rely on this. A size with no match within 0.05 falls back to index 0.
            // For example, a stored 10.5 is 0.5 away from both 10 and 11, so 8 pt is selected.
            for (float s = 8; s <= 16; s++)
            {
                _sizeBox.Items.Add(s.ToString("0", System.Globalization.CultureInfo.InvariantCulture) + " pt");
                if (Math.Abs(s - curSize) < 0.05f) sizeIndex = _sizeBox.Items.Count - 1;
            }
            _sizeBox.SelectedIndex = sizeIndex;
            // While the family was being selected above, the size box was still empty and the
            // preview used the active size. This call ensures the preview reflects both final
            // selections.
            PreviewFont();
        }

        /// <summary>Live-preview the selected interface font in the font pickers.</summary>
        private void PreviewFont()
        {
            // This guard returns early if either picker has not been created yet.
            if (_fontBox == null || _sizeBox == null) return;
            string family = _fontBox.SelectedIndex >= 0 && _fontBox.SelectedIndex < _fontCodes.Count
                ? _fontCodes[_fontBox.SelectedIndex] : UiKit.ActiveFontFamily;
            float size = UiKit.ActiveFontSize;
            int sizeIdx = _sizeBox.SelectedIndex;
            // The size is taken from the item index. For example, index 3 gives "11", which parses
            // to 11 pt, the same as 8 + index in SaveValues. With no selection, the active UI size
            // is used.
            if (sizeIdx >= 0) float.TryParse((sizeIdx + 8).ToString(System.Globalization.CultureInfo.InvariantCulture), out size);
            try
            {
                // If creating the font throws, the empty catch leaves the previous preview font in
                // place. The old font is disposed only after both boxes use the new one, so
                // neither box is left holding a disposed font.
                Font sample = new Font(UiKit.ResolveFamilyForPreview(family), size, FontStyle.Regular, GraphicsUnit.Point);
                _fontBox.Font = sample;
                _sizeBox.Font = sample;
                if (_previewFont != null) _previewFont.Dispose();
                _previewFont = sample;
            }
            catch { }
        }

        private void BrowseExport()
        {
            using (var dlg = new FolderBrowserDialog())
            {
                dlg.Description = Loc.T("dlg.settingsExportDir");
                // The dialog starts at the current path only when that directory exists. If the
                // user cancels, the text box keeps its value.
                if (System.IO.Directory.Exists(_exportBox.Text)) dlg.SelectedPath = _exportBox.Text;
                if (dlg.ShowDialog(this) == DialogResult.OK) _exportBox.Text = dlg.SelectedPath;
            }
        }

        private void SaveValues()
        {
            // If nothing is selected, the language falls back to "auto" and the theme falls back
            // to "system".
            string newLang = _langCodes.Count > 0 && _langBox.SelectedIndex >= 0 ? _langCodes[_langBox.SelectedIndex] : "auto";
            string oldTheme = Theme.Normalize(_settings.Theme);
            string newTheme = _themeCodes.Count > 0 && _themeBox.SelectedIndex >= 0 ? _themeCodes[_themeBox.SelectedIndex] : "system";
            _settings.Language = newLang;
            _settings.Theme = newTheme;
            // The index is clamped to 0 to 2, so a missing selection (-1) is saved as level 0.
            _settings.Protection = (ProtectionLevel)Math.Max(0, Math.Min(2, _protBox.SelectedIndex));
            _settings.ExportDirectory = _exportBox.Text.Trim();
            _settings.EditorHotkey = _hotkeyBox.Text;
            _settings.OnlineEnabled = _online.Checked;
            _settings.CompressOnPack = _compress.Checked;
            _settings.WriteBackupWithPackage = _backup.Checked;
            _settings.ShowModelIcons = _icons.Checked;

            // Interface font family / size.
            string newFamily = _fontBox.SelectedIndex >= 0 && _fontBox.SelectedIndex < _fontCodes.Count
                ? _fontCodes[_fontBox.SelectedIndex] : UiKit.ActiveFontFamily;
            float newSize = UiKit.ActiveFontSize;
            // The size uses the same index-to-size mapping as LoadValues. For example, index 4
            // gives 12 pt.
            if (_sizeBox.SelectedIndex >= 0) newSize = 8 + _sizeBox.SelectedIndex;
            // The choice is compared with the font currently applied to the UI, not with the
            // stored settings. The font settings are written and applied only when the family
            // differs (ignoring case) or the size differs by more than 0.05.
            bool fontChanged = !string.Equals(newFamily, UiKit.ActiveFontFamily, StringComparison.OrdinalIgnoreCase)
                || Math.Abs(newSize - UiKit.ActiveFontSize) > 0.05f;
            if (fontChanged)
            {
                // The current UI font is captured before ApplyFont so that ReapplyToOpenForms
                // receives the font that was in use before the change.
                Font prevFont = UiKit.UiFont;
                _settings.FontFamily = newFamily;
                _settings.FontSize = newSize;
                UiKit.ApplyFont(newFamily, newSize);
                UiKit.ReapplyToOpenForms(prevFont);
            }
            // The settings are saved before the new language is applied.
            _settings.Save();
            Loc.Apply(newLang);
            // A theme change is not applied here; the user is only told that a restart is needed.
            if (!string.Equals(oldTheme, newTheme, StringComparison.OrdinalIgnoreCase))
                MessageBox.Show(this, Loc.T("dlg.settingsThemeRestart"), Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
