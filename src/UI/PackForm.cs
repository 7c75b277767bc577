/*
 * Shows a modal dialog that asks for a package name and an output folder and packs the MOD folder
 * given to the constructor into files in that folder. The constructor fills the inputs from
 * Settings, or leaves them empty when Settings is null. DoPack checks the name and folder, then
 * runs the static Write inside ProgressDialog.Run. Write builds the package bytes once and passes
 * the same array to PackageIo.Save for every output file. Only after Write returns does DoPack
 * copy the choices back into Settings and save them, and any exception raised in that try block is
 * logged and shown while the dialog stays open.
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
    /// Packs a whole MOD folder (PackageBuilder) into &lt;name&gt;.mow_quanolia in the output folder,
    /// plus, when ticked, a shareable .zip of it and a .mow_bak backup copy. The choices start
    /// from Settings and are remembered there after a pack.
    /// </summary>
    internal sealed class PackForm : Form
    {
        /// <summary>
        /// May be null. Every read and write below checks for null first, so the dialog still packs
        /// without remembering the choices.
        /// </summary>
        private readonly Settings _settings;
        private readonly string _modDir;
        /// <summary>
        /// When this is empty, DoPack uses the package name instead, both in the busy text and as
        /// the display name passed to PackageBuilder.
        /// </summary>
        private readonly string _displayName;
        private TextBox _nameBox, _outBox;
        private CheckBox _chkCompress, _chkBackup;
        private Label _lblName, _lblNameHint, _lblOut, _lblCompressHint;
        private Button _bBrowse, _bPack, _bCancel;

        /// <param name="backup">open for a .mow_bak backup: the backup box starts ticked. Both
        /// callers pack, so the box then follows Settings.WriteBackupWithPackage.</param>
        public PackForm(Settings settings, string modDir, string modelName, string displayName, bool backup)
        {
            _settings = settings;
            // Null becomes an empty string so that Write and the error log line in DoPack always
            // receive a string.
            _modDir = modDir ?? "";
            _displayName = displayName ?? "";
            // BuildUi must run first because ApplyTexts and the field assignments below all use
            // the controls it creates.
            BuildUi();
            ApplyTexts();
            _nameBox.Text = (modelName ?? "").Trim();
            _outBox.Text = settings == null ? "" : settings.ExportDirectory;
            _chkCompress.Checked = settings != null && settings.CompressOnPack;
            // The box is ticked when the caller asks for a backup or Settings remembers one.
            // DoPack reads the box itself, so the user can still untick it before packing.
            _chkBackup.Checked = backup || (settings != null && settings.WriteBackupWithPackage);
        }

        private void BuildUi()
        {
            Font = UiKit.UiFont;
            UiKit.StyleForm(this);
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(620, 300);
            MinimumSize = new Size(520, 290);
            ShowInTaskbar = false;
            MaximizeBox = false;

            // There are seven rows: name, name hint, output folder, compress box, compress hint,
            // backup box (the stretching row) and the button bar. The third column is sized to the
            // Browse button.
            var tlp = new TableLayoutPanel { Dock = DockStyle.Fill, Padding = new Padding(12), ColumnCount = 3, RowCount = 7 };
            tlp.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 140));
            tlp.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            tlp.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            tlp.RowStyles.Add(new RowStyle(SizeType.Absolute, 34));
            tlp.RowStyles.Add(new RowStyle(SizeType.Absolute, 26));
            tlp.RowStyles.Add(new RowStyle(SizeType.Absolute, 34));
            tlp.RowStyles.Add(new RowStyle(SizeType.Absolute, 30));
            tlp.RowStyles.Add(new RowStyle(SizeType.Absolute, 26));
            tlp.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
            tlp.RowStyles.Add(new RowStyle(SizeType.Absolute, 46));

            // package name
            _lblName = UiKit.FieldLabel("");
            _nameBox = UiKit.TextBox("", false); _nameBox.Dock = DockStyle.Fill;
            tlp.Controls.Add(_lblName, 0, 0); tlp.Controls.Add(_nameBox, 1, 0); tlp.SetColumnSpan(_nameBox, 2);
            _lblNameHint = UiKit.Label(""); _lblNameHint.ForeColor = Theme.Muted;
            tlp.Controls.Add(_lblNameHint, 1, 1); tlp.SetColumnSpan(_lblNameHint, 2);

            // output folder
            _lblOut = UiKit.FieldLabel("");
            _outBox = UiKit.TextBox("", false); _outBox.Dock = DockStyle.Fill;
            _bBrowse = UiKit.Button(""); _bBrowse.Click += delegate { BrowseOut(); };
            tlp.Controls.Add(_lblOut, 0, 2); tlp.Controls.Add(_outBox, 1, 2); tlp.Controls.Add(_bBrowse, 2, 2);

            // compress for sharing / backup copy
            _chkCompress = new CheckBox(); _chkCompress.AutoSize = true; _chkCompress.Margin = new Padding(3, 6, 3, 3);
            tlp.Controls.Add(_chkCompress, 1, 3); tlp.SetColumnSpan(_chkCompress, 2);
            _lblCompressHint = UiKit.Label(""); _lblCompressHint.ForeColor = Theme.Muted;
            tlp.Controls.Add(_lblCompressHint, 1, 4); tlp.SetColumnSpan(_lblCompressHint, 2);
            _chkBackup = new CheckBox(); _chkBackup.AutoSize = true; _chkBackup.Margin = new Padding(3, 6, 3, 3);
            tlp.Controls.Add(_chkBackup, 1, 5); tlp.SetColumnSpan(_chkBackup, 2);

            // With RightToLeft, the first control added sits at the right edge, so Pack appears to
            // the right of Cancel.
            var flow = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.RightToLeft, Padding = new Padding(0, 6, 0, 0) };
            _bPack = UiKit.Button(""); _bPack.Click += delegate { DoPack(); };
            _bCancel = UiKit.Button(""); _bCancel.Click += delegate { DialogResult = DialogResult.Cancel; Close(); };
            flow.Controls.Add(_bPack); flow.Controls.Add(_bCancel);
            tlp.Controls.Add(flow, 0, 6); tlp.SetColumnSpan(flow, 3);

            Controls.Add(tlp);
            // Enter starts a pack and Escape cancels.
            AcceptButton = _bPack;
            CancelButton = _bCancel;
        }

        private void ApplyTexts()
        {
            Text = Loc.T("dlg.packTitle");
            _lblName.Text = Loc.T("dlg.packName");
            _lblNameHint.Text = Loc.T("dlg.packNameHint");
            _lblOut.Text = Loc.T("dlg.packOutDir");
            _chkCompress.Text = Loc.T("dlg.packCompress");
            _lblCompressHint.Text = Loc.T("hint.compressShare");
            _chkBackup.Text = Loc.T("dlg.packBackup");
            _bBrowse.Text = Loc.T("btn.browse");
            _bPack.Text = Loc.T("btn.pack");
            _bCancel.Text = Loc.T("btn.cancel");
        }

        private void BrowseOut()
        {
            using (var dlg = new FolderBrowserDialog())
            {
                dlg.Description = Loc.T("dlg.packOutDir");
                dlg.ShowNewFolderButton = true;
                // A folder is preselected only when it exists; otherwise the dialog opens at its
                // default location.
                if (Directory.Exists(_outBox.Text)) dlg.SelectedPath = _outBox.Text;
                if (dlg.ShowDialog(this) == DialogResult.OK) _outBox.Text = dlg.SelectedPath;
            }
        }

        private void DoPack()
        {
            string name = _nameBox.Text.Trim();
            string outDir = _outBox.Text.Trim();
            // This rejects an empty name or one containing any character that is invalid in a file
            // name. Path separators are among those characters, so the name cannot reach outside
            // outDir.
            if (name.Length == 0 || name.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
            {
                MessageBox.Show(this, Loc.T("msg.badName"), Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                _nameBox.Focus();
                return;
            }
            // Only an empty path is rejected here; a folder that does not exist is not checked by
            // this method.
            if (outDir.Length == 0)
            {
                MessageBox.Show(this, Loc.T("msg.gameDirNotFound", outDir), Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            // The ticks are copied into locals so the delegate passed to ProgressDialog.Run
            // captures plain values, not controls.
            bool compress = _chkCompress.Checked, backup = _chkBackup.Checked;
            string display = _displayName.Length > 0 ? _displayName : name;
            try
            {
                // The list returned by Write becomes the success message body, one written path
                // per line.
                List<string> written = ProgressDialog.Run(this, Loc.T("busy.packing", display), false,
                    (ProgressDialog p) => Write(_modDir, name, display, outDir, compress, backup));
                // Settings are updated only after Write returns. If packing fails, the previous
                // choices stay in Settings.
                if (_settings != null)
                {
                    _settings.ExportDirectory = outDir;
                    _settings.CompressOnPack = compress;
                    _settings.WriteBackupWithPackage = backup;
                    _settings.Save();
                }
                MessageBox.Show(this, Loc.T("msg.packSuccessBody", name, string.Join("\r\n", written.ToArray())),
                    Loc.T("msg.packSuccess"), MessageBoxButtons.OK, MessageBoxIcon.Information);
                DialogResult = DialogResult.OK;
                Close();
            }
            catch (Exception ex)
            {
                Logger.Error("pack failed: " + _modDir, ex);
                MessageBox.Show(this, Loc.T("msg.buildFailed", ex.Message), Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Builds the package of <paramref name="modDir"/> and writes &lt;name&gt;.mow_quanolia (always
        /// plain), &lt;name&gt;.zip holding it when compressing, and &lt;name&gt;.mow_bak when backing up.
        /// Returns the paths written.
        /// </summary>
        internal static List<string> Write(string modDir, string name, string displayName, string outDir, bool compress, bool backup)
        {
            // The package is built once, so the plain file, the zip and the backup all carry
            // identical bytes.
            byte[] data = PackageBuilder.Build(modDir, name, displayName).Build();
            string path = Path.Combine(outDir, name + ".mow_quanolia");
            List<string> written = new List<string>();
            written.Add(PackageIo.Save(path, data, false));
            if (compress) written.Add(PackageIo.Save(path, data, true));
            // ChangeExtension swaps only the last extension. For example, name "Tiger.v2" in
            // C:\out gives C:\out\Tiger.v2.mow_quanolia and C:\out\Tiger.v2.mow_bak.
            if (backup) written.Add(PackageIo.Save(Path.ChangeExtension(path, ".mow_bak"), data, false));
            return written;
        }
    }
}
