/*
 * Shows a dialog listing every entry of LicenseCatalog.InUse with columns for component, licence
 * and role, framed by localised explanation labels. Each row keeps its LicenseItem in Tag, so the
 * selection handlers get the entry back. The Open button and a double-click both go through
 * OpenSelected, which ignores entries with an empty Url. Copy puts LicenseCatalog.ToPlainText on
 * the clipboard and shows either a confirmation or the exception message. Texts are set once, when
 * the dialog is constructed.
 */
using System.Drawing;
using System.Windows.Forms;
using TortaNor.Core;

namespace TortaNor.UI
{
    /// <summary>
    /// Third-party components and their licences (LicenseCatalog.InUse). Double-clicking an
    /// entry opens its page in the browser; Copy puts the whole notice on the clipboard.
    /// </summary>
    internal sealed class LicenseForm : Form
    {
        private Label _header;
        private Label _intro;
        private Label _keptHeader;
        private Label _keptIntro;
        private Label _obligationHeader;
        private Label _obligation;
        private Label _hint;
        private ListView _list;
        private Button _bOpen;
        private Button _bCopy;
        private Button _bClose;

        public LicenseForm()
        {
            // The order matters. ApplyTexts needs the controls that BuildUi creates, and Fill ends
            // with UpdateButtons, which reads _bOpen and the list.
            BuildUi();
            ApplyTexts();
            Fill();
        }

        private void BuildUi()
        {
            Font = UiKit.UiFont;
            UiKit.StyleForm(this);
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(760, 500);
            MinimumSize = new Size(600, 420);
            ShowInTaskbar = false;
            MaximizeBox = false;

            TableLayoutPanel root = new TableLayoutPanel();
            root.Dock = DockStyle.Fill;
            root.Padding = new Padding(12, 10, 12, 8);
            root.ColumnCount = 1;
            // The nine rows are four auto-sized rows for the header and intros, the list row
            // taking all remaining height, three more auto-sized rows for the hint and obligation
            // text, and a fixed 46-pixel button bar.
            root.RowCount = 9;
            root.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
            for (int i = 0; i < 4; i++) root.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            root.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
            for (int i = 0; i < 3; i++) root.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            root.RowStyles.Add(new RowStyle(SizeType.Absolute, 46f));

            _header = UiKit.Label("");
            _header.Font = UiKit.TitleFont;
            root.Controls.Add(_header, 0, 0);

            _intro = Wrapped();
            _intro.ForeColor = Theme.Muted;
            root.Controls.Add(_intro, 0, 1);

            _keptHeader = Wrapped();
            _keptHeader.Font = new Font(UiKit.UiFont, FontStyle.Bold);
            root.Controls.Add(_keptHeader, 0, 2);

            _keptIntro = Wrapped();
            _keptIntro.ForeColor = Theme.Muted;
            root.Controls.Add(_keptIntro, 0, 3);

            _list = new ListView();
            _list.Dock = DockStyle.Fill;
            _list.View = View.Details;
            _list.FullRowSelect = true;
            _list.HideSelection = false;
            _list.MultiSelect = false;
            _list.Columns.Add("", 220);
            _list.Columns.Add("", 240);
            _list.Columns.Add("", 260);
            UiKit.StyleList(_list);
            _list.DoubleClick += delegate { OpenSelected(); };
            _list.SelectedIndexChanged += delegate { UpdateButtons(); };
            root.Controls.Add(_list, 0, 4);

            _hint = Wrapped();
            _hint.ForeColor = Theme.Muted;
            root.Controls.Add(_hint, 0, 5);

            _obligationHeader = Wrapped();
            _obligationHeader.Font = new Font(UiKit.UiFont, FontStyle.Bold);
            root.Controls.Add(_obligationHeader, 0, 6);

            _obligation = Wrapped();
            root.Controls.Add(_obligation, 0, 7);

            FlowLayoutPanel btns = new FlowLayoutPanel();
            btns.Dock = DockStyle.Fill;
            // With right-to-left flow, Close, the first control added, sits at the right edge,
            // followed by Copy and then Open.
            btns.FlowDirection = FlowDirection.RightToLeft;
            _bClose = UiKit.Button("");
            _bClose.Click += delegate { Close(); };
            _bCopy = UiKit.Button("");
            _bCopy.Click += delegate { CopyNotice(); };
            _bOpen = UiKit.Button("");
            _bOpen.Click += delegate { OpenSelected(); };
            btns.Controls.Add(_bClose);
            btns.Controls.Add(_bCopy);
            btns.Controls.Add(_bOpen);
            root.Controls.Add(btns, 0, 8);

            Controls.Add(root);
            // Both Enter and Esc close the dialog.
            AcceptButton = _bClose;
            CancelButton = _bClose;
        }

        private static Label Wrapped()
        {
            Label l = UiKit.Label("");
            l.AutoSize = true;
            // A height of 0 leaves the height unlimited. The 730-pixel width makes long texts wrap
            // at that width.
            l.MaximumSize = new Size(730, 0);
            l.Margin = new Padding(3, 2, 3, 4);
            return l;
        }

        private void ApplyTexts()
        {
            Text = Loc.T("dlg.licensesTitle");
            _header.Text = Loc.T("lic.header");
            _intro.Text = Loc.T("lic.intro");
            _keptHeader.Text = Loc.T("lic.keptHeader");
            _keptIntro.Text = Loc.T("lic.keptIntro");
            _list.Columns[0].Text = Loc.T("lic.colComponent");
            _list.Columns[1].Text = Loc.T("lic.colLicense");
            _list.Columns[2].Text = Loc.T("lic.colRole");
            _hint.Text = Loc.T("lic.clickHint");
            _obligationHeader.Text = Loc.T("lic.obligationHeader");
            _obligation.Text = Loc.T("lic.obligationIntro") + "\r\n" + Loc.T("lic.gameAssets") + ": " + Loc.T("lic.gameAssetsNote");
            _bOpen.Text = Loc.T("btn.openLink");
            _bCopy.Text = Loc.T("btn.copyLicense");
            _bClose.Text = Loc.T("btn.close");
        }

        private void Fill()
        {
            _list.BeginUpdate();
            try
            {
                foreach (LicenseItem it in LicenseCatalog.InUse)
                {
                    ListViewItem row = new ListViewItem(it.Component);
                    row.SubItems.Add(it.License);
                    row.SubItems.Add(it.Role);
                    row.Tag = it;
                    // The tooltip shows the entry's page address, or a localised note when the
                    // entry has no Url.
                    row.ToolTipText = it.Url.Length > 0 ? it.Url : Loc.T("lic.ourImplementation");
                    _list.Items.Add(row);
                }
            }
            finally { _list.EndUpdate(); }
            // Without this flag the ToolTipText set on each row would not be shown.
            _list.ShowItemToolTips = true;
            UpdateButtons();
        }

        private LicenseItem Selected()
        {
            // The as cast gives null for a row whose Tag is not a LicenseItem, so callers only
            // need to check for null.
            return _list.SelectedItems.Count == 0 ? null : _list.SelectedItems[0].Tag as LicenseItem;
        }

        private void UpdateButtons()
        {
            LicenseItem it = Selected();
            // Open is disabled both with no selection and for an entry that has no page.
            _bOpen.Enabled = it != null && it.Url.Length > 0;
        }

        // An entry without a page (the tool itself) opens nothing.
        private void OpenSelected()
        {
            LicenseItem it = Selected();
            if (it != null && it.Url.Length > 0) UiKit.OpenUrl(it.Url);
        }

        private void CopyNotice()
        {
            try
            {
                // Clipboard.SetText throws when the clipboard cannot be set. The catch shows that
                // failure in a message box instead of letting it escape the click handler.
                Clipboard.SetText(LicenseCatalog.ToPlainText());
                MessageBox.Show(this, Loc.T("msg.copyDone"), Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (System.Exception ex)
            {
                MessageBox.Show(this, ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
    }
}
