/*
 * Shows a dialog for editing a mod's info file for one mod folder. The constructor reads the data
 * with ModEditor.ReadInfo, builds the controls, sets their captions and copies the values into the
 * text boxes, in that order. Captions are set again whenever Loc.Changed fires, and the form stops
 * listening in Dispose. OK requires a non-empty trimmed name, writes the trimmed values back into
 * the same object and saves it with ModEditor.SaveInfo. If saving throws, an error is shown and
 * the dialog stays open.
 */
using System;
using System.IO;
using System.Drawing;
using System.Windows.Forms;
using TortaNor.Core;

namespace TortaNor.UI
{
    /// <summary>
    /// Окно редактирования информации о моде (mod.info).
    /// </summary>
    internal sealed class ModInfoForm : Form
    {
        private readonly string _modDir;
        /// <summary>
        /// Read once in the constructor, changed in place on OK and passed back to SaveInfo, so any
        /// property the form does not show keeps the value it was read with.
        /// </summary>
        private readonly ModInfoData _info;

        private TextBox _name, _desc, _min, _max, _fileId;
        private Label _lblName, _lblDesc, _lblMin, _lblMax, _lblFileId;
        private Button _bOk, _bCancel;

        public ModInfoForm(string modDir)
        {
            _modDir = modDir;
            _info = ModEditor.ReadInfo(modDir);

            // BuildUi must run first, because ApplyTexts and Fill write to controls that only
            // exist after it.
            BuildUi();
            ApplyTexts();
            Fill();

            Loc.Changed += OnLocChanged;
        }

        private void OnLocChanged(object sender, EventArgs e)
        {
            ApplyTexts();
        }

        protected override void Dispose(bool disposing)
        {
            // Loc.Changed is static, so without this the event would keep the closed form alive
            // and call ApplyTexts on disposed controls.
            if (disposing) Loc.Changed -= OnLocChanged;
            base.Dispose(disposing);
        }

        private void BuildUi()
        {
            SuspendLayout();
            Font = UiKit.UiFont;
            UiKit.StyleForm(this);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(520, 300);
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;

            TableLayoutPanel panel = new TableLayoutPanel();
            panel.Dock = DockStyle.Fill;
            panel.Padding = new Padding(12, 10, 12, 8);
            panel.ColumnCount = 2;
            // Rows 0–4 are 30 px each, row 5 takes the remaining height and row 6 is 40 px for the
            // buttons; with a client height of 300 and 18 px vertical padding, row 5 gets 300 − 18
            // − 150 − 40 = 92 px.
            panel.RowCount = 7;
            panel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 130));
            panel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            for (int i = 0; i < 5; i++)
                panel.RowStyles.Add(new RowStyle(SizeType.Absolute, 30));
            panel.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
            panel.RowStyles.Add(new RowStyle(SizeType.Absolute, 40));  // экшн-ряд

            _lblName = UiKit.FieldLabel("");
            panel.Controls.Add(_lblName, 0, 0);
            _name = UiKit.TextBox("", false);
            _name.Dock = DockStyle.Fill;
            panel.Controls.Add(_name, 1, 0);

            _lblDesc = UiKit.FieldLabel("");
            _lblDesc.TextAlign = ContentAlignment.TopLeft;
            _lblDesc.Padding = new Padding(0, 6, 0, 0);
            panel.Controls.Add(_lblDesc, 0, 1);
            _desc = new TextBox();
            _desc.Multiline = true;
            _desc.ScrollBars = ScrollBars.Vertical;
            _desc.Dock = DockStyle.Fill;
            panel.Controls.Add(_desc, 1, 1);
            // The description box spans rows 1 and 2, giving it 60 px, so row 2 gets no control of
            // its own and the minimum version starts at row 3.
            panel.SetRowSpan(_lblDesc, 2);
            panel.SetRowSpan(_desc, 2);

            _lblMin = UiKit.FieldLabel("");
            panel.Controls.Add(_lblMin, 0, 3);
            _min = UiKit.TextBox("", false);
            _min.Dock = DockStyle.Fill;
            panel.Controls.Add(_min, 1, 3);

            _lblMax = UiKit.FieldLabel("");
            panel.Controls.Add(_lblMax, 0, 4);
            _max = UiKit.TextBox("", false);
            _max.Dock = DockStyle.Fill;
            panel.Controls.Add(_max, 1, 4);

            _lblFileId = UiKit.FieldLabel("");
            panel.Controls.Add(_lblFileId, 0, 5);
            _fileId = UiKit.TextBox("", false);
            _fileId.Dock = DockStyle.Fill;
            panel.Controls.Add(_fileId, 1, 5);

            FlowLayoutPanel bar = new FlowLayoutPanel();
            bar.Dock = DockStyle.Fill;
            // Right-to-left flow places the first added button, OK, at the far right with Cancel
            // to its left.
            bar.FlowDirection = FlowDirection.RightToLeft;

            _bOk = UiKit.Button("");
            // OK does not set DialogResult here, so the dialog closes only after a valid name and
            // a successful save.
            _bOk.Click += delegate { SaveAndClose(); };
            _bCancel = UiKit.Button("");
            _bCancel.Click += delegate { DialogResult = DialogResult.Cancel; Close(); };
            bar.Controls.Add(_bOk);
            bar.Controls.Add(_bCancel);

            panel.Controls.Add(bar, 0, 6);
            panel.SetColumnSpan(bar, 2);

            Controls.Add(panel);
            // Enter runs SaveAndClose and Esc runs the Cancel handler.
            AcceptButton = _bOk;
            CancelButton = _bCancel;
            ResumeLayout();
        }

        // Переводные строки перевести вызовом можно -> обновляются при смене языка.
        private void ApplyTexts()
        {
            Text        = Loc.T("dlg.modInfoTitle");
            _lblName.Text   = Loc.T("label.name");
            _lblDesc.Text   = Loc.T("label.description");
            _lblMin.Text    = Loc.T("label.minVersion");
            _lblMax.Text    = Loc.T("label.maxVersion");
            _lblFileId.Text = Loc.T("label.fileId");
            _bOk.Text       = Loc.T("btn.ok");
            _bCancel.Text   = Loc.T("btn.cancel");
        }

        private void Fill()
        {
            _name.Text = _info.Name;
            _desc.Text = _info.Description;
            _min.Text = _info.MinVersion;
            _max.Text = _info.MaxVersion;
            _fileId.Text = _info.FileId;
        }

        private void SaveAndClose()
        {
            // Only the name is required; the other fields may be saved as empty strings after
            // trimming.
            string name = _name.Text.Trim();
            if (name.Length == 0)
            {
                MessageBox.Show(this, Loc.T("msg.infoNameEmpty"), Loc.T("app.title"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                _name.Focus();
                return;
            }

            // The folder given to the constructor is assigned again right before saving, so
            // SaveInfo always gets the folder this dialog was opened for.
            _info.Directory = _modDir;
            _info.Name = name;
            _info.Description = _desc.Text.Trim();
            _info.MinVersion = _min.Text.Trim();
            _info.MaxVersion = _max.Text.Trim();
            _info.FileId = _fileId.Text.Trim();

            try
            {
                ModEditor.SaveInfo(_info);
                DialogResult = DialogResult.OK;
                Close();
            }
            catch (Exception ex)
            {
                // The file name and the exception message go to Loc.T as arguments; the entered
                // values stay in the form, so the user can save again.
                MessageBox.Show(this, Loc.T("msg.fileSaveFailed", "mod.info", ex.Message), Loc.T("app.title"), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
    }
}
