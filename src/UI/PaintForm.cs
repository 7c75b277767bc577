/*
 * Shows a dialog that copies a paint or skin folder into a game folder, with the destination rule
 * fixed at construction by the World of Tanks / War Thunder flag. Editing the source or browsing
 * for the game folder refreshes a target preview through SuggestName and UpdateTargetLabel. Both
 * of those rely on ComputeTarget, the same method InstallPaint uses, so the preview and the real
 * destination are computed identically. InstallPaint checks the inputs, hands the copy to
 * UiKit.CopyDirectory on the UI thread, and reports either the file count or the error.
 */
using System;
using System.IO;
using System.Windows.Forms;
using TortaNor.Core;

namespace TortaNor.UI
{
    // 「涂装」— copy a skin / paint folder straight into the game.
    //   World of Tanks : the folder goes into <game>\res_mods\<highest-version>\
    //   War Thunder    : any folder goes into <game>\UserSkins\<name>\
    // This tool only copies folders.
    internal sealed class PaintForm : Form
    {
        /// <summary>
        /// Chooses the destination rule, the window title suffix, and whether a skin name is
        /// required; it is set once in the constructor.
        /// </summary>
        private readonly bool _wot;
        private TextBox _srcBox, _gameBox, _nameBox;
        private Label _lblSrc, _lblGame, _lblName, _lblHint, _lblTarget;
        private Button _bBrowseSrc, _bBrowseGame, _bInstall, _bCancel;

        public PaintForm(bool wot)
        {
            _wot = wot;
            // BuildUi must run first, because ApplyTexts writes into labels and buttons that only
            // BuildUi creates.
            BuildUi();
            ApplyTexts();
        }

        private void BuildUi()
        {
            Font = UiKit.UiFont;
            UiKit.StyleForm(this);
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new System.Drawing.Size(620, 300);
            MinimumSize = new System.Drawing.Size(560, 280);
            ShowInTaskbar = false;

            // Column 0 is a fixed 140 px label column, column 1 takes the remaining width, and
            // column 2 sizes to the browse buttons; rows 0–3 are 34 px, row 4 (the hint) absorbs
            // extra height, and row 5 holds the buttons.
            var tlp = new TableLayoutPanel { Dock = DockStyle.Fill, Padding = new Padding(12), ColumnCount = 3, RowCount = 6 };
            tlp.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 140));
            tlp.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            tlp.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            tlp.RowStyles.Add(new RowStyle(SizeType.Absolute, 34));
            tlp.RowStyles.Add(new RowStyle(SizeType.Absolute, 34));
            tlp.RowStyles.Add(new RowStyle(SizeType.Absolute, 34));
            tlp.RowStyles.Add(new RowStyle(SizeType.Absolute, 34));
            tlp.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
            tlp.RowStyles.Add(new RowStyle(SizeType.Absolute, 46));

            // source folder
            _lblSrc = UiKit.FieldLabel("");
            _srcBox = UiKit.TextBox("", false); _srcBox.Dock = DockStyle.Fill;
            // Each edit of the source path re-runs SuggestName, which may fill the name and always
            // refreshes the preview.
            _srcBox.TextChanged += delegate { SuggestName(); };
            _bBrowseSrc = UiKit.Button(""); _bBrowseSrc.Click += delegate { BrowseSource(); };
            tlp.Controls.Add(_lblSrc, 0, 0); tlp.Controls.Add(_srcBox, 1, 0); tlp.Controls.Add(_bBrowseSrc, 2, 0);

            // game folder
            _lblGame = UiKit.FieldLabel("");
            // No TextChanged handler is attached here, so the preview follows this box only
            // through BrowseGame or a later source edit.
            _gameBox = UiKit.TextBox("", false); _gameBox.Dock = DockStyle.Fill;
            _bBrowseGame = UiKit.Button(""); _bBrowseGame.Click += delegate { BrowseGame(); };
            tlp.Controls.Add(_lblGame, 0, 1); tlp.Controls.Add(_gameBox, 1, 1); tlp.Controls.Add(_bBrowseGame, 2, 1);

            // skin name (War Thunder only, but always filled from the folder)
            _lblName = UiKit.FieldLabel("");
            _nameBox = UiKit.TextBox("", false); _nameBox.Dock = DockStyle.Fill;
            tlp.Controls.Add(_lblName, 0, 2); tlp.Controls.Add(_nameBox, 1, 2); tlp.SetColumnSpan(_nameBox, 2);

            // target preview
            _lblTarget = UiKit.Label(""); _lblTarget.AutoSize = false; _lblTarget.Dock = DockStyle.Fill;
            _lblTarget.ForeColor = System.Drawing.Color.SteelBlue;
            tlp.Controls.Add(_lblTarget, 1, 3); tlp.SetColumnSpan(_lblTarget, 2);

            _lblHint = UiKit.Label(""); _lblHint.AutoSize = false; _lblHint.Dock = DockStyle.Fill;
            _lblHint.ForeColor = Theme.Muted;
            tlp.Controls.Add(_lblHint, 0, 4); tlp.SetColumnSpan(_lblHint, 3);

            // RightToLeft places the first control added rightmost, so Install sits at the right
            // edge and Cancel to its left.
            var flow = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.RightToLeft, Padding = new Padding(0, 6, 0, 0) };
            _bInstall = UiKit.Button(""); _bInstall.Click += delegate { InstallPaint(); };
            _bCancel = UiKit.Button(""); _bCancel.Click += delegate { DialogResult = DialogResult.Cancel; Close(); };
            flow.Controls.Add(_bInstall); flow.Controls.Add(_bCancel);
            tlp.Controls.Add(flow, 0, 5); tlp.SetColumnSpan(flow, 3);

            Controls.Add(tlp);
            // Enter triggers InstallPaint and Escape triggers the cancel handler.
            AcceptButton = _bInstall;
            CancelButton = _bCancel;
        }

        private void ApplyTexts()
        {
            Text = Loc.T("msg.paintTitle") + (_wot ? " — World of Tanks" : " — War Thunder");
            _lblSrc.Text = Loc.T("msg.paintSource");
            _lblGame.Text = Loc.T("msg.paintTarget");
            _lblName.Text = Loc.T("msg.paintName");
            _lblHint.Text = Loc.T("msg.paintHint");
            _bBrowseSrc.Text = Loc.T("btn.browse");
            _bBrowseGame.Text = Loc.T("btn.browse");
            _bInstall.Text = Loc.T("btn.install");
            _bCancel.Text = Loc.T("btn.cancel");
        }

        private void BrowseSource()
        {
            using (var dlg = new FolderBrowserDialog())
            {
                dlg.Description = Loc.T("msg.paintSource");
                // The dialog only pre-selects the current text when it names an existing folder.
                if (Directory.Exists(_srcBox.Text)) dlg.SelectedPath = _srcBox.Text;
                // Assigning the text fires TextChanged, which runs SuggestName and refreshes the
                // preview, so no explicit UpdateTargetLabel call is needed here.
                if (dlg.ShowDialog(this) == DialogResult.OK) _srcBox.Text = dlg.SelectedPath;
            }
        }

        private void BrowseGame()
        {
            using (var dlg = new FolderBrowserDialog())
            {
                dlg.Description = Loc.T("msg.paintTarget");
                if (Directory.Exists(_gameBox.Text)) dlg.SelectedPath = _gameBox.Text;
                if (dlg.ShowDialog(this) == DialogResult.OK) _gameBox.Text = dlg.SelectedPath;
            }
            // Runs even when the dialog was cancelled, so the preview always reflects the box.
            UpdateTargetLabel();
        }

        private void SuggestName()
        {
            // Only a blank (or whitespace) name is filled, so a typed name is never overwritten;
            // for example, source C:\skins\t34_winter with an empty name yields "t34_winter", and
            // later source changes leave it alone.
            if (_nameBox.Text.Trim().Length == 0 && Directory.Exists(_srcBox.Text))
                _nameBox.Text = new DirectoryInfo(_srcBox.Text).Name;
            UpdateTargetLabel();
        }

        private void UpdateTargetLabel()
        {
            // Guards against a call made before BuildUi has created the preview label.
            if (_lblTarget == null) return;
            string gameDir = _gameBox.Text.Trim();
            string name = _nameBox.Text.Trim();
            string target = ComputeTarget(gameDir, name);
            _lblTarget.Text = target.Length == 0 ? "" : target;
        }

        /// <summary>
        /// Where this paint will land.
        /// WoT : <game>\res_mods\<highest existing version>\
        ///       falls back to <game>\res_mods\ if none exists yet.
        /// WT  : <game>\UserSkins\<name>\
        /// </summary>
        private string ComputeTarget(string gameDir, string name)
        {
            // An empty string means "no destination": the preview goes blank and InstallPaint
            // refuses to copy.
            if (gameDir.Length == 0 || !Directory.Exists(gameDir)) return "";
            if (_wot)
            {
                string resMods = Path.Combine(gameDir, "res_mods");
                // Without a res_mods folder, the res_mods path itself is returned with no version
                // lookup.
                if (!Directory.Exists(resMods)) return resMods;
                string[] subs;
                // An unreadable res_mods is treated as having no subfolders, so the result falls
                // back to res_mods.
                try { subs = Directory.GetDirectories(resMods); } catch { subs = new string[0]; }
                string best = "";
                for (int i = 0; i < subs.Length; i++)
                {
                    string v = new DirectoryInfo(subs[i]).Name;
                    // The first subfolder seeds best, and each later one replaces it when
                    // CompareVersion returns a positive value; every subfolder name competes,
                    // whether or not it looks like a version.
                    if (best.Length == 0 || ModManager.CompareVersion(v, best) > 0) best = v;
                }
                return best.Length > 0 ? Path.Combine(resMods, best) : resMods;
            }
            else
            {
                string userSkins = Path.Combine(gameDir, "UserSkins");
                // With an empty name this yields the UserSkins root, which only the preview can
                // show, because InstallPaint rejects an empty War Thunder name first.
                if (string.IsNullOrEmpty(name)) return userSkins;
                // A source that is this skin folder itself is copied onto itself, which copies nothing.
                return Path.Combine(userSkins, name);
            }
        }

        private void InstallPaint()
        {
            string srcDir = _srcBox.Text.Trim();
            string gameDir = _gameBox.Text.Trim();
            string name = _nameBox.Text.Trim();

            // A missing source reuses the game-folder-not-found message, but with the source path.
            if (!Directory.Exists(srcDir)) { MessageBox.Show(this, Loc.T("msg.gameDirNotFound", srcDir), Text, MessageBoxButtons.OK, MessageBoxIcon.Warning); return; }
            if (!Directory.Exists(gameDir)) { MessageBox.Show(this, Loc.T("msg.gameDirNotFound", gameDir), Text, MessageBoxButtons.OK, MessageBoxIcon.Warning); return; }
            // A name is required only for War Thunder; in World of Tanks mode ComputeTarget
            // ignores it.
            if (!_wot && name.Length == 0) { MessageBox.Show(this, Loc.T("msg.badName"), Text, MessageBoxButtons.OK, MessageBoxIcon.Warning); return; }

            string target = ComputeTarget(gameDir, name);
            // Catches the case where the game folder vanished between the check above and
            // ComputeTarget.
            if (target.Length == 0) { MessageBox.Show(this, Loc.T("msg.gameDirNotFound", gameDir), Text, MessageBoxButtons.OK, MessageBoxIcon.Warning); return; }

            try
            {
                // The copy runs synchronously on the UI thread, so the wait cursor is set and
                // UiKit.Pump is called before the blocking CopyDirectory.
                Cursor = Cursors.WaitCursor;
                UiKit.Pump();
                int copied = UiKit.CopyDirectory(srcDir, target);
                MessageBox.Show(this, Loc.T("msg.paintDone", copied, target),
                    Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                // Only a successful copy sets OK and closes; on failure the dialog stays open for
                // another try, and the finally block restores the cursor in both cases.
                DialogResult = DialogResult.OK;
                Close();
            }
            catch (Exception ex)
            {
                Logger.Error("paint install failed", ex);
                MessageBox.Show(this, Loc.T("msg.paintFailed", ex.Message), Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally { Cursor = Cursors.Default; }
        }
    }
}
