/*
 * Shows and edits one vehicle's brace-delimited block inside an inc file in the mod's
 * resource/set/interaction_entity folder, with the file name taken from
 * Secrets.S(Secrets.IncFileName). SetModel stores the model and calls Reload. Reload reads the
 * file, finds the block whose quoted name is the model name plus " tank", and records where that
 * block starts and how long it is. SaveInc re-reads the file and either writes the edited text
 * over those recorded offsets or appends it as a new block. It then calls Reload so the offsets
 * match the file just written.
 */
using System;
using System.IO;
using System.Windows.Forms;
using TortaNor.Core;

namespace TortaNor.UI
{
    // 标签：车辆.inc块。在mod的 resource/set/interaction_entity 的 inc 文件（Secrets.S(IncFileName)）里
    // 直接编辑并保存本车辆的块
    internal sealed class IncTabControl : UserControl
    {
        private readonly MainContext _ctx;
        private ModelEntry _model;
        private TextBox _text;
        private Label _hint;
        private Button _bSave, _bReload, _bFolder;
        /// <summary>
        /// _blockStart is -1 when no block was found; _blockLength is then 0 and SaveInc appends
        /// instead of replacing. Only Reload sets both values.
        /// </summary>
        private int _blockStart = -1, _blockLength;
        /// <summary>
        /// Stays empty until Reload or SaveInc builds the path. SaveInc checks for the empty string
        /// and builds the path itself.
        /// </summary>
        private string _incPath = "";

        public IncTabControl(MainContext ctx)
        {
            _ctx = ctx;
            BuildUi();
            ApplyTexts();
            Loc.Changed += OnLocChanged;
        }

        private void OnLocChanged(object sender, EventArgs e)
        {
            ApplyTexts();
        }

        protected override void Dispose(bool disposing)
        {
            // Loc.Changed is static, so unsubscribing here stops Loc from holding on to this
            // control after disposal.
            if (disposing) Loc.Changed -= OnLocChanged;
            base.Dispose(disposing);
        }

        private void BuildUi()
        {
            SuspendLayout();
            Dock = DockStyle.Fill;
            Padding = new Padding(2);
            var layout = new TableLayoutPanel();
            layout.Dock = DockStyle.Fill;
            layout.ColumnCount = 1;
            layout.RowCount = 3;
            // Row 0 takes all leftover height for the editor; the hint row and the button row size
            // to their content.
            layout.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
            layout.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            layout.RowStyles.Add(new RowStyle(SizeType.AutoSize));

            _text = new TextBox();
            _text.Dock = DockStyle.Fill;
            _text.Multiline = true;
            _text.ScrollBars = ScrollBars.Both;
            _text.WordWrap = false;
            _text.AcceptsReturn = true;
            _text.AcceptsTab = true;
            _text.Font = UiKit.MonoFont;
            layout.Controls.Add(_text, 0, 0);

            _hint = new Label();
            _hint.AutoSize = false;
            _hint.Dock = DockStyle.Fill;
            _hint.Height = 20;
            _hint.ForeColor = Theme.Muted;
            layout.Controls.Add(_hint, 0, 1);

            var bar = new FlowLayoutPanel();
            bar.Dock = DockStyle.Fill;
            bar.AutoSize = true;
            bar.WrapContents = false;
            _bSave = UiKit.Button("");
            _bSave.Click += delegate { SaveInc(); };
            _bReload = UiKit.Button("");
            _bReload.Click += delegate { Reload(); };
            _bFolder = UiKit.Button("");
            _bFolder.Click += delegate
            {
                // Opens the mod's interaction_entity folder only if it already exists; nothing is
                // created here.
                string dir = Path.Combine(_ctx.ModDir, "resource" + Path.DirectorySeparatorChar + "set" + Path.DirectorySeparatorChar + "interaction_entity");
                if (Directory.Exists(dir)) GameLauncher.OpenFolder(dir);
            };
            bar.Controls.Add(_bSave);
            bar.Controls.Add(_bReload);
            bar.Controls.Add(_bFolder);
            layout.Controls.Add(bar, 0, 2);

            Controls.Add(layout);
            ResumeLayout();
        }

        private void ApplyTexts()
        {
            _bSave.Text = Loc.T("btn.saveInc");
            _bReload.Text = Loc.T("btn.reload");
            _bFolder.Text = Loc.T("btn.openFolder");
            // Once a model is loaded, the hint holds the path or new-block text set by Reload. It
            // is relocalized here only while no model is set.
            if (_model == null) _hint.Text = Loc.T("inc.hint");
        }

        public void SetModel(ModelEntry model)
        {
            _model = model;
            Reload();
        }

        public void Reload()
        {
            // Offsets are reset first, so a failed lookup below never leaves old offsets for
            // SaveInc to splice into.
            _text.Text = "";
            _blockStart = -1;
            _blockLength = 0;
            if (_model == null || _ctx.ModDir.Length == 0)
            {
                _hint.Text = Loc.T("inc.hint");
                return;
            }
            // 只认mod目录下的那份（不覆盖游戏的同名 inc）
            _incPath = Path.Combine(_ctx.ModDir, "resource" + Path.DirectorySeparatorChar + "set" + Path.DirectorySeparatorChar + "interaction_entity" + Path.DirectorySeparatorChar + Secrets.S(Secrets.IncFileName));
            string text = "";
            if (File.Exists(_incPath))
            {
                // A read error is swallowed and leaves text empty, which falls through to the
                // new-block stub.
                try { text = ByteUtil.ToAnsi(File.ReadAllBytes(_incPath)); }
                catch { }
            }
            // For a model named T34 the marker is "T34 tank" including its double quotes. It is
            // matched ignoring case, at its first occurrence.
            string marker = "\"" + _model.Name + " tank\"";
            int nameIdx = text.IndexOf(marker, StringComparison.OrdinalIgnoreCase);
            if (nameIdx >= 0)
            {
                // The block start is the nearest '{' before the name, so the name must sit after
                // the opening brace of its own block.
                int open = text.LastIndexOf('{', nameIdx);
                if (open >= 0)
                {
                    int end = BlockEnd(text, open);
                    // BlockEnd returns -1 for an unclosed block, which fails this test and drops
                    // to the stub.
                    if (end > open)
                    {
                        _blockStart = open;
                        _blockLength = end - open;
                        _text.Text = text.Substring(open, _blockLength);
                        _hint.Text = _incPath;
                        return;
                    }
                }
            }
            // When no block is found, the editor gets a stub with the name line and an empty body,
            // which SaveInc will append.
            _text.Text = "{\"" + _model.Name + " tank\"\r\n\r\n}";
            _hint.Text = Loc.T("inc.newBlock", _incPath);
        }

        private void SaveInc()
        {
            if (_model == null || _ctx.ModDir.Length == 0) return;
            if (_incPath.Length == 0)
                _incPath = Path.Combine(_ctx.ModDir, "resource" + Path.DirectorySeparatorChar + "set" + Path.DirectorySeparatorChar + "interaction_entity" + Path.DirectorySeparatorChar + Secrets.S(Secrets.IncFileName));
            string text = "";
            if (File.Exists(_incPath))
            {
                try { text = ByteUtil.ToAnsi(File.ReadAllBytes(_incPath)); }
                catch (Exception ex)
                {
                    MessageBox.Show(this, Loc.T("msg.fileSaveFailed", Path.GetFileName(_incPath), ex.Message), Loc.T("app.title"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
            }
            // Surrounding whitespace is trimmed, and an empty editor saves nothing.
            string block = _text.Text.Trim();
            if (block.Length == 0) return;
            string result;
            // The recorded offsets are applied to the freshly read text. If the file is now
            // shorter than the recorded range, the block is appended instead.
            if (_blockStart >= 0 && _blockStart + _blockLength <= text.Length)
            {
                result = text.Substring(0, _blockStart) + block + text.Substring(_blockStart + _blockLength);
            }
            else
            {
                // Appending keeps the file's line endings: CRLF if the file has any or is empty,
                // otherwise LF. For example "A\n" becomes "A\n\n" + block + "\n", and an empty
                // file becomes just the block.
                string sep = text.IndexOf("\r\n", StringComparison.Ordinal) >= 0 || text.Length == 0 ? "\r\n" : "\n";
                result = text.Length == 0 ? block : text.TrimEnd() + sep + sep + block + sep;
            }
            try
            {
                // Creates the interaction_entity folder chain when the mod does not have it yet.
                Directory.CreateDirectory(Path.GetDirectoryName(_incPath));
                File.WriteAllBytes(_incPath, ByteUtil.FromAnsi(result));
                _ctx.Status(Loc.T("msg.fileSaved", Path.GetFileName(_incPath)));
                // Reload finds the block again, so the next save uses offsets taken from the file
                // just written.
                Reload();
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, Loc.T("msg.fileSaveFailed", Path.GetFileName(_incPath), ex.Message), Loc.T("app.title"), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        // 引号敏感的块配对（块名本身可含引号、可含括号）
        private static int BlockEnd(string text, int openBrace)
        {
            // Scans from the opening brace and counts braces outside double quotes. It returns the
            // index just past the brace that brings depth back to 0, or -1 if the text ends first.
            // For {"a{b" {x}} the brace inside the quotes is skipped, depth goes 1, 2, 1, 0, and
            // the result is 11.
            int depth = 0;
            bool inQuote = false;
            for (int i = openBrace; i < text.Length; i++)
            {
                char c = text[i];
                if (c == '"') inQuote = !inQuote;
                else if (!inQuote)
                {
                    if (c == '{') depth++;
                    else if (c == '}') { depth--; if (depth == 0) return i + 1; }
                }
            }
            return -1;
        }
    }
}
