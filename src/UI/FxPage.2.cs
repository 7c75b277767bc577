/*
 * A WinForms page that lists particle and texture effect files found in the mod and game folders,
 * and lets the user edit particle text, preview textures, copy game files into the mod, save
 * edits, and run a bulk conversion over the fx folder. The constructor builds the controls,
 * applies localized texts and fills both lists, then subscribes to language and context changes,
 * which rerun the same steps. Picking a list entry reads its bytes through FxLibrary and stores it
 * in _selected, which decides which action buttons are enabled and what they act on. Every action
 * that writes files ends with RefreshLists, which clears the selection, the editor and the
 * preview.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using TortaNor.Core;

namespace TortaNor.UI
{
    internal sealed class FxPage : UserControl
    {
        /// <summary>
        /// Shared context that supplies ModDir, GameDir, HasGame, the status line and the Changed
        /// event this page listens to.
        /// </summary>
        private readonly MainContext _ctx;
        private Label _title, _dirLabel, _note;
        private ListView _particles, _textures;
        private TextBox _editor;
        private PictureBox _preview;
        private CheckBox _recursive;
        private Button _bOpen, _bConvert, _bCopy, _bSave, _bRefresh;
        private TextBox _result;
        /// <summary>
        /// File last picked in either list, or null. RefreshLists resets it, UpdateButtons reads
        /// it, and Copy and Save act on it.
        /// </summary>
        private FxFile _selected;
        /// <summary>
        /// True only while RefreshLists repopulates the lists, so the SelectedIndexChanged events
        /// raised by clearing the items do not load a file.
        /// </summary>
        private bool _suppress;

        /// <summary>
        /// BuildUi must run before ApplyTexts and RefreshLists because both write to controls it
        /// creates. Event subscription comes last, once the page is complete.
        /// </summary>
        public FxPage(MainContext ctx)
        {
            _ctx = ctx;
            BuildUi();
            ApplyTexts();
            RefreshLists();
            Loc.Changed += OnLocChanged;
            _ctx.Changed += OnCtxChanged;
        }

        /// <summary>
        /// The lists are refilled as well, because Fill writes the localized game source label into
        /// each row.
        /// </summary>
        private void OnLocChanged(object sender, EventArgs e)
        {
            ApplyTexts();
            RefreshLists();
        }

        /// <summary>
        /// A context change can move ModDir or GameDir, so the folder label and both lists are
        /// rebuilt.
        /// </summary>
        private void OnCtxChanged(object sender, EventArgs e)
        {
            UpdateDir();
            RefreshLists();
        }

        /// <summary>
        /// Detaches from the static Loc.Changed event and the context event, so neither keeps
        /// calling into a disposed page.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                Loc.Changed -= OnLocChanged;
                _ctx.Changed -= OnCtxChanged;
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The root grid has four rows: the title and the folder label sized to content, the body
        /// taking the remaining height, and a fixed 132-pixel bottom band for the conversion
        /// controls and log.
        /// </summary>
        private void BuildUi()
        {
            SuspendLayout();
            Dock = DockStyle.Fill;
            Padding = new Padding(10);

            var root = new TableLayoutPanel();
            root.Dock = DockStyle.Fill;
            root.ColumnCount = 1; root.RowCount = 4;
            root.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            root.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            root.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
            root.RowStyles.Add(new RowStyle(SizeType.Absolute, 132f));

            _title = UiKit.Label(""); _title.Font = UiKit.TitleFont;
            root.Controls.Add(_title, 0, 0);

            _dirLabel = UiKit.Label(""); _dirLabel.AutoSize = true; _dirLabel.ForeColor = Theme.Muted; _dirLabel.AutoEllipsis = true;
            root.Controls.Add(_dirLabel, 0, 1);

            // main
            var body = new TableLayoutPanel();
            body.Dock = DockStyle.Fill;
            body.ColumnCount = 2; body.RowCount = 1;
            // The left column holding both lists is fixed at 330 pixels, and the editor side takes
            // the rest of the width.
            body.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 330f));
            body.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
            // left: particles + textures
            var left = new TableLayoutPanel();
            left.Dock = DockStyle.Fill;
            left.ColumnCount = 1; left.RowCount = 4;
            left.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            // The particle and texture lists split the leftover height 52 to 48, with their
            // heading rows sized to content.
            left.RowStyles.Add(new RowStyle(SizeType.Percent, 52f));
            left.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            left.RowStyles.Add(new RowStyle(SizeType.Percent, 48f));
            left.Controls.Add(GroupLabel("fx.group.particles"), 0, 0);
            _particles = MakeList();
            _particles.SelectedIndexChanged += delegate { SelectParticle(); };
            left.Controls.Add(_particles, 0, 1);
            left.Controls.Add(GroupLabel("fx.group.textures"), 0, 2);
            _textures = MakeList();
            _textures.SelectedIndexChanged += delegate { SelectTexture(); };
            left.Controls.Add(_textures, 0, 3);
            body.Controls.Add(left, 0, 0);
            // right: editor + actions
            var right = new TableLayoutPanel();
            right.Dock = DockStyle.Fill;
            right.ColumnCount = 2; right.RowCount = 2;
            right.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
            right.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 220f));
            right.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
            right.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            _editor = new TextBox();
            _editor.Multiline = true; _editor.ScrollBars = ScrollBars.Both;
            _editor.Dock = DockStyle.Fill; _editor.Font = UiKit.MonoFont;
            _editor.BackColor = Theme.Surface; _editor.WordWrap = false;
            // The editor spans both rows of the first column, leaving the preview at the top right
            // and the action buttons below it.
            right.Controls.Add(_editor, 0, 0); right.SetRowSpan(_editor, 2);
            _preview = new PictureBox();
            _preview.Dock = DockStyle.Fill; _preview.SizeMode = PictureBoxSizeMode.Zoom;
            _preview.Margin = new Padding(6, 0, 0, 0); _preview.BackColor = Theme.Surface;
            right.Controls.Add(_preview, 1, 0);
            var actions = new FlowLayoutPanel();
            actions.Dock = DockStyle.Fill; actions.AutoSize = true; actions.FlowDirection = FlowDirection.TopDown; actions.WrapContents = false;
            _bCopy = UiKit.Button(""); _bCopy.Click += delegate { CopySelectedToMod(); };
            _bSave = UiKit.Button(""); _bSave.Click += delegate { SaveSelected(); };
            // Both caches are cleared before refilling, so files changed on disk since the last
            // listing are read again instead of served from cache.
            _bRefresh = UiKit.Button(""); _bRefresh.Click += delegate { ModEditor.InvalidateFileCache(); FxLibrary.ClearCache(); RefreshLists(); };
            _note = UiKit.Label("");
            _note.AutoSize = false; _note.Width = 214; _note.Height = 84; _note.ForeColor = Theme.Muted;
            actions.Controls.Add(_bCopy); actions.Controls.Add(_bSave); actions.Controls.Add(_bRefresh); actions.Controls.Add(_note);
            right.Controls.Add(actions, 1, 1);
            body.Controls.Add(right, 1, 0);
            root.Controls.Add(body, 0, 2);

            // bottom
            var bottom = new FlowLayoutPanel();
            bottom.AutoSize = true; bottom.Dock = DockStyle.Fill;
            _bOpen = UiKit.Button(""); _bOpen.Click += delegate { OpenDir(); };
            _recursive = new CheckBox();
            _recursive.AutoSize = true; _recursive.Margin = new Padding(10, 6, 6, 4);
            _bConvert = UiKit.Button(""); _bConvert.Click += delegate { Convert(); };
            bottom.Controls.Add(_bOpen);
            bottom.Controls.Add(_recursive);
            bottom.Controls.Add(_bConvert);
            // Result as its own fill row -- an AutoSize row in a FlowLayoutPanel can be left too small to show text.
            _result = new TextBox();
            _result.Multiline = true; _result.ReadOnly = true; _result.ScrollBars = ScrollBars.Vertical;
            _result.Dock = DockStyle.Fill; _result.Font = UiKit.MonoFont; _result.BackColor = Theme.Surface;
            _result.Height = 96; _result.Margin = new Padding(0, 2, 0, 0);
            var bottomHost = new TableLayoutPanel();
            bottomHost.Dock = DockStyle.Fill; bottomHost.ColumnCount = 1;
            bottomHost.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            bottomHost.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
            bottomHost.Controls.Add(bottom, 0, 0);
            bottomHost.Controls.Add(_result, 0, 1);
            root.Controls.Add(bottomHost, 0, 3);

            Controls.Add(root);
            ResumeLayout();
            UpdateButtons();
        }

        /// <summary>
        /// The translation key is kept in Tag so that ApplyTexts can find this heading again and
        /// re-translate it after a language change.
        /// </summary>
        private static Label GroupLabel(string key)
        {
            Label l = UiKit.Label("");
            l.Tag = key;
            l.AutoSize = true; l.Margin = new Padding(0, 6, 0, 2); l.Font = UiKit.TitleFont;
            l.Text = Loc.T(key);
            return l;
        }

        private static ListView MakeList()
        {
            ListView v = new ListView();
            v.Dock = DockStyle.Fill;
            v.View = View.Details; v.FullRowSelect = true; v.HideSelection = false; v.MultiSelect = false;
            // Three columns hold name, size and source. Their header texts are set later by
            // RefreshColumnHeaders.
            v.Columns.Add("", 196); v.Columns.Add("", 60); v.Columns.Add("", 44);
            UiKit.StyleList(v);
            return v;
        }

        private void ApplyTexts()
        {
            _title.Text = Loc.T("fx.title");
            _bOpen.Text = Loc.T("btn.openFxDir");
            _recursive.Text = Loc.T("fx.recursive");
            _bConvert.Text = Loc.T("fx.convert");
            _bCopy.Text = Loc.T("fx.copyToMod");
            _bSave.Text = Loc.T("btn.save");
            _bRefresh.Text = Loc.T("btn.refresh");
            _note.Text = Loc.T("fx.note2");
            // Walks every descendant control and re-translates any label whose Tag holds an
            // "fx.group." key, which covers the headings made by GroupLabel.
            foreach (Control c in AllControls(this))
            {
                Label lb = c as Label;
                if (lb != null && lb.Tag is string && ((string)lb.Tag).StartsWith("fx.group.", StringComparison.Ordinal)) lb.Text = Loc.T((string)lb.Tag);
            }
            RefreshColumnHeaders();
            UpdateDir();
        }

        private void RefreshColumnHeaders()
        {
            _particles.Columns[0].Text = Loc.T("col.file");
            _particles.Columns[1].Text = Loc.T("col.size");
            _particles.Columns[2].Text = Loc.T("fx.source");
            _textures.Columns[0].Text = Loc.T("col.file");
            _textures.Columns[1].Text = Loc.T("col.size");
            _textures.Columns[2].Text = Loc.T("fx.source");
        }

        /// <summary>
        /// Depth-first pre-order walk: each control is yielded before its children, recursing
        /// through nested panels.
        /// </summary>
        private static IEnumerable<Control> AllControls(Control parent)
        {
            foreach (Control c in parent.Controls)
            {
                yield return c;
                foreach (Control k in AllControls(c)) yield return k;
            }
        }

        /// <summary>
        /// Picks the mod's resource\texture\fx folder if it exists, then the game's, and otherwise
        /// falls back to ModDir itself. For example, with ModDir "C:\m" lacking that subfolder and
        /// no game set, the result is "C:\m". With no mod either, the result is an empty string.
        /// </summary>
        private string FxDirectory()
        {
            if (_ctx.ModDir.Length > 0)
            {
                string d = Path.Combine(_ctx.ModDir, "resource\\texture\\fx");
                if (Directory.Exists(d)) return d;
            }
            if (_ctx.HasGame)
            {
                string d = Path.Combine(_ctx.GameDir, "resource\\texture\\fx");
                if (Directory.Exists(d)) return d;
            }
            return _ctx.ModDir;
        }

        private void UpdateDir()
        {
            string d = FxDirectory();
            // An empty folder shows the localized "none" text instead of a blank path.
            _dirLabel.Text = Loc.T("fx.folder") + ": " + (d.Length > 0 ? d : Loc.T("common.none"));
        }

        public void RefreshLists()
        {
            _suppress = true;
            try
            {
                // Empty strings stand in for both folders when there is no context.
                string mod = _ctx == null ? "" : _ctx.ModDir;
                string game = _ctx == null ? "" : _ctx.GameDir;
                Fill(_particles, FxLibrary.ListParticles(mod, game));
                Fill(_textures, FxLibrary.ListTextures(mod, game));
                // The old selection is dropped because the refilled items are new objects, and the
                // editor and preview are cleared to match.
                _selected = null;
                _editor.Text = "";
                SetPreview(null);
                UpdateButtons();
            }
            finally { _suppress = false; }
        }

        private static void Fill(ListView v, List<FxFile> files)
        {
            v.BeginUpdate();
            v.Items.Clear();
            foreach (FxFile f in files)
            {
                ListViewItem item = new ListViewItem(f.Name);
                // A size of zero or less leaves the size cell blank.
                item.SubItems.Add(f.Size > 0 ? UiKit.FormatSize(f.Size) : "");
                // Mod entries show the literal "MOD", while game entries show a localized label
                // and are drawn in the muted color.
                item.SubItems.Add(f.FromMod ? "MOD" : Loc.T("fx.source.game"));
                item.Tag = f;
                if (!f.FromMod) item.ForeColor = Theme.Muted;
                v.Items.Add(item);
            }
            v.EndUpdate();
        }

        private void SelectParticle()
        {
            // Ignores selection events raised while RefreshLists is rebuilding the lists.
            if (_suppress) return;
            FxFile f = Picked(_particles);
            if (f == null) return;
            _selected = f;
            byte[] data = FxLibrary.ReadBytes(f);
            _editor.ReadOnly = false;
            // Particle files are decoded with ByteUtil.ToAnsi into the editor, which is made
            // writable so the text can be saved back. Empty data gives an empty editor.
            _editor.Text = data.Length == 0 ? "" : ByteUtil.ToAnsi(data);
            SetPreview(null);
            UpdateButtons();
        }

        private void SelectTexture()
        {
            if (_suppress) return;
            FxFile f = Picked(_textures);
            if (f == null) return;
            _selected = f;
            byte[] data = FxLibrary.ReadBytes(f);
            _editor.ReadOnly = true;
            // Textures are not edited. The read-only editor shows the name, the formatted byte
            // count, and a game marker for files not from the mod, while the bytes go to the
            // preview.
            _editor.Text = f.Name + "\r\n" + (data.Length == 0 ? "" : UiKit.FormatSize(data.Length)) + (f.FromMod ? "" : "  (" + Loc.T("fx.source.game") + ")");
            SetPreview(data);
            UpdateButtons();
        }

        private static FxFile Picked(ListView v)
        {
            if (v.SelectedItems.Count == 0) return null;
            return v.SelectedItems[0].Tag as FxFile;
        }

        /// <summary>
        /// Disposes the previous image before replacing it. The decoded image is copied into a new
        /// Bitmap so that both the stream and the decoded image can be closed while the copy stays
        /// valid. Null, empty or undecodable data leaves the preview empty.
        /// </summary>
        private void SetPreview(byte[] image)
        {
            Image old = _preview.Image;
            _preview.Image = null;
            if (old != null) old.Dispose();
            if (image == null || image.Length == 0) return;
            try
            {
                using (MemoryStream ms = new MemoryStream(image))
                using (Image loaded = Image.FromStream(ms))
                    _preview.Image = new Bitmap(loaded);
            }
            catch
            {
                _preview.Image = null;
            }
        }

        private void UpdateButtons()
        {
            bool has = _selected != null;
            // Copy is offered only for files that come from the game, and Save only for files
            // whose Kind is "particle".
            _bCopy.Enabled = has && !_selected.FromMod;
            _bSave.Enabled = has && _selected.Kind == "particle";
        }

        /// <summary>
        /// Copies the selected game file into the mod at the path given by FxLibrary.ModPathFor. If
        /// that file already exists, the user must confirm before it is replaced. A failure shows
        /// the returned error text. A success logs the written path and refreshes the lists, after
        /// which the copy appears as a mod entry.
        /// </summary>
        private void CopySelectedToMod()
        {
            FxFile f = _selected;
            if (f == null || f.FromMod) return;
            string dest = FxLibrary.ModPathFor(_ctx.ModDir, f);
            if (File.Exists(dest))
            {
                if (MessageBox.Show(this, Loc.T("fx.existsInMod", dest), Loc.T("app.title"), MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes) return;
            }
            string written, err;
            if (!FxLibrary.CopyToMod(_ctx.ModDir, f, true, out written, out err))
            {
                MessageBox.Show(this, Loc.T("msg.fileSaveFailed", f.Name, err), Loc.T("app.title"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            _result.AppendText(Loc.T("fx.copied", written) + "\r\n");
            RefreshLists();
        }

        /// <summary>
        /// Writes the current editor text for a particle through FxLibrary.SaveToMod, which also
        /// handles particles listed from the game. The full written path goes to the log, and only
        /// the file name goes to the status line.
        /// </summary>
        private void SaveSelected()
        {
            FxFile f = _selected;
            if (f == null || f.Kind != "particle") return;
            string written, err;
            if (!FxLibrary.SaveToMod(_ctx.ModDir, f, _editor.Text, true, out written, out err))
            {
                MessageBox.Show(this, Loc.T("msg.fileSaveFailed", f.Name, err), Loc.T("app.title"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            _result.AppendText(Loc.T("fx.savedFx", written) + "\r\n");
            _ctx.Status(Loc.T("fx.savedFx", Path.GetFileName(written)));
            RefreshLists();
        }

        /// <summary>
        /// Opens whichever folder FxDirectory chooses, and shows a warning naming that path if it
        /// cannot be opened.
        /// </summary>
        private void OpenDir()
        {
            string dir = FxDirectory();
            if (!GameLauncher.OpenFolder(dir))
                MessageBox.Show(this, Loc.T("msg.gameDirNotFound", dir), Loc.T("app.title"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        /// <summary>
        /// Runs FxTools.ConvertDirectory over the chosen fx folder, optionally including
        /// subfolders, after the folder check and a yes or no confirmation. The status text is
        /// pumped to the screen before the blocking call. Afterwards the cache is cleared and the
        /// lists refilled to reflect the converted files. Any exception is shown in a message box,
        /// and the finally block restores the cursor on every path.
        /// </summary>
        private void Convert()
        {
            string dir = FxDirectory();
            // An empty path or a folder that no longer exists stops the conversion with a warning.
            if (dir.Length == 0 || !Directory.Exists(dir))
            {
                MessageBox.Show(this, Loc.T("msg.gameDirNotFound", dir), Loc.T("app.title"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            DialogResult r = MessageBox.Show(this, Loc.T("fx.confirm", dir), Loc.T("app.title"), MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            if (r != DialogResult.Yes) return;
            try
            {
                Cursor = Cursors.WaitCursor;
                _ctx.Status(Loc.T("label.progress"));
                UiKit.Pump();
                FxTools.ConvertResult cr = FxTools.ConvertDirectory(dir, _recursive.Checked);
                StringBuilder sb = new StringBuilder();
                sb.AppendLine(Loc.T("fx.converted", cr.Converted));
                sb.AppendLine(Loc.T("fx.skipped", cr.Skipped));
                // Lists at most the first 50 errors. With 120 errors, the log shows the converted
                // and skipped counts followed by errors 0 through 49.
                for (int i = 0; i < cr.Errors.Count && i < 50; i++) sb.AppendLine(cr.Errors[i]);
                _result.Text = sb.ToString();
                _ctx.Status(Loc.T("fx.converted", cr.Converted));
                FxLibrary.ClearCache();
                RefreshLists();
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, ex.Message, Loc.T("app.title"), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally { Cursor = Cursors.Default; }
        }
    }
}
