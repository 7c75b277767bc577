/*
 * Lets the user pick one of the .inc files found under the selected mod directory, edit it as
 * plain text, and then save it or reload it from disk. RefreshFiles fills the combo box and then
 * calls LoadFile, which reads the chosen file into a TextDocument and the text box. SaveFile
 * writes the box back through that same document. The context's Changed event rebuilds the list,
 * or only marks it stale while the page is hidden. The _loading flag mutes the selection and text
 * handlers while the code itself sets them, so user edits set _dirty and trigger a prompt before
 * switching files.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using TortaNor.Core;

namespace TortaNor.UI
{
    /// <summary>inc 编辑器页：直接编辑 mod 目录下的 .inc 文本文件。</summary>
    internal sealed class IncPage : UserControl
    {
        /// <summary>
        /// Shared main-window state. It supplies ModDir for the file list and folder button, and it
        /// carries success messages to the main status bar.
        /// </summary>
        private readonly MainContext _ctx;

        private ComboBox _combo;
        private TextBox _text;
        private Button _bReload, _bOpenDir, _bSave, _bRevert;
        private Label _hint, _status;

        /// <summary>
        /// Document from the last successful load, or null when none is loaded. SaveFile writes
        /// through it and refreshes its Text.
        /// </summary>
        private TextDocument _doc;
        /// <summary>
        /// True while the code itself changes the combo selection or the text box. OnFileChanged,
        /// LoadFile and the TextChanged handler return early while it is set.
        /// </summary>
        private bool _loading;
        private bool _dirty;
        /// <summary>
        /// Set when the context changed while this page was hidden. OnVisibleChanged consumes it
        /// and rebuilds the list.
        /// </summary>
        private bool _stale;
        /// <summary>
        /// Full path of the loaded file, or empty when none is loaded. It is used to put the combo
        /// selection back after a refresh, a cancelled switch or a failed read.
        /// </summary>
        private string _path = "";

        public IncPage(MainContext ctx)
        {
            _ctx = ctx;
            BuildUi();
            ApplyTexts();
            // Both subscriptions are removed again in Dispose.
            Loc.Changed += OnLocChanged;
            _ctx.Changed += OnCtxChanged;
        }

        private void OnLocChanged(object sender, EventArgs e) { ApplyTexts(); UpdateStatus(); }
        private void OnCtxChanged(object sender, EventArgs e)
        {
            // A hidden page only records that its list is out of date. The rebuild waits until it
            // is shown.
            if (!Visible) { _stale = true; return; }
            _stale = false;
            RefreshFiles();
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            if (Visible && _stale) { _stale = false; RefreshFiles(); }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                Loc.Changed -= OnLocChanged;
                _ctx.Changed -= OnCtxChanged;
            }
            base.Dispose(disposing);
        }

        private void BuildUi()
        {
            SuspendLayout();
            Dock = DockStyle.Fill;
            Padding = new Padding(6);

            var layout = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 1, RowCount = 4 };
            layout.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            layout.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            layout.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
            layout.RowStyles.Add(new RowStyle(SizeType.AutoSize));

            // 行 0：文件选择 + 重新读取 + 打开目录
            var top = new FlowLayoutPanel { Dock = DockStyle.Fill, AutoSize = true, WrapContents = true };
            _combo = new ThemedComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 460 };
            _combo.SelectedIndexChanged += delegate { OnFileChanged(); };
            // Reload drops ModEditor's file cache before rebuilding the list and reloading the
            // selected file.
            _bReload = UiKit.Button(""); _bReload.Click += delegate { ModEditor.InvalidateFileCache(); RefreshFiles(); };
            _bOpenDir = UiKit.Button(""); _bOpenDir.Click += delegate { OpenDir(); };
            top.Controls.Add(_combo); top.Controls.Add(_bReload); top.Controls.Add(_bOpenDir);
            layout.Controls.Add(top, 0, 0);

            // 行 1：提示（警示色）
            _hint = UiKit.Label("");
            _hint.ForeColor = Theme.Danger;
            _hint.AutoSize = true;
            layout.Controls.Add(_hint, 0, 1);

            // 行 2：文本框
            _text = new TextBox
            {
                Multiline = true,
                ScrollBars = ScrollBars.Both,
                WordWrap = false,
                AcceptsTab = true,
                Dock = DockStyle.Fill,
                Font = UiKit.MonoFont,
                BorderStyle = BorderStyle.FixedSingle
            };
            // TextChanged also fires when Text is assigned in code. The guard keeps loads and
            // refreshes from counting as edits.
            _text.TextChanged += delegate { if (!_loading) { _dirty = true; UpdateStatus(); } };
            layout.Controls.Add(_text, 0, 2);

            // 行 3：状态栏 + 保存/恢复
            var bottom = new TableLayoutPanel { Dock = DockStyle.Fill, AutoSize = true, ColumnCount = 2 };
            bottom.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
            bottom.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            _status = UiKit.Label("");
            _status.ForeColor = Theme.Muted;
            bottom.Controls.Add(_status, 0, 0);
            var right = new FlowLayoutPanel { AutoSize = true };
            _bSave = UiKit.Button(""); _bSave.Click += delegate { SaveFile(); };
            _bRevert = UiKit.Button(""); _bRevert.Click += delegate { Revert(); };
            right.Controls.Add(_bSave); right.Controls.Add(_bRevert);
            bottom.Controls.Add(right, 1, 0);
            layout.Controls.Add(bottom, 0, 3);

            Controls.Add(layout);
            ResumeLayout();
        }

        private void ApplyTexts()
        {
            _hint.Text = Loc.T("inc.hint");
            _bReload.Text = Loc.T("btn.refresh");
            _bOpenDir.Text = Loc.T("btn.openIncDir");
            _bSave.Text = Loc.T("btn.saveInc");
            _bRevert.Text = Loc.T("inc.revert");
        }

        private void RefreshFiles()
        {
            // 记住 _path：用它把下拉框选中态恢复回去。
            string savedPath = _path;

            // This suppresses OnFileChanged and LoadFile while items are cleared and the selection
            // is set. It also clears _dirty, so edits still in the box are dropped without a
            // prompt. The file is then loaded once, after the finally block.
            _loading = true;
            try
            {
                _combo.Items.Clear();
                _path = "";
                _doc = null;
                _text.Text = "";
                _dirty = false;

                // With no mod selected, the return exits the method after the finally block runs.
                // The list stays empty and LoadFile is never reached.
                if (_ctx.ModDir.Length == 0)
                {
                    SetStatus(Loc.T("msg.selectModFirst"));
                    return;
                }

                var files = ModEditor.FindIncFiles(_ctx.ModDir);
                int selectIndex = -1;
                for (int i = 0; i < files.Count; i++)
                {
                    var c = new IncChoice { FullPath = files[i].FullPath, Relative = files[i].RelativePath };
                    _combo.Items.Add(c);
                    // Paths compare case-insensitively. For example, if savedPath equals
                    // files[2].FullPath, index 2 is reselected. With no match and five files,
                    // index 0 is chosen. With no files, the index stays -1 and LoadFile finds no
                    // selection.
                    if (string.Equals(c.FullPath, savedPath, StringComparison.OrdinalIgnoreCase)) selectIndex = i;
                }
                // 已记住的路径优先选中，否则选首项。
                if (selectIndex < 0 && _combo.Items.Count > 0) selectIndex = 0;
                if (selectIndex >= 0) _combo.SelectedIndex = selectIndex;
            }
            finally { _loading = false; }

            LoadFile();
        }

        private void OnFileChanged()
        {
            if (_loading) return;
            if (_dirty)
            {
                // No is the default button. Yes saves and then switches, No discards the edits and
                // loads the new file, and Cancel stays on the current file.
                DialogResult r = MessageBox.Show(this,
                    Loc.T("msg.discardChanges", Path.GetFileName(_path)),
                    Loc.T("app.title"), MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
                if (r == DialogResult.Yes) SaveFile();
                // A failed SaveFile leaves _dirty true, so Yes then acts like Cancel. The
                // selection returns to the entry matching _path, and _loading stops this handler
                // from running again.
                if (r == DialogResult.Cancel || (r == DialogResult.Yes && _dirty))
                {
                    _loading = true;
                    try
                    {
                        for (int i = 0; i < _combo.Items.Count; i++)
                        {
                            var c = _combo.Items[i] as IncChoice;
                            if (c != null && string.Equals(c.FullPath, _path, StringComparison.OrdinalIgnoreCase))
                            { _combo.SelectedIndex = i; break; }
                        }
                    }
                    finally { _loading = false; }
                    return;
                }
            }
            LoadFile();
        }

        private void LoadFile()
        {
            if (_loading) return;
            var choice = _combo.SelectedItem as IncChoice;
            if (choice == null) return;

            try
            {
                TextDocument doc = ModEditor.ReadText(choice.FullPath);
                if (!doc.Exists) File.ReadAllBytes(choice.FullPath); // ReadText hides the read error; this throws it
                // _doc and _path change only after the read succeeded. A failed read keeps the
                // previous file current.
                _doc = doc;
                _path = choice.FullPath;
                // Set before Text is assigned so the TextChanged handler does not mark the load as
                // an edit. The finally block clears it.
                _loading = true;
                // Binary content is replaced by a read-only notice. SaveFile refuses to write
                // while IsBinary is set.
                if (_doc.IsBinary)
                {
                    _text.ReadOnly = true;
                    _text.Text = Loc.T("editor.binary");
                    _dirty = false;
                }
                else
                {
                    _text.ReadOnly = false;
                    _text.Text = _doc.Text;
                    _dirty = false;
                }
                _text.Select(0, 0);
            }
            catch (Exception ex)
            {
                // On failure, the selection goes back to the entry for the previously loaded file,
                // or to none if there is no match. The text box keeps its old content.
                // UpdateStatus is skipped, so the error message stays in the status label.
                _loading = true;
                _combo.SelectedIndex = -1;
                for (int i = 0; i < _combo.Items.Count; i++)
                {
                    var c = _combo.Items[i] as IncChoice;
                    if (c != null && string.Equals(c.FullPath, _path, StringComparison.OrdinalIgnoreCase))
                    { _combo.SelectedIndex = i; break; }
                }
                SetStatus(Loc.T("msg.fileReadFailed", choice.Relative, ex.Message));
                return;
            }
            finally { _loading = false; }
            UpdateStatus();
        }

        private void UpdateStatus()
        {
            // The guard covers calls made before BuildUi has created the label.
            if (_status == null) return;
            string name = _path.Length > 0 ? Path.GetFileName(_path) : "";
            string enc = _doc == null ? "" : _doc.EncodingName;
            // The status shows the file name, then the encoding name, then "*" when dirty,
            // separated by three spaces. An empty encoding or a clean buffer leaves its part out.
            SetStatus(name + (enc.Length > 0 ? "   " + enc : "") + (_dirty ? "   *" : ""));
        }

        private void SetStatus(string text) { if (_status != null) _status.Text = text; }

        private void SaveFile()
        {
            // Nothing is written when no document is loaded, when the content is binary, or when
            // no path is set.
            if (_doc == null || _doc.IsBinary || _path.Length == 0) return;
            try
            {
                // WriteText returns the encoding name used, and the saved message shows it.
                // Updating _doc.Text keeps the document equal to what was written.
                string enc = ModEditor.WriteText(_doc, _text.Text);
                _doc.Text = _text.Text;
                _dirty = false;
                UpdateStatus();
                _ctx.Status(Loc.T("msg.fileSaved", Path.GetFileName(_path), enc));
            }
            catch (Exception ex)
            {
                // On failure _dirty stays true, and OnFileChanged relies on that to cancel a
                // switch.
                MessageBox.Show(this, Loc.T("msg.fileSaveFailed", Path.GetFileName(_path), ex.Message),
                    Loc.T("app.title"), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void Revert()
        {
            // Confirmation is asked only when there are edits. A clean Revert just rereads the
            // file from disk.
            if (_dirty && MessageBox.Show(this, Loc.T("msg.revertConfirm"),
                Loc.T("app.title"), MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) != DialogResult.Yes)
                return;
            LoadFile();
        }

        private void OpenDir()
        {
            var choice = _combo.SelectedItem as IncChoice;
            // Opens the selected file's folder. If there is none or it is missing, the mod's "inc"
            // category directory is used, or an empty path when no mod is set.
            string dir = choice != null ? Path.GetDirectoryName(choice.FullPath) : "";
            if (dir.Length == 0 || !Directory.Exists(dir))
                dir = _ctx.ModDir.Length > 0 ? ModelTools.CategoryDirectory(_ctx.ModDir, "inc") : "";
            // A false result from OpenFolder shows a warning naming the directory it tried.
            if (!GameLauncher.OpenFolder(dir))
                MessageBox.Show(this, Loc.T("msg.gameDirNotFound", dir),
                    Loc.T("app.title"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        private sealed class IncChoice
        {
            public string FullPath = "";
            public string Relative = "";
            /// <summary>
            /// The combo box shows each entry by its relative path.
            /// </summary>
            public override string ToString() { return Relative; }
        }
    }
}
