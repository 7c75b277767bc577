/*
 * Provides a tab for editing a mod's text files: a drop-down lists the mod's text files, a
 * multiline box shows the chosen file, and search, replace, insert, delete and save buttons act on
 * that box. RefreshFiles fills the list and LoadFile reads the selected file through ModEditor
 * into a TextDocument. SaveFile writes the box back through ModEditor. The _loading flag is raised
 * while code changes the list or the box, so those changes neither reload the file nor mark it
 * edited. _dirty tracks unsaved edits, and ConfirmDiscard asks before any reload or file switch
 * would drop them.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using TortaNor.Core;

namespace TortaNor.UI
{
    // Редактор текстовых файлов мода.
    // Файл выбирается из выпадающего списка, правится текстовым полем и сохраняется.
    internal sealed class ExtPage : UserControl
    {
        readonly MainContext _ctx;
        ComboBox _fileCombo; TextBox _find, _replace, _text;
        CheckBox _matchCase;
        Button _bReload, _bReplaceAll, _bPrev, _bNext, _bApply, _bInsert, _bDelete, _bSave;
        Label _lblFind, _lblReplace, _status;

        TextDocument _doc;
        /// <summary>
        /// _loading suppresses the SelectedIndexChanged and TextChanged reactions while code fills
        /// the combo or the box. _dirty is set by any user edit and cleared on load or a successful
        /// save. _stale records a context change that arrived while the tab was hidden.
        /// </summary>
        bool _loading, _dirty, _stale;
        /// <summary>
        /// An empty string means no file is loaded. Comparisons against list entries ignore case.
        /// </summary>
        string _path = "";

        // Запись выпадающего списка: имя для показа и полный путь
        sealed class FileChoice
        {
            public string Relative = "", FullPath = "";
            /// <summary>
            /// The ComboBox calls ToString for display, so each entry shows its relative path.
            /// </summary>
            public override string ToString() { return Relative; }
        }

        public ExtPage(MainContext ctx)
        {
            // BuildUi must run before ApplyTexts, which writes into the controls it creates. The
            // constructor lists no files; the list is first filled by a context change or the
            // Reload button.
            _ctx = ctx;
            BuildUi();
            ApplyTexts();
            Loc.Changed += OnLocChanged;
            _ctx.Changed += OnCtxChanged;
        }
        void OnLocChanged(object sender, EventArgs e)
        {
            // Status is rebuilt as well because the status line is composed from the current file
            // name, encoding name and dirty mark.
            ApplyTexts();
            UpdateStatus();
        }
        // Скрытая вкладка свои события откладывает: перечитывание файлов с диска нужно
        // только тогда, когда вкладка реально показана.
        void OnCtxChanged(object sender, EventArgs e)
        {
            if (!Visible) { _stale = true; return; }
            _stale = false; RefreshFiles();
        }
        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            // Catches up on a context change that OnCtxChanged deferred while the tab was hidden.
            if (Visible && _stale) { _stale = false; RefreshFiles(); }
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Unsubscribing removes the references these events hold to this control, so a
                // disposed page no longer gets called.
                Loc.Changed -= OnLocChanged;
                _ctx.Changed -= OnCtxChanged;
            }
            base.Dispose(disposing);
        }

        #region UI
        void BuildUi()
        {
            SuspendLayout();
            Dock = DockStyle.Fill;
            Padding = new Padding(6);

            TableLayoutPanel main = new TableLayoutPanel();
            main.Dock = DockStyle.Fill;
            main.ColumnCount = 1; main.RowCount = 4;
            main.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            main.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            // The editor row takes all height left after the three auto-sized rows.
            main.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
            main.RowStyles.Add(new RowStyle(SizeType.AutoSize));

            // Строка выбора файла
            FlowLayoutPanel pick = new FlowLayoutPanel();
            pick.Dock = DockStyle.Fill; pick.AutoSize = true; pick.WrapContents = true;
            _fileCombo = new ThemedComboBox();
            _fileCombo.DropDownStyle = ComboBoxStyle.DropDownList;
            _fileCombo.Width = 480;
            // This also fires when RefreshFiles or OnFileChanged set SelectedIndex themselves,
            // which is why OnFileChanged checks _loading first.
            _fileCombo.SelectedIndexChanged += delegate { OnFileChanged(); };
            _bReload = UiKit.Button(""); _bReload.Click += delegate
            {
                // Reload clears the ModEditor file cache and then lists again, and RefreshFiles
                // still offers to save unsaved edits first.
                ModEditor.InvalidateFileCache();
                RefreshFiles();
            };
            pick.Controls.Add(_fileCombo);
            pick.Controls.Add(_bReload);
            main.Controls.Add(pick, 0, 0);

            // Строка поиска и замены
            FlowLayoutPanel find = new FlowLayoutPanel();
            find.Dock = DockStyle.Fill; find.AutoSize = true; find.WrapContents = true;
            _lblFind = UiKit.Label("");
            _find = UiKit.TextBox("", false); _find.Width = 150;
            _find.KeyDown += delegate(object s, KeyEventArgs e)
            {
                // Enter in the search box behaves like Find Next.
                if (e.KeyCode == Keys.Return) FindNext(true);
            };
            _bPrev = UiKit.Button(""); _bPrev.Click += delegate { FindNext(false); };
            _bNext = UiKit.Button(""); _bNext.Click += delegate { FindNext(true); };
            _lblReplace = UiKit.Label("");
            _replace = UiKit.TextBox("", false); _replace.Width = 150;
            _bReplaceAll = UiKit.Button(""); _bReplaceAll.Click += delegate { ReplaceAll(); };
            _matchCase = new CheckBox(); _matchCase.AutoSize = true;
            _matchCase.Margin = new Padding(8, 6, 8, 4);
            find.Controls.Add(_lblFind);
            find.Controls.Add(_find);
            find.Controls.Add(_bPrev);
            find.Controls.Add(_bNext);
            find.Controls.Add(_lblReplace);
            find.Controls.Add(_replace);
            find.Controls.Add(_bReplaceAll);
            find.Controls.Add(_matchCase);
            main.Controls.Add(find, 0, 1);

            // Само содержимое
            _text = new TextBox();
            _text.Multiline = true;
            _text.ScrollBars = ScrollBars.Both;
            _text.WordWrap = false;
            // AcceptsTab lets Tab insert a tab character instead of moving focus.
            _text.AcceptsTab = true;
            _text.Dock = DockStyle.Fill;
            _text.Font = UiKit.MonoFont;
            _text.BorderStyle = BorderStyle.FixedSingle;
            // Programmatic loads set _loading so they do not count as edits. Replace, insert and
            // delete go through Text or SelectedText and do mark the file dirty.
            _text.TextChanged += delegate { if (!_loading) { _dirty = true; UpdateStatus(); } };
            main.Controls.Add(_text, 0, 2);

            // Нижняя строка: состояние и действия
            TableLayoutPanel bottom = new TableLayoutPanel();
            bottom.Dock = DockStyle.Fill; bottom.AutoSize = true;
            bottom.ColumnCount = 2;
            bottom.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
            bottom.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            _status = UiKit.Label("");
            _status.ForeColor = Theme.Muted;
            bottom.Controls.Add(_status, 0, 0);
            FlowLayoutPanel actions = new FlowLayoutPanel();
            actions.AutoSize = true; actions.WrapContents = true;
            _bApply = UiKit.Button("");
            _bApply.Click += delegate { ApplyReplace(); };
            _bInsert = UiKit.Button("");
            _bInsert.Click += delegate { InsertText(); };
            _bDelete = UiKit.Button("");
            _bDelete.Click += delegate { DeleteSelection(); };
            _bSave = UiKit.Button("");
            _bSave.Click += delegate { SaveFile(); };
            actions.Controls.Add(_bApply);
            actions.Controls.Add(_bInsert);
            actions.Controls.Add(_bDelete);
            actions.Controls.Add(_bSave);
            bottom.Controls.Add(actions, 1, 0);
            main.Controls.Add(bottom, 0, 3);

            Controls.Add(main);
            ResumeLayout();
        }

        void ApplyTexts()
        {
            _lblFind.Text = Loc.T("ext.find");
            _lblReplace.Text = Loc.T("ext.replaceWith");
            _bPrev.Text = Loc.T("ext.findPrev");
            _bNext.Text = Loc.T("ext.findNext");
            _bReplaceAll.Text = Loc.T("ext.replaceAll");
            _matchCase.Text = Loc.T("ext.matchCase");
            _bApply.Text = Loc.T("ext.modify");
            _bInsert.Text = Loc.T("ext.insert");
            _bDelete.Text = Loc.T("ext.delete");
            _bSave.Text = Loc.T("btn.save");
            _bReload.Text = Loc.T("btn.reload");
        }
        #endregion

        #region File selection
        // Список всех текстовых файлов мода; старый выбор сохраняется, если файл
        // по-прежнему есть. Несохранённые правки, которые пользователь не отпустил, сначала записываются;
        // если файла больше нет или запись не удалась, правки остаются на экране
        void RefreshFiles()
        {
            // ConfirmDiscard returns false only when there are unsaved edits and the user answered
            // No. In that case the edits are saved if the file still exists. If saving failed or
            // was skipped, _dirty stays true and the refresh is abandoned.
            if (!ConfirmDiscard())
            {
                if (System.IO.File.Exists(_path)) SaveFile();
                if (_dirty) return;
            }
            string prev = _path;
            // _loading stops the Items.Clear, Text and SelectedIndex changes below from marking
            // the file dirty or triggering OnFileChanged.
            _loading = true;
            try
            {
                _fileCombo.Items.Clear();
                _path = "";
                _doc = null;
                _text.Text = "";
                _dirty = false;
                // With no mod directory the combo and box stay empty and only the prompt is shown.
                // LoadFile still runs afterwards but finds no selection.
                if (_ctx.ModDir.Length == 0) { SetStatus(Loc.T("msg.selectModFirst")); return; }
                List<ModFileEntry> files = ModEditor.ListFiles(_ctx.ModDir);
                int pick = -1;
                int added = 0;
                // Only entries flagged as text are added, and at most 800 of them in the order
                // ListFiles returns. A previously open file beyond that limit is not reselected,
                // so the first entry is chosen instead.
                for (int i = 0; i < files.Count && added < 800; i++)
                {
                    if (!files[i].Text) continue;
                    FileChoice fc = new FileChoice();
                    fc.FullPath = files[i].FullPath;
                    fc.Relative = files[i].RelativePath;
                    _fileCombo.Items.Add(fc);
                    if (string.Equals(fc.FullPath, prev, StringComparison.OrdinalIgnoreCase))
                        pick = _fileCombo.Items.Count - 1;
                    added++;
                }
                // When the previous file is gone, the first entry is selected. An empty list
                // leaves no selection.
                if (pick < 0 && _fileCombo.Items.Count > 0) pick = 0;
                if (pick >= 0) _fileCombo.SelectedIndex = pick;
            }
            finally { _loading = false; }
            // Called after the finally block, because LoadFile returns at once while _loading is
            // set.
            LoadFile();
        }

        // Несохранённые правки пропадают только с согласия пользователя
        bool ConfirmDiscard()
        {
            // When nothing is dirty, no dialog is shown. The default button is No, so pressing
            // Enter keeps the edits.
            return !_dirty || MessageBox.Show(this, Loc.T("msg.discardChanges", System.IO.Path.GetFileName(_path)),
                Loc.T("app.title"), MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes;
        }

        // Другой файл в списке: без согласия выбор возвращается к правленому файлу
        void OnFileChanged()
        {
            if (_loading) return;
            if (!ConfirmDiscard())
            {
                // Reselects the entry for the still-open file under _loading, so this nested
                // selection change does not run OnFileChanged again. If that file is no longer in
                // the list, the combo keeps the new selection but the box still holds the old
                // file.
                _loading = true;
                try
                {
                    for (int i = 0; i < _fileCombo.Items.Count; i++)
                    {
                        FileChoice c = _fileCombo.Items[i] as FileChoice;
                        if (c != null && string.Equals(c.FullPath, _path, StringComparison.OrdinalIgnoreCase)) { _fileCombo.SelectedIndex = i; break; }
                    }
                }
                finally { _loading = false; }
                return;
            }
            LoadFile();
        }

        void LoadFile()
        {
            if (_loading) return;
            FileChoice fc = _fileCombo.SelectedItem as FileChoice;
            if (fc == null) return;
            try
            {
                // The file is read into a local first, so a failed read leaves _doc and _path at
                // their earlier values. After RefreshFiles those values are already empty.
                TextDocument doc = ModEditor.ReadText(fc.FullPath);
                if (!doc.Exists) System.IO.File.ReadAllBytes(fc.FullPath); // ReadText hides the read error; this throws it
                _doc = doc;
                _path = fc.FullPath;
                _loading = true;
                // Binary documents are shown read-only with a placeholder text. The edit buttons
                // and SaveFile all refuse to act on them.
                if (_doc.IsBinary)
                {
                    _text.ReadOnly = true;
                    _text.Text = Loc.T("editor.binary");
                }
                else
                {
                    _text.ReadOnly = false;
                    _text.Text = _doc.Text;
                }
                _dirty = false;
                // Puts the caret at the start, so the first Find Next searches from the top of the
                // file.
                _text.Select(0, 0);
            }
            catch (Exception ex)
            {
                // On failure only the status line reports the error. UpdateStatus is skipped, so
                // the message stays visible.
                SetStatus(Loc.T("msg.fileReadFailed", fc.Relative, ex.Message));
                return;
            }
            finally { _loading = false; }
            UpdateStatus();
        }

        void UpdateStatus()
        {
            if (_status == null) return;
            string name = _path.Length > 0 ? System.IO.Path.GetFileName(_path) : "";
            string enc = _doc == null ? "" : _doc.EncodingName;
            // The status line shows the file name, then the encoding name, then an asterisk when
            // there are unsaved edits, each part separated by three spaces. Empty parts are left
            // out.
            SetStatus(name + (enc.Length > 0 ? "   " + enc : "") + (_dirty ? "   *" : ""));
        }

        void SetStatus(string text)
        {
            if (_status != null) _status.Text = text;
        }
        #endregion

        #region Search and edits
        #region Search
        StringComparison Comparison
        {
            get { return _matchCase.Checked ? StringComparison.Ordinal
                                            : StringComparison.OrdinalIgnoreCase; }
        }

        // Поиск от границ текущего выделения с переходом через конец (или начало)
        // файла
        void FindNext(bool forward)
        {
            string needle = _find.Text;
            if (needle.Length == 0) return;
            // Search starts from the current selection, so repeated presses step from match to
            // match. A miss beeps and leaves the selection as it was.
            Select(FindFrom(_text.Text, needle, _text.SelectionStart, _text.SelectionLength, forward, Comparison), needle.Length);
        }

        // Start of the next (or previous) match from a selection, wrapping past the end
        // (or start) of the text; -1 when there is none. TextEditorForm searches the same way.
        internal static int FindFrom(string hay, string needle, int selStart, int selLength, bool forward, StringComparison cmp)
        {
            int at, from;
            if (forward)
            {
                // Searching forward starts just past the selection. For hay "abcabc", needle "bc"
                // and a selection of 4 and 2, from is 6 and finds nothing, so the search wraps to
                // index 0 and returns 1.
                from = selStart + selLength;
                // IndexOf throws when the start index exceeds the length, so an out-of-range start
                // is reset to the beginning.
                if (from > hay.Length) from = 0;
                at = hay.IndexOf(needle, from, cmp);
                if (at < 0 && from > 0) at = hay.IndexOf(needle, 0, cmp);
            }
            else
            {
                // Searching backward looks at matches lying entirely before the selection start.
                // With a selection start of 4 in "abcabc", LastIndexOf from index 3 finds "bc" at
                // 1. With a selection start of 1, from2 is 0, so the code falls through to a
                // search of the whole text, which returns the last match at 4.
                int from2 = selStart - 1;
                if (from2 < 0) from2 = hay.Length - 1;
                at = from2 > 0 ? hay.LastIndexOf(needle, from2, cmp) : -1;
                if (at < 0) at = hay.LastIndexOf(needle, cmp);
            }
            return at;
        }

        void Select(int at, int length)
        {
            // A -1 from FindFrom means no match at all, so the user hears a beep and the caret
            // stays put.
            if (at < 0) { UiKit.Beep(); return; }
            _text.Select(at, length);
            _text.ScrollToCaret();
        }
        #endregion

        #region Edit buttons
        // «Исправить»: без выделения берется следующее совпадение поиска и заменяется
        // на строку замены, с выделением заменяется само выделение. Для простой
        // замены есть «Заменить все», здесь — точечные правки
        void ApplyReplace()
        {
            if (_text.ReadOnly) return;
            // Any selection is overwritten, whether or not it matches the search text.
            if (_text.SelectionLength > 0) _text.SelectedText = _replace.Text;
            else
            {
                FindNext(true);
                // After a miss, FindNext leaves the selection empty, so nothing is replaced.
                if (_text.SelectionLength > 0) _text.SelectedText = _replace.Text;
            }
        }

        void ReplaceAll()
        {
            if (_text.ReadOnly) return;
            string needle = _find.Text;
            // The empty-needle check matters because ReplaceEvery would never advance on an empty
            // needle. IndexOf would return from each time, and the loop would not end.
            if (needle.Length == 0) return;
            int count;
            string result = ReplaceEvery(_text.Text, needle, _replace.Text, Comparison, out count);
            if (count == 0) { UiKit.Beep(); return; }
            // Setting Text raises TextChanged, which marks the file dirty and rewrites the status
            // line. The replacement count is set afterwards so that it stays visible.
            _text.Text = result;
            SetStatus(Loc.T("ext.replacedCount", count));
        }

        // Every match replaced, left to right; TextEditorForm replaces the same way.
        internal static string ReplaceEvery(string hay, string needle, string with, StringComparison cmp, out int count)
        {
            count = 0;
            int from = 0;
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            while (true)
            {
                // Matches are taken left to right without overlap, and the search resumes right
                // after each match. For "aaa" with needle "aa", one match is replaced and the
                // trailing "a" is kept.
                int at = hay.IndexOf(needle, from, cmp);
                if (at < 0) { sb.Append(hay, from, hay.Length - from); break; }
                sb.Append(hay, from, at - from);
                sb.Append(with);
                from = at + needle.Length;
                count++;
            }
            return sb.ToString();
        }

        // «Вставить»: строка замены вставляется в позицию курсора
        void InsertText()
        {
            if (_text.ReadOnly) return;
            int at = _text.SelectionStart;
            // The text is inserted at the selection start and any selected text is kept. The caret
            // is then moved to the end of the inserted text.
            _text.Text = _text.Text.Insert(at, _replace.Text);
            _text.Select(at + _replace.Text.Length, 0);
        }

        // «Удалить»: вырезает выделение целиком, без выделения удалять нечего
        void DeleteSelection()
        {
            if (_text.ReadOnly) return;
            // Assigning an empty SelectedText removes the selection and raises TextChanged.
            if (_text.SelectionLength > 0) _text.SelectedText = "";
            else UiKit.Beep();
        }
        #endregion

        void SaveFile()
        {
            // Saving needs a loaded, non-binary document. Otherwise it returns quietly and leaves
            // _dirty unchanged.
            if (_doc == null || _doc.IsBinary || _path.Length == 0) return;
            try
            {
                // WriteText returns a string that goes into the saved message as the backup. The
                // document's Text and _dirty are updated only after the write returns, so a failed
                // write keeps the edits marked unsaved. RefreshFiles relies on this.
                string backup = ModEditor.WriteText(_doc, _text.Text);
                _doc.Text = _text.Text;
                _dirty = false;
                UpdateStatus();
                _ctx.Status(Loc.T("msg.fileSaved", System.IO.Path.GetFileName(_path), backup));
            }
            catch (Exception ex)
            {
                // The error dialog is the only report of a failed save. The box keeps the unsaved
                // text.
                MessageBox.Show(this, Loc.T("msg.fileSaveFailed",
                    System.IO.Path.GetFileName(_path), ex.Message),
                    Loc.T("app.title"), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        #endregion
    }
}
