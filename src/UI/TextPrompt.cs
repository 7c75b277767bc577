/*
 * Shows a fixed-size modal dialog with a label, one text box seeded with initial, and OK and
 * Cancel buttons. It returns true with the box's text in value only when the dialog is closed with
 * OK; otherwise it returns false and value stays empty.
 */
using System.Drawing;
using System.Windows.Forms;
using TortaNor.Core;

namespace TortaNor.UI
{
    // 单行输入弹窗
    internal static class TextPrompt
    {
        public static bool Ask(IWin32Window owner, string title, string label, string initial, out string value)
        {
            value = "";
            using (var f = new Form())
            {
                f.Text = title;
                f.Font = UiKit.UiFont;
                f.FormBorderStyle = FormBorderStyle.FixedDialog;
                f.StartPosition = FormStartPosition.CenterParent;
                f.MinimizeBox = false;
                f.MaximizeBox = false;
                f.ShowInTaskbar = false;
                f.ClientSize = new Size(440, 150);
                var lbl = new Label();
                lbl.Text = label;
                lbl.AutoSize = false;
                lbl.SetBounds(12, 14, 416, 20);
                var tb = new TextBox();
                tb.Text = initial;
                tb.SetBounds(12, 40, 416, 23);
                var ok = UiKit.Button(Loc.T("btn.ok"));
                ok.SetBounds(258, 96, 80, 28);
                // Setting DialogResult makes the button close the modal form with that result.
                // AcceptButton and CancelButton map Enter and Esc to the two buttons.
                ok.DialogResult = DialogResult.OK;
                var cancel = UiKit.Button(Loc.T("btn.cancel"));
                cancel.SetBounds(344, 96, 80, 28);
                cancel.DialogResult = DialogResult.Cancel;
                f.Controls.Add(lbl);
                f.Controls.Add(tb);
                f.Controls.Add(ok);
                f.Controls.Add(cancel);
                f.AcceptButton = ok;
                f.CancelButton = cancel;
                // Focus and select-all run once the form is shown, so typing replaces the initial
                // text.
                f.Shown += delegate { tb.Focus(); tb.SelectAll(); };
                if (f.ShowDialog(owner) != DialogResult.OK) return false;
                // The text is returned exactly as typed, without trimming.
                value = tb.Text;
                return true;
            }
        }
    }
}
