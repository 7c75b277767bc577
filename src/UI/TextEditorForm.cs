/*
 * Shows a modal editor for one text file. Edit checks that the path exists, reads it through
 * ModEditor.ReadText, rejects binary content and opens the form on the resulting TextDocument. The
 * whole file sits in one multiline TextBox. Find, replace and replace all work only on that text,
 * with case-insensitive matching, and nothing reaches the file until Save passes the text back to
 * ModEditor.WriteText with the same document. A _dirty flag set by edits drives the asterisk in
 * the status line and the discard prompt on closing; _loading stops the initial load from setting
 * it.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using TortaNor.Core;

namespace TortaNor.UI
{
    /// <summary>
    /// The built-in editor for one text file (.def / .mdl): find up / down with wrap-around,
    /// replace and replace all. It reads and saves through ModEditor.ReadText / WriteText, so the
    /// file keeps its encoding and BOM.
    /// </summary>
    internal sealed class TextEditorForm : Form
    {
        /// <summary>
        /// Find, replace-one and replace-all all use this setting, so they agree on what counts as
        /// a match.
        /// </summary>
        private const StringComparison Comparison = StringComparison.OrdinalIgnoreCase;

        private readonly TextDocument _doc;
        private TextBox _text, _find, _replace;
        private Label _lblFind, _lblReplace, _status;
        private Button _bPrev, _bNext, _bReplace, _bReplaceAll, _bSave, _bClose;
        /// <summary>
        /// _loading masks the TextChanged fired while loading; _dirty marks edits not yet saved.
        /// </summary>
        private bool _loading, _dirty;

        internal TextEditorForm(TextDocument doc)
        {
            _doc = doc;
            BuildUi();
            ApplyTexts();
            // Without this guard, the assignment on the next line would fire TextChanged and mark
            // the freshly opened file as changed.
            _loading = true;
            _text.Text = doc.Text;
            _loading = false;
            // Leaves the caret at the start with nothing selected.
            _text.Select(0, 0);
            UpdateStatus();
        }

        /// <summary>Opens <paramref name="path"/> in the editor, modal to <paramref name="owner"/>.</summary>
        public static void Edit(IWin32Window owner, string path)
        {
            // A null, empty or missing path shows a warning; the null path becomes an empty string
            // for the message.
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
            {
                MessageBox.Show(owner, Loc.T("msg.fileMissing", path ?? ""), Loc.T("dlg.textEditor"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            TextDocument doc = ModEditor.ReadText(path);
            if (doc.IsBinary)
            {
                MessageBox.Show(owner, Loc.T("msg.binaryFile"), Loc.T("dlg.textEditor"), MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            // The form is disposed as soon as the modal dialog returns.
            using (TextEditorForm f = new TextEditorForm(doc))
                f.ShowDialog(owner);
        }

        private void BuildUi()
        {
            Font = UiKit.UiFont;
            UiKit.StyleForm(this);
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(900, 620);
            MinimumSize = new Size(640, 400);
            ShowInTaskbar = false;

            var layout = new TableLayoutPanel { Dock = DockStyle.Fill, Padding = new Padding(8), ColumnCount = 1, RowCount = 4 };
            // The rows are the find bar, the stretching text area, the status line and the
            // fixed-height button bar.
            layout.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            layout.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
            layout.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            layout.RowStyles.Add(new RowStyle(SizeType.Absolute, 44f));

            // find and replace
            var find = new FlowLayoutPanel { Dock = DockStyle.Fill, AutoSize = true, WrapContents = true };
            _lblFind = UiKit.FieldLabel("");
            _find = UiKit.TextBox("", false); _find.Width = 170;
            // Enter in the find box searches forward. SuppressKeyPress keeps the key from reaching
            // the box.
            _find.KeyDown += delegate(object s, KeyEventArgs e) { if (e.KeyCode == Keys.Return) { FindNext(true); e.SuppressKeyPress = true; } };
            _bPrev = UiKit.Button(""); _bPrev.Click += delegate { FindNext(false); };
            _bNext = UiKit.Button(""); _bNext.Click += delegate { FindNext(true); };
            _lblReplace = UiKit.FieldLabel("");
            _replace = UiKit.TextBox("", false); _replace.Width = 170;
            _bReplace = UiKit.Button(""); _bReplace.Click += delegate { ReplaceOne(); };
            _bReplaceAll = UiKit.Button(""); _bReplaceAll.Click += delegate { ReplaceAll(); };
            find.Controls.Add(_lblFind); find.Controls.Add(_find); find.Controls.Add(_bPrev); find.Controls.Add(_bNext);
            find.Controls.Add(_lblReplace); find.Controls.Add(_replace); find.Controls.Add(_bReplace); find.Controls.Add(_bReplaceAll);
            layout.Controls.Add(find, 0, 0);

            // MaxLength 0 lifts the TextBox's default length limit, and WordWrap off keeps long
            // lines intact with a horizontal scroll bar.
            _text = new TextBox
            {
                Multiline = true,
                ScrollBars = ScrollBars.Both,
                WordWrap = false,
                AcceptsTab = true,
                AcceptsReturn = true,
                MaxLength = 0,
                Dock = DockStyle.Fill,
                Font = UiKit.MonoFont,
                BorderStyle = BorderStyle.FixedSingle
            };
            // This also fires for ReplaceOne and ReplaceAll, so replacements mark the file as
            // changed too.
            _text.TextChanged += delegate { if (!_loading) { _dirty = true; UpdateStatus(); } };
            layout.Controls.Add(_text, 0, 1);

            _status = UiKit.Label("");
            _status.ForeColor = Theme.Muted;
            layout.Controls.Add(_status, 0, 2);

            var buttons = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.RightToLeft, Padding = new Padding(0, 6, 0, 0) };
            _bClose = UiKit.Button(""); _bClose.Click += delegate { Close(); };
            _bSave = UiKit.Button(""); _bSave.Click += delegate { Save(); };
            // With RightToLeft, Close is rightmost and Save sits to its left.
            buttons.Controls.Add(_bClose); buttons.Controls.Add(_bSave);
            layout.Controls.Add(buttons, 0, 3);

            Controls.Add(layout);
            // Escape closes through OnFormClosing, so unsaved changes still bring up the prompt.
            CancelButton = _bClose;
        }

        private void ApplyTexts()
        {
            Text = Loc.T("dlg.textEditor") + " — " + Path.GetFileName(_doc.Path);
            _lblFind.Text = Loc.T("editor.find");
            _lblReplace.Text = Loc.T("editor.replaceWith");
            _bPrev.Text = Loc.T("editor.findPrev");
            _bNext.Text = Loc.T("editor.findNext");
            _bReplace.Text = Loc.T("editor.replace");
            _bReplaceAll.Text = Loc.T("editor.replaceAll");
            _bSave.Text = Loc.T("btn.save");
            _bClose.Text = Loc.T("btn.close");
        }

        private void UpdateStatus()
        {
            _status.Text = _doc.Path + "   " + _doc.EncodingName + "   "
                + Loc.T("editor.lines", _text.Lines.Length) + (_dirty ? "   *" : "");
        }

        internal void FindNext(bool forward)
        {
            string needle = _find.Text;
            if (needle.Length == 0) return;
            // The search starts from the current selection. A negative result means no match: the
            // form beeps and the selection stays as it was.
            int at = ExtPage.FindFrom(_text.Text, needle, _text.SelectionStart, _text.SelectionLength, forward, Comparison);
            if (at < 0) { UiKit.Beep(); return; }
            _text.Select(at, needle.Length);
            _text.ScrollToCaret();
        }

        // The selection is replaced only when it is the text searched for; then the next match is selected.
        internal void ReplaceOne()
        {
            string needle = _find.Text;
            if (needle.Length == 0) return;
            // After SelectedText is replaced, the caret sits after the inserted text, so FindNext
            // continues from there. If the selection did not match, this simply finds the next
            // occurrence.
            if (string.Equals(_text.SelectedText, needle, Comparison)) _text.SelectedText = _replace.Text;
            FindNext(true);
        }

        internal void ReplaceAll()
        {
            string needle = _find.Text;
            if (needle.Length == 0) return;
            int count;
            // ReplaceEvery returns the new text and reports the number of replacements in count.
            string result = ExtPage.ReplaceEvery(_text.Text, needle, _replace.Text, Comparison, out count);
            if (count == 0) { UiKit.Beep(); return; }
            // A single assignment applies every replacement as one change, and TextChanged then
            // marks the file as changed.
            _text.Text = result;
        }

        internal bool Save()
        {
            try
            {
                // Passing the original document lets WriteText write back with that document's
                // encoding.
                ModEditor.WriteText(_doc, _text.Text);
                // The changed flag is cleared only after a successful write; on failure, the close
                // prompt still applies.
                _dirty = false;
                UpdateStatus();
                return true;
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, Loc.T("msg.fileSaveFailed", Path.GetFileName(_doc.Path), ex.Message), Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // The default button is No, so pressing Enter keeps the changes; closing goes ahead
            // only on Yes.
            if (_dirty && MessageBox.Show(this, Loc.T("msg.discardChanges", Path.GetFileName(_doc.Path)), Text,
                    MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) != DialogResult.Yes)
                e.Cancel = true;
            base.OnFormClosing(e);
        }
    }
}
