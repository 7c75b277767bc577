/*
 * Hosts the stuff editor control in a sized, centred modal dialog and, once the dialog is first
 * shown, asks it to select the given file; Edit creates, shows and disposes that dialog in one
 * call.
 */
using System.Drawing;
using System.Windows.Forms;
using TortaNor.Core;

namespace TortaNor.UI
{
    /// <summary>The per-.stuff editor in a box of its own</summary>
    internal sealed class StuffEditorForm : Form
    {
        private readonly StuffEditorControl _editor;

        public StuffEditorForm(MainContext ctx, string filePath)
        {
            Text = Loc.T("stuff.editorTitle");
            Font = UiKit.UiFont;
            UiKit.StyleForm(this);
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(980, 660);
            MinimumSize = new Size(720, 500);
            ShowInTaskbar = false;
            ShowIcon = false;

            _editor = new StuffEditorControl(ctx);
            _editor.Dock = DockStyle.Fill;
            Controls.Add(_editor);

            // The path is captured here but applied in Shown, after the control is on screen; a
            // null or empty path simply skips SelectFile.
            string path = filePath ?? "";
            Shown += delegate
            {
                if (path.Length > 0) _editor.SelectFile(path);
            };
        }

        public static void Edit(IWin32Window owner, MainContext ctx, string filePath)
        {
            using (StuffEditorForm f = new StuffEditorForm(ctx, filePath))
                f.ShowDialog(owner);
        }
    }
}
