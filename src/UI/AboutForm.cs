/*
 * Modal about dialog that shows localized title, description, compatibility and thanks text
 * together with the version, the active protection summary and an author and build line. The
 * constructor builds the layout with empty controls first and fills in all texts afterwards. Its
 * four buttons open the license dialog, copy the plain-text license notice to the clipboard, open
 * the website, or close the form.
 */
using System.Drawing;
using System.Windows.Forms;
using TortaNor.Core;

namespace TortaNor.UI
{
    internal sealed class AboutForm : Form
    {
        private Label _title;
        private Label _subtitle;
        private Label _desc;
        private Label _compatTitle;
        private Label _compat;
        private Label _thanksTitle;
        private Label _thanks;
        private Label _prot;
        private Label _copy;
        private Button _bLicense;
        private Button _bCopy;
        private Button _bWebsite;
        private Button _bClose;

        public AboutForm()
        {
            // Order matters: ApplyTexts writes into the labels and buttons that BuildUi creates,
            // so calling it first would hit null fields.
            BuildUi();
            ApplyTexts();
        }

        private void BuildUi()
        {
            this.Font = UiKit.UiFont;
            UiKit.StyleForm(this);
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(580, 500);
            MinimumSize = new Size(520, 460);
            ShowInTaskbar = false;
            MaximizeBox = false;

            TableLayoutPanel root = new TableLayoutPanel();
            root.Dock = DockStyle.Fill;
            root.Padding = new Padding(16, 12, 16, 12);
            root.ColumnCount = 1;
            root.RowCount = 10;
            root.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
            root.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            root.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            root.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            root.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            root.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            root.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            root.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            root.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
            root.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            // A fixed 48-pixel strip for the buttons, whose panel adds 8 pixels of top padding.
            root.RowStyles.Add(new RowStyle(SizeType.Absolute, 48f));

            _title = new Label();
            // The title uses its own fixed font and size rather than UiKit.UiFont.
            _title.Font = new Font("Segoe UI", 15f, FontStyle.Bold, GraphicsUnit.Point);
            _title.AutoSize = true;
            _title.Margin = new Padding(3, 0, 3, 2);
            root.Controls.Add(_title, 0, 0);

            _subtitle = Wrapped();
            _subtitle.ForeColor = Theme.Muted;
            root.Controls.Add(_subtitle, 0, 1);

            _desc = Wrapped();
            root.Controls.Add(_desc, 0, 2);

            _compatTitle = BoldWrapped();
            root.Controls.Add(_compatTitle, 0, 3);
            _compat = Wrapped();
            root.Controls.Add(_compat, 0, 4);

            _thanksTitle = BoldWrapped();
            root.Controls.Add(_thanksTitle, 0, 5);
            _thanks = Wrapped();
            root.Controls.Add(_thanks, 0, 6);

            _prot = Wrapped();
            _prot.ForeColor = Theme.Muted;
            root.Controls.Add(_prot, 0, 7);

            _copy = Wrapped();
            _copy.ForeColor = Theme.Muted;
            root.Controls.Add(_copy, 0, 8);

            FlowLayoutPanel btns = new FlowLayoutPanel();
            btns.Dock = DockStyle.Fill;
            btns.FlowDirection = FlowDirection.LeftToRight;
            btns.Padding = new Padding(0, 8, 0, 0);

            // Buttons start with empty captions; ApplyTexts supplies the localized ones.
            _bLicense = UiKit.Button("");
            _bLicense.Font = new Font(UiKit.UiFont, FontStyle.Bold);
            // The license dialog is shown modally with this form as owner and disposed once it
            // closes.
            _bLicense.Click += delegate { using (LicenseForm frm = new LicenseForm()) { frm.ShowDialog(this); } };

            _bCopy = UiKit.Button("");
            _bCopy.Click += delegate { CopyNotice(); };

            _bWebsite = UiKit.Button("");
            _bWebsite.Click += delegate { UiKit.OpenUrl("http://www.quanolia.example"); };

            _bClose = UiKit.Button("");
            _bClose.Click += delegate { Close(); };
            btns.Controls.Add(_bLicense);
            btns.Controls.Add(_bCopy);
            btns.Controls.Add(_bWebsite);
            btns.Controls.Add(_bClose);
            root.Controls.Add(btns, 0, 9);

            Controls.Add(root);
            // Enter and Esc both close the dialog.
            AcceptButton = _bClose;
            CancelButton = _bClose;
        }

        private static Label Wrapped()
        {
            Label l = new Label();
            l.AutoSize = true;
            // 一行长句会把窗口顶得很宽（窗口跟文字走），必须在这里截定宽度、让文字转行。
            l.MaximumSize = new Size(540, 0);
            l.Margin = new Padding(3, 2, 3, 6);
            return l;
        }

        private static Label BoldWrapped()
        {
            // Keeps Wrapped's width cap and auto-size but swaps in a bold font and more space
            // above, so each heading sits apart from the body before it.
            Label l = Wrapped();
            l.Font = new Font(UiKit.UiFont, FontStyle.Bold);
            l.Margin = new Padding(3, 6, 3, 2);
            return l;
        }

        private void ApplyTexts()
        {
            Text = Loc.T("dlg.aboutTitle");
            _title.Text = Loc.T("app.title");
            // The version is appended to the localized subtitle after a middle-dot separator.
            _subtitle.Text = Loc.T("app.subtitle") + "  ·  " + AppInfo.VersionString;
            _desc.Text = Loc.T("about.description");
            _compatTitle.Text = Loc.T("about.compatibility");
            _compat.Text = Loc.T("about.compatBody");
            _thanksTitle.Text = Loc.T("about.thanksTitle");
            _thanks.Text = Loc.T("about.thanks");
            // The protection summary is read once, when the form is opened.
            _prot.Text = Loc.T("about.protectionLabel") + ": " + Protection.ActiveSummary();
            // Only the "author" and "build" labels are localized; the rest of this line is fixed
            // text.
            _copy.Text = Loc.T("about.author") + ": quanolia   ·   " + Loc.T("about.build") + ": 1.0.0.0   ·   Copyright © quanolia";
            _bLicense.Text = Loc.T("about.licenseButton");
            _bCopy.Text = Loc.T("btn.copyLicense");
            _bWebsite.Text = Loc.T("about.website");
            _bClose.Text = Loc.T("btn.close");
        }

        /// <summary>
        /// Any exception from setting the clipboard or showing the message is caught and shown as
        /// an error box instead of escaping the click handler.
        /// </summary>
        private void CopyNotice()
        {
            try
            {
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
