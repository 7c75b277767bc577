/*
 * A Windows Forms dialog for managing the game's MODs: it picks one from the MOD root, creates,
 * imports, exports, copies, renames or recycles it, and edits its files. The combo box's choice
 * goes through LoadMod, which sets _modDir and then clears the text tab, reloads the file and INC
 * lists, reads mod.info and loads the preview picture. Every change to disk is delegated to
 * ModEditor, ModManager, PackageInstaller or UiKit, after which the affected lists are read again.
 * A shared _loading flag silences the control event handlers while the form fills controls itself.
 * _dirty and _infoDirty record unsaved edits, and ConfirmDiscard must approve before anything
 * replaces the text tab, the mod.info fields or the chosen MOD.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using TortaNor.Core;

namespace TortaNor.UI
{
    /// <summary>
    /// MOD editor (Tools → Edit MOD…): pick a MOD of the game, create / import / export / duplicate /
    /// rename / delete it, and work on its files: a filtered file list, a text tab, its mod.info,
    /// its INC files with the entity.set include line, and its preview picture (0.jpg).
    /// </summary>
    internal sealed class ModEditorForm : Form
    {
        /// <summary>
        /// Game description handed to ModEditor.CreateMod, ModManager.SetEnabled, FixEntitySet and
        /// the entity.set template lookup.
        /// </summary>
        private readonly GameInfo _game;
        /// <summary>
        /// Game folder from which ModEditor.ModsRoot derives the MOD root; a null argument becomes
        /// an empty string, so Path.Combine calls never receive null.
        /// </summary>
        private readonly string _gameDir;

        private ComboBox _mods;
        private Label _lblMod, _lblFilter, _status;
        private TextBox _filter;
        private ListView _files;
        private TabControl _tabs;
        private TabPage _tabText, _tabInfo, _tabInc, _tabPreview;
        private Button _bNew, _bImport, _bExport, _bCopy, _bRename, _bDelete, _bOpenDir;
        private Button _bAddFiles, _bReplace, _bDeleteFile, _bExportFile, _bClose;
        private ToolTip _tips;

        // Text tab
        private TextBox _text;
        private Label _textStatus;
        private Button _bSaveText, _bRevert, _bOpenExternal;

        // mod.info tab
        private TextBox _name, _desc, _min, _max, _fileId;
        private Label _infoState, _lblName, _lblDesc, _lblMin, _lblMax, _lblFileId;
        private Button _bSaveInfo;

        // INC tab
        private Label _incHint;
        private ListView _incs;
        private Button _bAddInclude, _bFixEntity;

        // Preview tab
        private PictureBox _picture;
        private Label _noPreview;
        private Button _bSetPreview, _bRemovePreview;

        /// <summary>
        /// Full path of the loaded MOD folder, or an empty string when no MOD is chosen; most
        /// actions and UpdateButtons test its Length to decide whether a MOD is present.
        /// </summary>
        private string _modDir = "";
        /// <summary>
        /// Every file of the MOD, unfiltered; FillFiles applies the filter box to this list each
        /// time, so typing a filter never needs a new disk scan.
        /// </summary>
        private List<ModFileEntry> _all = new List<ModFileEntry>();
        /// <summary>
        /// mod.info data of the loaded MOD, null when no MOD is chosen; its Exists flag drives the
        /// red "missing" notice on the info tab.
        /// </summary>
        private ModInfoData _info;
        /// <summary>
        /// Editable text of the file shown in the text tab; null when nothing is open, when the
        /// file is binary or when reading failed, which also disables Save and Revert.
        /// </summary>
        private TextDocument _doc;
        /// <summary>
        /// Full path of the file the text tab shows, kept even for binary files so "open
        /// externally" still works; empty when nothing is open.
        /// </summary>
        private string _path = "";
        /// <summary>
        /// _loading is true while the form changes controls itself, so the change handlers neither
        /// open files, reload MODs nor mark edits; _dirty and _infoDirty mark unsaved text and
        /// mod.info edits.
        /// </summary>
        private bool _loading, _dirty, _infoDirty;

        public ModEditorForm(GameInfo game, string gameDir, string modName)
        {
            // The controls must exist before ApplyTexts labels them, and RefreshMods comes last
            // because it loads the preferred MOD into those controls; modName is matched
            // case-insensitively, with the first MOD as fallback.
            _game = game;
            _gameDir = gameDir ?? "";
            BuildUi();
            ApplyTexts();
            // A language change relabels the controls and refills the file list, whose Type column
            // holds translated text.
            Loc.Changed += OnLocChanged;
            RefreshMods(modName);
        }

        /// <summary>
        /// FillFiles keeps the current selection under _loading, so relabelling neither reopens a
        /// file nor prompts about unsaved edits.
        /// </summary>
        private void OnLocChanged(object sender, EventArgs e) { ApplyTexts(); FillFiles(); UpdateTextStatus(); }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Unsubscribing stops a later language change from calling ApplyTexts on this
                // disposed form.
                Loc.Changed -= OnLocChanged;
                // The PictureBox does not own images assigned to it in code, so the last preview
                // bitmap is disposed here; LoadPreview disposes the earlier ones.
                if (_picture.Image != null) _picture.Image.Dispose();
                _tips.Dispose();
            }
            base.Dispose(disposing);
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // Closing, including Escape through CancelButton, is cancelled when the user keeps
            // unsaved text or mod.info edits or when saving the text fails.
            if (!ConfirmDiscard()) e.Cancel = true;
            base.OnFormClosing(e);
        }

        /// <summary>For --snapshot: 0 text, 1 mod.info, 2 INC, 3 preview.</summary>
        public void SelectTabForSnapshot(int index)
        {
            // Indices outside 0 to 3 are ignored instead of throwing.
            if (index >= 0 && index < _tabs.TabPages.Count) _tabs.SelectedIndex = index;
        }

        // =====================================================================
        // UI
        // =====================================================================
        private void BuildUi()
        {
            // Layout is suspended while dozens of controls are added, and ResumeLayout at the end
            // lays them out once.
            SuspendLayout();
            Font = UiKit.UiFont;
            UiKit.StyleForm(this);
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(1060, 680);
            MinimumSize = new Size(860, 520);
            MinimizeBox = false;
            ShowInTaskbar = false;
            _tips = new ToolTip();

            var root = new TableLayoutPanel { Dock = DockStyle.Fill, Padding = new Padding(8), ColumnCount = 1, RowCount = 3 };
            root.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            root.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
            root.RowStyles.Add(new RowStyle(SizeType.AutoSize));

            // Row 0: MOD chooser and the MOD actions
            var top = new FlowLayoutPanel { Dock = DockStyle.Fill, AutoSize = true, WrapContents = true };
            _lblMod = UiKit.Label("");
            _mods = new ThemedComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 260 };
            // The handler runs for user changes only in effect, because every programmatic
            // selection is made with _loading set and OnModChanged returns early then.
            _mods.SelectedIndexChanged += delegate { OnModChanged(); };
            // Ask returns null on cancel, and NewMod returns at once for null, so cancelling the
            // prompt does nothing.
            _bNew = UiKit.Button(""); _bNew.Click += delegate { NewMod(Ask("msg.modCreateTitle", "")); };
            _bImport = UiKit.Button(""); _bImport.Click += delegate { ImportMod(); };
            _bExport = UiKit.Button(""); _bExport.Click += delegate { ExportMod(); };
            // The prompt starts with the current MOD name so the user can edit it; an empty
            // ModName simply gives an empty prompt.
            _bCopy = UiKit.Button(""); _bCopy.Click += delegate { CopyMod(Ask("msg.modCopyTitle", ModName)); };
            _bRename = UiKit.Button(""); _bRename.Click += delegate { RenameMod(Ask("msg.modRenameTitle", ModName)); };
            _bDelete = UiKit.Button("");
            // The delete confirmation defaults to No (Button2), so pressing Enter does not delete.
            _bDelete.Click += delegate
            {
                if (MessageBox.Show(this, Loc.T("msg.modDeleteConfirm", ModName), Loc.T("app.title"),
                    MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
                    DeleteMod();
            };
            _bOpenDir = UiKit.Button(""); _bOpenDir.Click += delegate { OpenFolder(_modDir); };
            top.Controls.Add(_lblMod); top.Controls.Add(_mods);
            top.Controls.Add(_bNew); top.Controls.Add(_bImport); top.Controls.Add(_bExport); top.Controls.Add(_bCopy);
            top.Controls.Add(_bRename); top.Controls.Add(_bDelete); top.Controls.Add(_bOpenDir);
            root.Controls.Add(top, 0, 0);

            // Row 1: files on the left, tabs on the right
            // The file list keeps its width; the tabs take what the window gains.
            var split = new SplitContainer { Dock = DockStyle.Fill, Orientation = Orientation.Vertical, SplitterWidth = 6, FixedPanel = FixedPanel.Panel1 };
            // The splitter is given a real size first, because with a SplitContainer's small
            // default width the 260 minimum and the 400 distance may not fit and can be rejected.
            split.Size = new Size(1040, 560);
            split.Panel1MinSize = 260;
            // With FixedPanel.Panel1 the file list keeps this 400-pixel width when the window is
            // resized.
            split.SplitterDistance = 400;
            split.Panel1.Controls.Add(BuildFiles());
            _tabs = new ThemedTabControl { Dock = DockStyle.Fill };
            _tabText = new TabPage(); _tabText.Controls.Add(BuildTextTab());
            _tabInfo = new TabPage(); _tabInfo.Controls.Add(BuildInfoTab());
            _tabInc = new TabPage(); _tabInc.Controls.Add(BuildIncTab());
            _tabPreview = new TabPage(); _tabPreview.Controls.Add(BuildPreviewTab());
            _tabs.TabPages.Add(_tabText); _tabs.TabPages.Add(_tabInfo); _tabs.TabPages.Add(_tabInc); _tabs.TabPages.Add(_tabPreview);
            UiKit.StyleTabs(_tabs);
            split.Panel2.Controls.Add(_tabs);
            root.Controls.Add(split, 0, 1);

            // Row 2: status + close
            var bottom = new TableLayoutPanel { Dock = DockStyle.Fill, AutoSize = true, ColumnCount = 2 };
            bottom.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
            bottom.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            _status = UiKit.Label("");
            _status.ForeColor = Theme.Muted;
            bottom.Controls.Add(_status, 0, 0);
            _bClose = UiKit.Button(""); _bClose.Click += delegate { Close(); };
            bottom.Controls.Add(_bClose, 1, 0);
            root.Controls.Add(bottom, 0, 2);

            Controls.Add(root);
            // Escape triggers Close, which still goes through OnFormClosing and its
            // unsaved-changes check.
            CancelButton = _bClose;
            ResumeLayout();
        }

        private Control BuildFiles()
        {
            var t = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, RowCount = 3 };
            t.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            t.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
            t.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            t.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
            t.RowStyles.Add(new RowStyle(SizeType.AutoSize));

            _lblFilter = UiKit.FieldLabel("");
            _filter = UiKit.TextBox("", false);
            _filter.Dock = DockStyle.Fill;
            // Every keystroke in the filter refilts the list from _all in memory; no disk access
            // happens here.
            _filter.TextChanged += delegate { FillFiles(); };
            t.Controls.Add(_lblFilter, 0, 0);
            t.Controls.Add(_filter, 1, 0);

            _files = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true, HideSelection = false, MultiSelect = false };
            _files.Columns.Add("", 230);
            _files.Columns.Add("", 60);
            _files.Columns.Add("", 70, HorizontalAlignment.Right);
            // Selecting a file opens it in the text tab at once, except while FillFiles rebuilds
            // the list; UpdateButtons runs in every case so the file buttons follow the selection,
            // including when it is cleared.
            _files.SelectedIndexChanged += delegate { if (!_loading && SelectedFile() != null) OpenFile(SelectedFile()); UpdateButtons(); };
            // Binary files open with the system program (editor.binary says so); text files show the text tab.
            _files.DoubleClick += delegate
            {
                ModFileEntry f = SelectedFile();
                if (f == null) return;
                // A text file that failed to read leaves _doc null, so double-clicking it falls
                // through to the system program instead of an empty text tab.
                if (f.Text && _doc != null) _tabs.SelectedTab = _tabText;
                else OpenExternal(f.FullPath);
            };
            UiKit.StyleList(_files);
            t.Controls.Add(_files, 0, 1);
            t.SetColumnSpan(_files, 2);

            var buttons = new FlowLayoutPanel { Dock = DockStyle.Fill, AutoSize = true, WrapContents = true };
            _bAddFiles = UiKit.Button(""); _bAddFiles.Click += delegate { AddFiles(); };
            _bReplace = UiKit.Button(""); _bReplace.Click += delegate { ReplaceFile(); };
            _bDeleteFile = UiKit.Button(""); _bDeleteFile.Click += delegate { DeleteFile(); };
            _bExportFile = UiKit.Button(""); _bExportFile.Click += delegate { ExportFile(); };
            buttons.Controls.Add(_bAddFiles); buttons.Controls.Add(_bReplace); buttons.Controls.Add(_bDeleteFile); buttons.Controls.Add(_bExportFile);
            t.Controls.Add(buttons, 0, 2);
            t.SetColumnSpan(buttons, 2);
            return t;
        }

        private Control BuildTextTab()
        {
            var t = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, RowCount = 2, Padding = new Padding(2) };
            t.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
            t.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            t.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
            t.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            _text = new TextBox
            {
                Multiline = true,
                ScrollBars = ScrollBars.Both,
                WordWrap = false,
                AcceptsTab = true,
                Dock = DockStyle.Fill,
                Font = UiKit.MonoFont,
                BorderStyle = BorderStyle.FixedSingle,
                ReadOnly = true
            };
            // Only user typing marks the text dirty; OpenFile, ClearText and Revert set the text
            // under _loading.
            _text.TextChanged += delegate { if (!_loading) { _dirty = true; UpdateTextStatus(); } };
            t.Controls.Add(_text, 0, 0);
            t.SetColumnSpan(_text, 2);
            _textStatus = UiKit.Label("");
            _textStatus.ForeColor = Theme.Muted;
            t.Controls.Add(_textStatus, 0, 1);
            var right = new FlowLayoutPanel { AutoSize = true, WrapContents = false };
            // _path stays set for binary files, so this button opens whatever file is selected,
            // not only editable ones.
            _bOpenExternal = UiKit.Button(""); _bOpenExternal.Click += delegate { OpenExternal(_path); };
            _bRevert = UiKit.Button(""); _bRevert.Click += delegate { Revert(); };
            _bSaveText = UiKit.Button(""); _bSaveText.Click += delegate { SaveText(); };
            right.Controls.Add(_bOpenExternal); right.Controls.Add(_bRevert); right.Controls.Add(_bSaveText);
            t.Controls.Add(right, 1, 1);
            return t;
        }

        private Control BuildInfoTab()
        {
            var t = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, RowCount = 8, Padding = new Padding(10, 8, 10, 8) };
            t.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 150));
            t.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
            t.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            t.RowStyles.Add(new RowStyle(SizeType.Absolute, 30));
            t.RowStyles.Add(new RowStyle(SizeType.Absolute, 90));
            for (int i = 0; i < 3; i++) t.RowStyles.Add(new RowStyle(SizeType.Absolute, 30));
            t.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
            t.RowStyles.Add(new RowStyle(SizeType.AutoSize));

            _infoState = UiKit.Label("");
            _infoState.ForeColor = Theme.Danger;
            t.Controls.Add(_infoState, 0, 0);
            t.SetColumnSpan(_infoState, 2);

            _lblName = UiKit.FieldLabel(""); _name = InfoBox(false);
            _lblDesc = UiKit.FieldLabel(""); _desc = InfoBox(true);
            _lblDesc.TextAlign = ContentAlignment.TopLeft;
            _lblMin = UiKit.FieldLabel(""); _min = InfoBox(false);
            _lblMax = UiKit.FieldLabel(""); _max = InfoBox(false);
            _lblFileId = UiKit.FieldLabel(""); _fileId = InfoBox(false);
            t.Controls.Add(_lblName, 0, 1); t.Controls.Add(_name, 1, 1);
            t.Controls.Add(_lblDesc, 0, 2); t.Controls.Add(_desc, 1, 2);
            t.Controls.Add(_lblMin, 0, 3); t.Controls.Add(_min, 1, 3);
            t.Controls.Add(_lblMax, 0, 4); t.Controls.Add(_max, 1, 4);
            t.Controls.Add(_lblFileId, 0, 5); t.Controls.Add(_fileId, 1, 5);

            var bar = new FlowLayoutPanel { Dock = DockStyle.Fill, AutoSize = true, FlowDirection = FlowDirection.RightToLeft };
            _bSaveInfo = UiKit.Button(""); _bSaveInfo.Click += delegate { SaveInfo(); };
            bar.Controls.Add(_bSaveInfo);
            t.Controls.Add(bar, 0, 7);
            t.SetColumnSpan(bar, 2);
            return t;
        }

        private TextBox InfoBox(bool multiline)
        {
            TextBox b = UiKit.TextBox("", false);
            b.Dock = DockStyle.Fill;
            if (multiline) { b.Multiline = true; b.ScrollBars = ScrollBars.Vertical; }
            // Each of the five mod.info boxes shares this rule: a user edit sets _infoDirty, while
            // LoadInfo fills them under _loading without doing so.
            b.TextChanged += delegate { if (!_loading) _infoDirty = true; };
            return b;
        }

        private Control BuildIncTab()
        {
            var t = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 1, RowCount = 3, Padding = new Padding(2) };
            t.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            t.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
            t.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            _incHint = UiKit.Label("");
            _incHint.ForeColor = Theme.Muted;
            _incHint.AutoSize = false;
            _incHint.Dock = DockStyle.Fill;
            _incHint.Height = 40;
            t.Controls.Add(_incHint, 0, 0);
            _incs = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true, HideSelection = false, MultiSelect = false };
            _incs.Columns.Add("", 420);
            _incs.Columns.Add("", 80, HorizontalAlignment.Right);
            // The INC list has no open-on-select; selection only decides whether "add include" is
            // enabled.
            _incs.SelectedIndexChanged += delegate { UpdateButtons(); };
            // Double-click edits the include file in the text tab.
            _incs.DoubleClick += delegate
            {
                ModFileEntry f = SelectedInc();
                // ConfirmDiscard runs before OpenFile so the user is asked once; OpenFile's own
                // check then sees the flags already cleared.
                if (f == null || !ConfirmDiscard()) return;
                OpenFile(f);
                _tabs.SelectedTab = _tabText;
            };
            UiKit.StyleList(_incs);
            t.Controls.Add(_incs, 0, 1);
            var bar = new FlowLayoutPanel { Dock = DockStyle.Fill, AutoSize = true };
            _bAddInclude = UiKit.Button(""); _bAddInclude.Click += delegate { AddInclude(); };
            _bFixEntity = UiKit.Button(""); _bFixEntity.Click += delegate { FixEntity(); };
            bar.Controls.Add(_bAddInclude); bar.Controls.Add(_bFixEntity);
            t.Controls.Add(bar, 0, 2);
            return t;
        }

        private Control BuildPreviewTab()
        {
            var t = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 1, RowCount = 3, Padding = new Padding(2) };
            t.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            t.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
            t.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            _noPreview = UiKit.Label("");
            _noPreview.ForeColor = Theme.Muted;
            t.Controls.Add(_noPreview, 0, 0);
            _picture = new PictureBox { Dock = DockStyle.Fill, SizeMode = PictureBoxSizeMode.Zoom, BackColor = Theme.Surface, BorderStyle = BorderStyle.FixedSingle };
            t.Controls.Add(_picture, 0, 1);
            var bar = new FlowLayoutPanel { Dock = DockStyle.Fill, AutoSize = true };
            _bSetPreview = UiKit.Button(""); _bSetPreview.Click += delegate { SetPreview(); };
            _bRemovePreview = UiKit.Button(""); _bRemovePreview.Click += delegate { RemovePreview(); };
            bar.Controls.Add(_bSetPreview); bar.Controls.Add(_bRemovePreview);
            t.Controls.Add(bar, 0, 2);
            return t;
        }

        private void ApplyTexts()
        {
            Text = Loc.T("dlg.modEditor");
            _lblMod.Text = Loc.T("editor.modLabel");
            _bNew.Text = Loc.T("btn.newMod");
            _bImport.Text = Loc.T("btn.importMod");
            _bExport.Text = Loc.T("btn.exportMod");
            _bCopy.Text = Loc.T("btn.copyMod");
            _bRename.Text = Loc.T("btn.renameMod");
            _bDelete.Text = Loc.T("btn.deleteMod");
            _bOpenDir.Text = Loc.T("btn.openModFolder");
            _lblFilter.Text = Loc.T("editor.filter");
            _tips.SetToolTip(_filter, Loc.T("editor.filterHint"));
            _files.Columns[0].Text = Loc.T("list.col.file");
            _files.Columns[1].Text = Loc.T("list.col.type");
            _files.Columns[2].Text = Loc.T("col.size");
            _bAddFiles.Text = Loc.T("btn.addFiles");
            _bReplace.Text = Loc.T("btn.replaceFile");
            _bDeleteFile.Text = Loc.T("btn.deleteFile");
            _bExportFile.Text = Loc.T("btn.exportFile");
            _tabText.Text = Loc.T("editor.tabText");
            _tabInfo.Text = Loc.T("editor.tabInfo");
            _tabInc.Text = Loc.T("editor.tabInc");
            _tabPreview.Text = Loc.T("editor.tabPreview");
            _bOpenExternal.Text = Loc.T("btn.openExternal");
            _bRevert.Text = Loc.T("btn.revert");
            _bSaveText.Text = Loc.T("btn.saveText");
            _lblName.Text = Loc.T("label.name");
            _lblDesc.Text = Loc.T("label.description");
            _lblMin.Text = Loc.T("label.minVersion");
            _lblMax.Text = Loc.T("label.maxVersion");
            _lblFileId.Text = Loc.T("label.fileId");
            // The missing notice is recomputed here so a language change shows it in the new
            // language, and only while the loaded mod.info does not exist.
            _infoState.Text = _info != null && !_info.Exists ? Loc.T("editor.modMissing") : "";
            _bSaveInfo.Text = Loc.T("btn.saveInfo");
            _incHint.Text = Loc.T("editor.incHint");
            _incs.Columns[0].Text = Loc.T("list.col.file");
            _incs.Columns[1].Text = Loc.T("col.size");
            _bAddInclude.Text = Loc.T("btn.addInclude");
            _bFixEntity.Text = Loc.T("btn.fixEntity");
            _noPreview.Text = Loc.T("editor.noPreview");
            _bSetPreview.Text = Loc.T("btn.setPreview");
            _bRemovePreview.Text = Loc.T("btn.remove");
            _bClose.Text = Loc.T("btn.close");
        }

        // =====================================================================
        // MOD choice
        // =====================================================================
        private string ModName { get { return _mods.SelectedItem == null ? "" : (string)_mods.SelectedItem; } }

        private void RefreshMods(string prefer)
        {
            // The MOD folders may have changed: the main window's cached list is read again.
            ModManager.InvalidateCache();
            // Items are cleared and the selection set under _loading so OnModChanged neither
            // prompts nor loads; LoadMod below loads the result exactly once.
            _loading = true;
            try
            {
                _mods.Items.Clear();
                List<string> names = ModEditor.ListModNames(_gameDir);
                int sel = -1;
                for (int i = 0; i < names.Count; i++)
                {
                    _mods.Items.Add(names[i]);
                    // Matching ignores case, so a folder renamed only in case, or a preferred name
                    // given in another case, is still selected.
                    if (string.Equals(names[i], prefer, StringComparison.OrdinalIgnoreCase)) sel = i;
                }
                // Without a match the first MOD is taken; with no MODs at all nothing is selected,
                // ModName is empty and LoadMod shows the "no MOD" state.
                if (sel < 0 && names.Count > 0) sel = 0;
                if (sel >= 0) _mods.SelectedIndex = sel;
            }
            finally { _loading = false; }
            LoadMod();
        }

        private void OnModChanged()
        {
            // Programmatic selections made while _loading is set are ignored here.
            if (_loading) return;
            string now = ModName;
            if (!ConfirmDiscard())
            {
                // Stay on the MOD whose changes were kept.
                _loading = true;
                // Keeping the edits puts the combo back on the previous MOD, found by the folder
                // name of _modDir, again under _loading so this handler does not run once more.
                try { _mods.SelectedItem = Path.GetFileName(_modDir); }
                finally { _loading = false; }
                return;
            }
            // An empty selection is not loaded; the combo is a drop-down list, so the user can
            // normally only pick a real entry.
            if (now.Length > 0) LoadMod();
        }

        /// <summary>Loads the chosen MOD into every tab.</summary>
        private void LoadMod()
        {
            string name = ModName;
            // An empty name leaves _modDir empty, which disables every MOD-dependent button
            // through UpdateButtons.
            _modDir = name.Length > 0 ? Path.Combine(ModEditor.ModsRoot(_gameDir), name) : "";
            // ClearText runs first and drops the previous MOD's text and dirty flag; callers have
            // already passed ConfirmDiscard, or in DeleteMod cleared the flags.
            ClearText();
            ReloadFiles();
            LoadInfo();
            LoadPreview();
            SetStatus(_modDir.Length > 0 ? ModEditor.DescribeModDir(_modDir) : Loc.T("editor.noMod"));
            UpdateButtons();
        }

        private void ReloadFiles()
        {
            // The file cache is dropped first so files added, replaced or deleted by the form show
            // up in the new list.
            ModEditor.InvalidateFileCache();
            _all = _modDir.Length > 0 ? ModEditor.ListFiles(_modDir) : new List<ModFileEntry>();
            FillFiles();
            FillIncs();
        }

        private void UpdateButtons()
        {
            bool mod = _modDir.Length > 0;
            // File buttons need both a MOD and a selected row in the file list; a selection in the
            // INC list does not count.
            bool file = mod && SelectedFile() != null;
            _bExport.Enabled = _bCopy.Enabled = _bRename.Enabled = _bDelete.Enabled = _bOpenDir.Enabled = mod;
            _bAddFiles.Enabled = mod;
            _bReplace.Enabled = _bDeleteFile.Enabled = _bExportFile.Enabled = file;
            // Save and Revert need an editable document, so they stay disabled for binary files
            // and failed reads.
            _bSaveText.Enabled = _bRevert.Enabled = _doc != null;
            _bOpenExternal.Enabled = _path.Length > 0;
            _bSaveInfo.Enabled = _bFixEntity.Enabled = _bSetPreview.Enabled = mod;
            // Remove preview is enabled only while a picture is actually shown, which LoadPreview
            // decides by loading 0.jpg.
            _bRemovePreview.Enabled = mod && _picture.Image != null;
            // Adding an include line is offered only for an INC file directly inside
            // resource\set\interaction_entity, the folder entity.set includes from by name.
            _bAddInclude.Enabled = mod && SelectedInc() != null && InEntitySetFolder(SelectedInc());
        }

        private void SetStatus(string text) { _status.Text = text; }

        // =====================================================================
        // MOD actions
        // =====================================================================
        /// <summary>Asks for a MOD name; null when cancelled.</summary>
        private string Ask(string titleKey, string initial)
        {
            string name = UiKit.Prompt(this, Loc.T(titleKey), Loc.T("msg.modNameLabel"), initial);
            // A name of spaces only is trimmed to an empty string rather than null, so it reaches
            // NameOk as an empty name.
            return string.IsNullOrEmpty(name) ? null : name.Trim();
        }

        /// <summary>False (after telling the user) when the name cannot be a MOD folder.</summary>
        private bool NameOk(string name)
        {
            ModNameProblem p = ModEditor.CheckName(name);
            if (p == ModNameProblem.None) return true;
            // The three ModNameProblem cases map to their messages: Empty and Reserved have their
            // own text, any other problem gets the generic invalid-name message.
            string key = p == ModNameProblem.Empty ? "msg.modNameEmpty" : p == ModNameProblem.Reserved ? "msg.modNameReserved" : "msg.modNameInvalid";
            MessageBox.Show(this, Loc.T(key), Loc.T("app.title"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return false;
        }

        private bool Exists(string name)
        {
            // Besides answering, this shows the "already exists" warning when the folder is found,
            // so callers just return on true.
            if (!Directory.Exists(Path.Combine(ModEditor.ModsRoot(_gameDir), name))) return false;
            MessageBox.Show(this, Loc.T("msg.modExists", name), Loc.T("app.title"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return true;
        }

        private void NewMod(string name)
        {
            // The checks run in order and stop at the first failure: cancelled prompt, bad name,
            // existing folder, then the unsaved-changes prompt last, so the user is not asked
            // about edits for an action that cannot happen.
            if (name == null || !NameOk(name) || Exists(name) || !ConfirmDiscard()) return;
            try
            {
                string dir = ModEditor.CreateMod(_game, _gameDir, name, "", "");
                RefreshMods(Path.GetFileName(dir));
                SetStatus(Loc.T("msg.modCreateDone", name));
            }
            catch (Exception ex) { Fail(ex); }
        }

        private void CopyMod(string name)
        {
            if (name == null || _modDir.Length == 0 || !NameOk(name) || Exists(name) || !ConfirmDiscard()) return;
            try
            {
                string dir = ModEditor.CopyMod(_modDir, name);
                RefreshMods(Path.GetFileName(dir));
                SetStatus(Loc.T("msg.modCopyDone", name));
            }
            catch (Exception ex) { Fail(ex); }
        }

        private void RenameMod(string name)
        {
            if (name == null || _modDir.Length == 0 || !NameOk(name) || !ConfirmDiscard()) return;
            // Renaming to the same name in another case is allowed; Directory.Exists would
            // otherwise find the MOD's own folder, for example renaming "mymod" to "MyMod".
            if (!string.Equals(name, ModName, StringComparison.OrdinalIgnoreCase) && Exists(name)) return;
            try
            {
                string dir = ModEditor.RenameMod(_modDir, name);
                RefreshMods(Path.GetFileName(dir));
                SetStatus(Loc.T("msg.modRenameDone", name));
            }
            catch (Exception ex) { Fail(ex); }
        }

        /// <summary>Takes the MOD off every profile's enabled list, then moves its folder to the Recycle Bin.</summary>
        private void DeleteMod()
        {
            if (_modDir.Length == 0) return;
            // The folder is about to go, so pending edits are dropped instead of prompting through
            // ConfirmDiscard.
            _dirty = _infoDirty = false;
            // A failure to disable is only logged; the folder is still recycled.
            try { ModManager.SetEnabled(_game, _gameDir, "", ModName, false); }
            catch (Exception ex) { Logger.Error("disable before delete failed: " + ModName, ex); }
            // When recycling fails the MOD stays loaded and the error is shown, but the dirty
            // flags cleared above stay cleared.
            if (!UiKit.MoveToRecycleBin(_modDir))
            {
                MessageBox.Show(this, Loc.T("msg.deleteFailed", _modDir), Loc.T("app.title"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            RefreshMods("");
            SetStatus(Loc.T("msg.modDeleteDone"));
        }

        private void ImportMod()
        {
            string src;
            using (FolderBrowserDialog d = new FolderBrowserDialog())
            {
                d.Description = Loc.T("msg.modImportTitle");
                if (d.ShowDialog(this) != DialogResult.OK) return;
                src = d.SelectedPath;
            }
            if (!File.Exists(Path.Combine(src, "mod.info")))
            {
                MessageBox.Show(this, Loc.T("msg.modImportNeedsInfo"), Loc.T("app.title"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            // Trailing backslashes are removed first so a path like C:\mods\foo\ still gives the
            // folder name foo.
            string name = new DirectoryInfo(src.TrimEnd('\\')).Name;
            // The import keeps the source folder's name; an existing MOD of that name is replaced
            // only after the user agrees, with No as the default.
            bool overwrite = Directory.Exists(Path.Combine(ModEditor.ModsRoot(_gameDir), name));
            if (overwrite && MessageBox.Show(this, Loc.T("msg.modOverwrite", name), Loc.T("app.title"),
                MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) != DialogResult.Yes) return;
            // The discard check comes after the overwrite question, because the import reloads the
            // MOD list and the loaded MOD.
            if (!ConfirmDiscard()) return;
            try
            {
                Cursor = Cursors.WaitCursor;
                string dir = ModEditor.ImportMod(src, _gameDir, overwrite);
                RefreshMods(Path.GetFileName(dir));
                SetStatus(Loc.T("msg.modImportDone", name));
            }
            catch (Exception ex) { Fail(ex); }
            finally { Cursor = Cursors.Default; }
        }

        private void ExportMod()
        {
            if (_modDir.Length == 0) return;
            string parent;
            using (FolderBrowserDialog d = new FolderBrowserDialog())
            {
                d.Description = Loc.T("msg.modExportTitle");
                if (d.ShowDialog(this) != DialogResult.OK) return;
                parent = d.SelectedPath;
            }
            // Export writes a folder named after the MOD inside the chosen parent, and that folder
            // is checked for an overwrite question.
            string target = Path.Combine(parent, ModName);
            if (Directory.Exists(target) && MessageBox.Show(this, Loc.T("msg.modOverwrite", ModName), Loc.T("app.title"),
                MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) != DialogResult.Yes) return;
            try
            {
                Cursor = Cursors.WaitCursor;
                // ModEditor.ExportMod returns the text shown in the success status message.
                SetStatus(Loc.T("msg.modExportDone", ModEditor.ExportMod(_modDir, parent)));
            }
            catch (Exception ex) { Fail(ex); }
            finally { Cursor = Cursors.Default; }
        }

        private void OpenFolder(string dir)
        {
            if (!GameLauncher.OpenFolder(dir))
                MessageBox.Show(this, Loc.T("msg.gameDirNotFound", dir), Loc.T("app.title"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        private void Fail(Exception ex)
        {
            Logger.Error("mod editor", ex);
            MessageBox.Show(this, ex.Message, Loc.T("app.title"), MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        // =====================================================================
        // Files
        // =====================================================================
        private void FillFiles()
        {
            // The row to reselect is the selected file, or when nothing is selected the file open
            // in the text tab, so refiltering keeps the open file marked if it still passes the
            // filter.
            string keep = SelectedFile() == null ? _path : SelectedFile().FullPath;
            string filter = _filter.Text.Trim();
            // Selecting rows while _loading is set keeps the list's SelectedIndexChanged handler
            // from reopening the file.
            _loading = true;
            _files.BeginUpdate();
            try
            {
                _files.Items.Clear();
                for (int i = 0; i < _all.Count; i++)
                {
                    ModFileEntry f = _all[i];
                    // The filter is a case-insensitive substring test on the relative path: "inc"
                    // keeps resource\set\a.inc and also any path with "Inc" in a folder name.
                    if (filter.Length > 0 && f.RelativePath.IndexOf(filter, StringComparison.OrdinalIgnoreCase) < 0) continue;
                    var item = new ListViewItem(f.RelativePath);
                    item.SubItems.Add(Loc.T(TypeKey(f)));
                    item.SubItems.Add(UiKit.FormatSize(f.Size));
                    item.Tag = f;
                    _files.Items.Add(item);
                    // Full paths are compared ignoring case, matching the case-insensitive file
                    // system.
                    if (string.Equals(f.FullPath, keep, StringComparison.OrdinalIgnoreCase)) item.Selected = true;
                }
            }
            finally
            {
                _files.EndUpdate();
                _loading = false;
            }
        }

        private static string TypeKey(ModFileEntry f)
        {
            // The checks run in order, so the first match wins: only a 0.jpg at the MOD root
            // counts as the preview, and a 0.jpg in a subfolder falls through to image.
            if (string.Equals(f.RelativePath, "0.jpg", StringComparison.OrdinalIgnoreCase)) return "type.preview";
            // The extension is compared as stored in Ext with no case folding here.
            if (f.Ext == ".inc") return "type.inc";
            if (f.Image) return "type.image";
            if (f.Model) return "type.model";
            return f.Text ? "type.text" : "type.binary";
        }

        private ModFileEntry SelectedFile()
        {
            return _files.SelectedItems.Count > 0 ? _files.SelectedItems[0].Tag as ModFileEntry : null;
        }

        private void AddFiles()
        {
            if (_modDir.Length == 0) return;
            // Files go next to the selected file, or to the MOD root.
            string dir = SelectedFile() != null ? Path.GetDirectoryName(SelectedFile().FullPath) : _modDir;
            // Picked files are copied into the folder of the selected file if there is one,
            // otherwise into the MOD root.
            string[] picked;
            using (OpenFileDialog d = new OpenFileDialog())
            {
                d.Title = Loc.T("msg.pickFile");
                d.Multiselect = true;
                if (d.ShowDialog(this) != DialogResult.OK) return;
                picked = d.FileNames;
            }
            int added = 0;
            try
            {
                for (int i = 0; i < picked.Length; i++)
                {
                    string target = Path.Combine(dir, Path.GetFileName(picked[i]));
                    // Each existing target is asked about separately, defaulting to No; a declined
                    // file is skipped without counting.
                    if (File.Exists(target) && MessageBox.Show(this, Loc.T("msg.confirmOverwrite", Path.GetFileName(target)), Loc.T("app.title"),
                        MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) != DialogResult.Yes) continue;
                    ModEditor.ImportFile(picked[i], target);
                    added++;
                }
            }
            catch (Exception ex) { Fail(ex); }
            // The list is reloaded and the count reported even after an exception, so files copied
            // before the failure appear and are counted.
            ReloadFiles();
            SetStatus(Loc.T("msg.filesAdded", added));
        }

        private void ReplaceFile()
        {
            ModFileEntry f = SelectedFile();
            if (f == null) return;
            string src;
            using (OpenFileDialog d = new OpenFileDialog())
            {
                d.Title = Loc.T("msg.pickFile");
                if (d.ShowDialog(this) != DialogResult.OK) return;
                src = d.FileName;
            }
            try
            {
                ModEditor.ImportFile(src, f.FullPath);
                // If the replaced file was open, its editor state is dropped without a prompt,
                // since the new file on disk supersedes it.
                if (string.Equals(f.FullPath, _path, StringComparison.OrdinalIgnoreCase)) { _dirty = false; ClearText(); }
                ReloadFiles();
                // Replacing the root 0.jpg also refreshes the preview picture.
                if (string.Equals(f.RelativePath, "0.jpg", StringComparison.OrdinalIgnoreCase)) LoadPreview();
                SetStatus(Loc.T("msg.fileReplaced", f.RelativePath));
            }
            catch (Exception ex) { Fail(ex); }
        }

        private void DeleteFile()
        {
            ModFileEntry f = SelectedFile();
            if (f == null) return;
            if (MessageBox.Show(this, Loc.T("msg.deleteFileConfirm", f.RelativePath), Loc.T("app.title"),
                MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2) != DialogResult.Yes) return;
            if (!UiKit.MoveToRecycleBin(f.FullPath))
            {
                MessageBox.Show(this, Loc.T("msg.deleteFailed", f.FullPath), Loc.T("app.title"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            // A deleted open file is closed without a prompt because there is nothing left to save
            // to.
            if (string.Equals(f.FullPath, _path, StringComparison.OrdinalIgnoreCase)) { _dirty = false; ClearText(); }
            ReloadFiles();
            // The preview is always reloaded, since the deleted file may have been 0.jpg.
            LoadPreview();
            UpdateButtons();
            SetStatus(Loc.T("msg.deleteFileDone"));
        }

        private void ExportFile()
        {
            ModFileEntry f = SelectedFile();
            if (f == null) return;
            using (SaveFileDialog d = new SaveFileDialog())
            {
                d.FileName = Path.GetFileName(f.FullPath);
                if (d.ShowDialog(this) != DialogResult.OK) return;
                try
                {
                    // The SaveFileDialog has already asked about overwriting an existing target,
                    // so File.Copy is told to overwrite.
                    File.Copy(f.FullPath, d.FileName, true);
                    SetStatus(Loc.T("msg.fileSaved", Path.GetFileName(f.FullPath), d.FileName));
                }
                catch (Exception ex) { Fail(ex); }
            }
        }

        private void OpenExternal(string path)
        {
            if (string.IsNullOrEmpty(path)) return;
            if (!GameLauncher.OpenFile(path))
                MessageBox.Show(this, Loc.T("msg.externalOpenFailed", path), Loc.T("app.title"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        // =====================================================================
        // Text tab
        // =====================================================================
        private void OpenFile(ModFileEntry f)
        {
            // Reselecting the file already shown does nothing, so its unsaved edits are neither
            // reloaded nor questioned.
            if (string.Equals(f.FullPath, _path, StringComparison.OrdinalIgnoreCase)) return;
            if (!ConfirmDiscard()) return;
            ClearText();
            _path = f.FullPath;
            _loading = true;
            try
            {
                // Files not flagged as text are never read; _doc stays null from ClearText and the
                // binary notice is shown.
                if (f.Text) _doc = ModEditor.ReadText(f.FullPath);
                // ReadText may also report a file as binary after reading it; both cases leave the
                // text box read-only with the editor.binary notice.
                if (_doc == null || _doc.IsBinary)
                {
                    _doc = null;
                    _text.Text = Loc.T("editor.binary");
                }
                else
                {
                    // Only a real text document makes the box editable; ClearText sets it back to
                    // read-only.
                    _text.ReadOnly = false;
                    _text.Text = _doc.Text;
                }
                // The caret goes to the start so a long file opens at its top.
                _text.Select(0, 0);
            }
            catch (Exception ex)
            {
                // A read error leaves no document, so Save and Revert stay disabled while _path
                // still names the file.
                _doc = null;
                SetStatus(Loc.T("msg.fileReadFailed", f.RelativePath, ex.Message));
            }
            finally { _loading = false; }
            UpdateTextStatus();
            UpdateButtons();
        }

        private void ClearText()
        {
            // Clearing under _loading stops the TextChanged handler from marking the now-empty box
            // as dirty.
            _loading = true;
            try
            {
                _doc = null;
                _path = "";
                _dirty = false;
                _text.ReadOnly = true;
                _text.Text = "";
            }
            finally { _loading = false; }
            UpdateTextStatus();
        }

        private void UpdateTextStatus()
        {
            // Without a document the status shows only the file name, or nothing when no file is
            // open.
            if (_doc == null) { _textStatus.Text = _path.Length > 0 ? Path.GetFileName(_path) : ""; return; }
            // Shows the file name, the line count of the current box text, the document's encoding
            // and an asterisk while edits are unsaved.
            _textStatus.Text = Path.GetFileName(_path) + "   " + Loc.T("editor.lines", _text.Lines.Length)
                + "   " + _doc.EncodingName + (_dirty ? "   *" : "");
        }

        private void SaveText()
        {
            if (_doc == null) return;
            try
            {
                // WriteText returns the name of the encoding used, which the status message
                // reports.
                string enc = ModEditor.WriteText(_doc, _text.Text);
                _dirty = false;
                UpdateTextStatus();
                SetStatus(Loc.T("msg.fileSaved", Path.GetFileName(_path), enc));
                // Saving mod.info from the text tab reloads the info tab so its fields match the
                // file; LoadInfo also clears _infoDirty, dropping unsaved edits on that tab.
                if (string.Equals(Path.GetFileName(_path), "mod.info", StringComparison.OrdinalIgnoreCase)) LoadInfo();
            }
            catch (Exception ex)
            {
                // On failure _dirty stays true, which is how ConfirmDiscard learns that its save
                // attempt did not succeed.
                MessageBox.Show(this, Loc.T("msg.fileSaveFailed", Path.GetFileName(_path), ex.Message),
                    Loc.T("app.title"), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void Revert()
        {
            if (_doc == null) return;
            // The confirmation appears only when there is something to lose.
            if (_dirty && MessageBox.Show(this, Loc.T("msg.revertConfirm"), Loc.T("app.title"),
                MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) != DialogResult.Yes) return;
            _loading = true;
            // The file is read again from _path and replaces both the document and the box text
            // under _loading.
            try { _doc = ModEditor.ReadText(_path); _text.Text = _doc.Text; }
            finally { _loading = false; }
            _dirty = false;
            UpdateTextStatus();
        }

        /// <summary>
        /// Before leaving unsaved text or mod.info edits: Yes saves the text, No drops the changes,
        /// Cancel (or No for mod.info) keeps them and returns false.
        /// </summary>
        private bool ConfirmDiscard()
        {
            // Unsaved text counts only while an editable document is open.
            if (_dirty && _doc != null)
            {
                DialogResult r = MessageBox.Show(this, Loc.T("msg.discardChanges", Path.GetFileName(_path)), Loc.T("app.title"),
                    MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
                if (r == DialogResult.Cancel) return false;
                // After Yes, a save that failed leaves _dirty set, so the action is cancelled
                // instead of dropping the edits.
                if (r == DialogResult.Yes) { SaveText(); if (_dirty) return false; }
                _dirty = false;
            }
            // mod.info edits cannot be saved from here: Yes drops them, No keeps them and cancels
            // the action.
            if (_infoDirty)
            {
                if (MessageBox.Show(this, Loc.T("msg.discardInfo"), Loc.T("app.title"),
                    MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) != DialogResult.Yes) return false;
                _infoDirty = false;
            }
            return true;
        }

        // =====================================================================
        // mod.info tab
        // =====================================================================
        private void LoadInfo()
        {
            // ReadInfo can return data whose Exists flag is false, meaning the MOD has no mod.info
            // yet; the fields then show what it returns.
            _info = _modDir.Length > 0 ? ModEditor.ReadInfo(_modDir) : null;
            _loading = true;
            try
            {
                _name.Text = _info == null ? "" : _info.Name;
                _desc.Text = _info == null ? "" : _info.Description;
                _min.Text = _info == null ? "" : _info.MinVersion;
                _max.Text = _info == null ? "" : _info.MaxVersion;
                _fileId.Text = _info == null ? "" : _info.FileId;
            }
            finally { _loading = false; }
            // The flag is cleared after the fields are filled so freshly loaded values never count
            // as edits.
            _infoDirty = false;
            _infoState.Text = _info != null && !_info.Exists ? Loc.T("editor.modMissing") : "";
        }

        private void SaveInfo()
        {
            if (_info == null) return;
            // An empty or blank name is refused and focus moves to the name box, before any field
            // is copied into _info.
            if (_name.Text.Trim().Length == 0)
            {
                MessageBox.Show(this, Loc.T("msg.infoNameEmpty"), Loc.T("app.title"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                _name.Focus();
                return;
            }
            // All five fields are stored trimmed, for example "  My Mod " becomes "My Mod".
            _info.Name = _name.Text.Trim();
            _info.Description = _desc.Text.Trim();
            _info.MinVersion = _min.Text.Trim();
            _info.MaxVersion = _max.Text.Trim();
            _info.FileId = _fileId.Text.Trim();
            try
            {
                ModEditor.SaveInfo(_info);
                _infoDirty = false;
                _infoState.Text = "";
                // The main window's cached MOD list is invalidated so the new name or versions
                // show there.
                ModManager.InvalidateCache();
                // The file list is reloaded because saving may create mod.info or change its size.
                ReloadFiles();
                SetStatus(Loc.T("msg.infoSaved"));
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, Loc.T("msg.fileSaveFailed", "mod.info", ex.Message), Loc.T("app.title"), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        // =====================================================================
        // INC tab
        // =====================================================================
        private void FillIncs()
        {
            // The list is cleared before the MOD check so an empty MOD choice leaves it empty.
            _incs.Items.Clear();
            if (_modDir.Length == 0) return;
            // INC files come from their own search, not from _all, so the file filter does not
            // affect this list.
            List<ModFileEntry> incs = ModEditor.FindIncFiles(_modDir);
            for (int i = 0; i < incs.Count; i++)
            {
                var item = new ListViewItem(incs[i].RelativePath);
                item.SubItems.Add(UiKit.FormatSize(incs[i].Size));
                item.Tag = incs[i];
                _incs.Items.Add(item);
            }
        }

        private ModFileEntry SelectedInc()
        {
            return _incs.SelectedItems.Count > 0 ? _incs.SelectedItems[0].Tag as ModFileEntry : null;
        }

        private string EntitySetFolder()
        {
            // Gives <MOD>\resource\set\interaction_entity, the folder holding entity.set.
            return Path.Combine(Path.Combine(Path.Combine(_modDir, "resource"), "set"), "interaction_entity");
        }

        /// <summary>entity.set includes files of its own folder by name only.</summary>
        private bool InEntitySetFolder(ModFileEntry f)
        {
            // Only files directly in that folder qualify; an INC file in a subfolder compares
            // unequal.
            return string.Equals(Path.GetDirectoryName(f.FullPath), EntitySetFolder(), StringComparison.OrdinalIgnoreCase);
        }

        private void AddInclude()
        {
            ModFileEntry f = SelectedInc();
            // The enable rule in UpdateButtons is checked again here before anything is written.
            if (f == null || !InEntitySetFolder(f)) return;
            string name = Path.GetFileName(f.FullPath);
            try
            {
                // AddIncludeLine adds the file name to entity.set and returns whether a line was
                // added; the game's template is passed for when entity.set must be created.
                bool added = PackageInstaller.AddIncludeLine(Path.Combine(EntitySetFolder(), "entity.set"), name, EntitySetTemplates.For(_game));
                ReloadFiles();
                SetStatus(added ? Loc.T("msg.fixAdded") : Loc.T("msg.fixAlready", name));
            }
            catch (Exception ex) { Fail(ex); }
        }

        private void FixEntity()
        {
            if (_modDir.Length == 0) return;
            try
            {
                bool createdInc, addedLine;
                // FixEntitySet reports through two out flags whether it created the INC file and
                // whether it added the include line.
                ModEditor.FixEntitySet(_game, _modDir, out createdInc, out addedLine);
                ReloadFiles();
                // The INC file name for the messages comes from Secrets.S; status shows "created"
                // first, otherwise "added", otherwise "already present".
                string inc = Secrets.S(Secrets.IncFileName);
                SetStatus(createdInc ? Loc.T("msg.fixCreated", inc) : addedLine ? Loc.T("msg.fixAdded") : Loc.T("msg.fixAlready", inc));
            }
            catch (Exception ex) { Fail(ex); }
        }

        // =====================================================================
        // Preview tab
        // =====================================================================
        private void LoadPreview()
        {
            // The old image is kept until the new one is assigned, so the PictureBox never shows a
            // disposed bitmap.
            Image old = _picture.Image;
            _picture.Image = _modDir.Length > 0 ? ModEditor.LoadPreview(_modDir) : null;
            // Each replaced preview is disposed here, so reloading repeatedly does not leak image
            // handles.
            if (old != null) old.Dispose();
            // The "no preview" notice shows exactly when no picture loaded, including when no MOD
            // is chosen.
            _noPreview.Visible = _picture.Image == null;
        }

        private void SetPreview()
        {
            if (_modDir.Length == 0) return;
            string src;
            using (OpenFileDialog d = new OpenFileDialog())
            {
                d.Title = Loc.T("dlg.previewTitle");
                // The filter's display text and pattern are the same list of image extensions.
                d.Filter = "*.jpg;*.jpeg;*.png;*.bmp;*.gif|*.jpg;*.jpeg;*.png;*.bmp;*.gif";
                if (d.ShowDialog(this) != DialogResult.OK) return;
                src = d.FileName;
            }
            try
            {
                ModEditor.SetPreview(_modDir, src);
                LoadPreview();
                ReloadFiles();
                SetStatus(Loc.T("msg.previewSet"));
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, Loc.T("msg.previewFailed", ex.Message), Loc.T("app.title"), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            // Runs even after a failure so Remove preview follows whether a picture is now shown.
            UpdateButtons();
        }

        private void RemovePreview()
        {
            if (_modDir.Length == 0) return;
            try
            {
                // ClearPreview removes the MOD's preview on disk; the picture, file list and
                // buttons are then refreshed from disk.
                ModEditor.ClearPreview(_modDir);
                LoadPreview();
                ReloadFiles();
                SetStatus(Loc.T("msg.previewRemoved"));
            }
            catch (Exception ex) { Fail(ex); }
            // After removal no picture is shown, so this disables Remove preview again.
            UpdateButtons();
        }
    }
}
