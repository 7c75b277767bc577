/*
 * Shows a dialog that writes .psd icons from one or more models, with one row for each
 * IconTemplate role. Each row resolves its size and its group of linked files once, through
 * IconTemplate.Resolve, and keeps the resulting Request in a Row. Changing the group calls
 * SelectGroup on that same Request and then redraws the row. Start writes every checked, ready
 * request once for each model. It either does this directly on the UI thread, or on a background
 * thread that opens each result in an editor, waits and cleans up. That thread's results come back
 * to the UI thread through ReportDone and ApplyDone, and the _busy flag blocks a second run
 * meanwhile.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;

using TortaNor.Core;

namespace TortaNor.UI
{
    // Генерация UI-иконок (.psd) из 3D-модели.
    //
    // Каталог целей берётся из группы связанных файлов (см. IconTemplate).
    // Если группы нет — строка целиком отключается. Размер каждой цели — тот,
    // что измерен для взятого образца.
    internal sealed class IconPsdForm : Form
    {
        /// <summary>
        /// Null paths are stored as empty strings, so IconTemplate and the generator never receive
        /// null from this form.
        /// </summary>
        private readonly string _modDir;
        private readonly string _gameDir;
        private readonly string _engine;
        private Label _info;
        private NumericUpDown _wait;
        private Button _bGenerate, _bCopy, _bFolder, _bClose;
        private Label _status;
        /// <summary>
        /// Start checks this flag first; it is set by SetBusy(true) and cleared either at the end
        /// of the direct path or in ApplyDone.
        /// </summary>
        private bool _busy;

        /// <summary>
        /// Model paths without duplicates, compared case-insensitively and kept in the order they
        /// were passed in.
        /// </summary>
        private readonly List<string> _models = new List<string>();
        /// <summary>
        /// One Row for each entry of IconTemplate.Roles, in the same order; SelectedRows walks this
        /// list.
        /// </summary>
        private readonly List<Row> _rows = new List<Row>();
        private readonly ToolTip _tips = new ToolTip();

        public IconPsdForm(string modDir, string gameDir, string engine,
                           System.Collections.Generic.IEnumerable<string> models)
        {
            _modDir = modDir ?? "";
            _gameDir = gameDir ?? "";
            _engine = engine ?? "";
            // The ToolTip is not a child control, so it is disposed here together with the form.
            Disposed += delegate { _tips.Dispose(); };
            if (models != null)
                foreach (var m in models)
                {
                    // Null and empty entries are skipped, and a path equal to an earlier one
                    // ignoring case is dropped, so "a.mdl" followed by "A.MDL" keeps only "a.mdl".
                    if (string.IsNullOrEmpty(m)) continue;
                    bool known = false;
                    for (int k = 0; k < _models.Count; k++)
                        if (string.Equals(_models[k], m, StringComparison.OrdinalIgnoreCase)) { known = true; break; }
                    if (!known) _models.Add(m);
                }

            Font = UiKit.UiFont;
            UiKit.StyleForm(this);
            StartPosition = FormStartPosition.CenterParent;
            ShowInTaskbar = false;
            MinimizeBox = false;

            Text = Loc.T("dlg.psdTitle");
            ClientSize = new Size(720, 372);
            MinimumSize = new Size(600, 320);

            var root = new TableLayoutPanel
            {
                Dock = DockStyle.Fill, Padding = new Padding(10),
                ColumnCount = 1, RowCount = 5,
            };
            // The five row styles match the cell rows 0 to 4 used below: hint, summary, list,
            // status, buttons.
            root.RowStyles.Add(new RowStyle(SizeType.AutoSize));   // подсказка
            root.RowStyles.Add(new RowStyle(SizeType.AutoSize));   // сводка
            root.RowStyles.Add(new RowStyle(SizeType.Percent, 100f)); // список
            root.RowStyles.Add(new RowStyle(SizeType.AutoSize));   // статус
            root.RowStyles.Add(new RowStyle(SizeType.AutoSize));   // кнопки
            root.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));

            var hint = UiKit.Label(Loc.T("dlg.psdHint"));
            hint.AutoSize = true;
            // A height of 0 in MaximumSize lets the auto-sized label wrap at 690 pixels and grow
            // downward.
            hint.MaximumSize = new Size(690, 0);
            hint.ForeColor = Theme.Muted;
            root.Controls.Add(hint, 0, 0);

            _info = UiKit.Label("");
            _info.AutoSize = true;
            _info.ForeColor = Theme.Muted;
            root.Controls.Add(_info, 0, 1);

            // Список целей.
            var table = new TableLayoutPanel
            {
                Dock = DockStyle.Top, AutoSize = true, ColumnCount = 4,
            };
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 28f)); // чекбокс + роль
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 14f)); // размер
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 16f)); // группа
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 42f)); // раскладка / причина
            table.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            table.Controls.Add(HeaderCell(Loc.T("psd.col.use")), 0, 0);
            table.Controls.Add(HeaderCell(Loc.T("psd.col.size")), 1, 0);
            table.Controls.Add(HeaderCell(Loc.T("psd.col.group")), 2, 0);
            table.Controls.Add(HeaderCell(Loc.T("psd.col.state")), 3, 0);

            // Row 0 holds the headers, so the role rows start at 1.
            int tr = 1;
            for (int i = 0; i < IconTemplate.Roles.Length; i++)
            {
                Row row = BuildRow(IconTemplate.Roles[i]);
                _rows.Add(row);
                table.Controls.Add(row.Check, 0, tr);
                table.Controls.Add(row.Size, 1, tr);
                table.Controls.Add(row.Group, 2, tr);
                table.Controls.Add(row.State, 3, tr);
                tr++;
            }
            // The table is docked to the top and sizes itself inside a scrolling panel, so a long
            // list of roles scrolls instead of shrinking.
            var tableHost = new Panel { Dock = DockStyle.Fill, AutoScroll = true };
            tableHost.Controls.Add(table);
            root.Controls.Add(tableHost, 0, 2);

            // With right-to-left flow, the first control added sits furthest right: Close, then
            // Generate, Copy, Folder, the spinner and its label.
            var buttons = new FlowLayoutPanel
            {
                Dock = DockStyle.Fill, FlowDirection = FlowDirection.RightToLeft,
                WrapContents = false, AutoSize = true,
            };

            _bClose = UiKit.Button(Loc.T("btn.close"));
            _bClose.Click += delegate { Close(); };

            _bGenerate = UiKit.Button(Loc.T("psd.btn.generate"));
            _bGenerate.Click += delegate { Start(true); };

            _bCopy = UiKit.Button(Loc.T("psd.btn.copyOnly"));
            _bCopy.Click += delegate { Start(false); };

            var waitLabel = UiKit.FieldLabel(Loc.T("psd.wait"));
            waitLabel.AutoSize = true;
            waitLabel.Margin = new Padding(6, 8, 2, 0);

            // The wait is given in seconds, from 0 to 120; Start multiplies it by 1000 to get
            // milliseconds.
            _wait = new NumericUpDown
            {
                Minimum = 0, Maximum = 120, Value = 10, Width = 52,
                Margin = new Padding(2, 5, 8, 0),
            };

            _bFolder = UiKit.Button(Loc.T("psd.btn.openDir"));
            _bFolder.Click += delegate { OpenSceneFolder(); };

            buttons.Controls.Add(_bClose);
            buttons.Controls.Add(_bGenerate);
            buttons.Controls.Add(_bCopy);
            buttons.Controls.Add(_bFolder);
            buttons.Controls.Add(_wait);
            buttons.Controls.Add(waitLabel);
            root.Controls.Add(buttons, 0, 4);

            _status = UiKit.Label("");
            _status.AutoSize = true;
            _status.MaximumSize = new Size(690, 0);
            _status.ForeColor = Theme.Muted;
            // Status is added after the buttons but placed in cell row 3, so it appears above
            // them.
            root.Controls.Add(_status, 0, 3);

            Controls.Add(root);
            // Enter runs Start(true) and Esc closes the dialog.
            AcceptButton = _bGenerate;
            CancelButton = _bClose;
            RefreshSummary();
        }

        /// Заголовок столбца.
        private static Label HeaderCell(string text)
        {
            var label = UiKit.FieldLabel(text);
            label.AutoSize = false;
            label.Dock = DockStyle.Fill;
            label.Height = 18;
            label.TextAlign = ContentAlignment.MiddleLeft;
            label.ForeColor = Theme.Muted;
            return label;
        }

        /// <summary>
        /// Builds the four controls of one row and resolves the role's Request once; that same
        /// object is later handed to the generator.
        /// </summary>
        private Row BuildRow(IconTemplate.Role role)
        {
            var row = new Row { Role = role };

            row.Check = new CheckBox
            {
                Text = Loc.T(role.LabelKey), AutoSize = true,
                Dock = DockStyle.Fill, Margin = new Padding(2, 6, 4, 4),
            };

            row.Size = new Label
            {
                AutoSize = false, Dock = DockStyle.Fill,
                TextAlign = ContentAlignment.MiddleLeft, ForeColor = Theme.Muted,
            };

            row.Group = new ComboBox
            {
                DropDownStyle = ComboBoxStyle.DropDownList, Dock = DockStyle.Fill,
                Margin = new Padding(2, 4, 2, 2),
            };

            // Размер и группа берутся одной проверкой — тем же Resolve, что и при записи.
            IconTemplate.Request req = IconTemplate.Resolve(_modDir, _gameDir, _engine, role);
            row.Req = req;
            for (int i = 0; i < req.Groups.Count; i++) row.Group.Items.Add(req.Groups[i]);
            if (req.Groups.Count > 0)
            {
                // The initial selection is set before the change handler is attached, so it does
                // not call SelectGroup. With no groups, no handler is attached at all.
                row.Group.SelectedItem = req.Group;
                row.Group.SelectedIndexChanged += delegate
                {
                    // A null selection is passed to SelectGroup as an empty string.
                    string g = row.Group.SelectedItem == null ? "" : row.Group.SelectedItem.ToString();
                    // SelectGroup works on the Request object held in row.Req, and ApplyRowState
                    // then reads the updated state from it.
                    IconTemplate.SelectGroup(req, g);
                    ApplyRowState(row);
                };
            }

            row.State = new Label
            {
                AutoSize = false, Dock = DockStyle.Fill, AutoEllipsis = true,
                TextAlign = ContentAlignment.MiddleLeft,
            };

            row.Check.Enabled = req.Ready;
            // The combo is enabled only when there is a real choice, meaning the row is ready and
            // has at least two groups.
            row.Group.Enabled = req.Ready && req.Groups.Count > 1;
            // Обе иконки юнита отмечены сразу, если для них есть образец.
            if (role.Key == "unit_icon" || role.Key == "unit_icon_small")
                row.Check.Checked = req.Ready;

            ApplyRowState(row);
            return row;
        }

        /// Подпись состояния строки — всё, что нужно пользователю, чтобы понять, с
        /// какого образца пойдёт генерация и чем иначе.
        private void ApplyRowState(Row row)
        {
            IconTemplate.Request req = row.Req;

            // A measured request shows width and height, for example "64×64"; otherwise it shows a
            // dash.
            row.Size.Text = req.Measured ? req.Width + "×" + req.Height : "—";
            _tips.SetToolTip(row.Size, req.Measured
                ? Loc.T("psd.source", req.Source)
                : Loc.T("psd.err.noSize", req.Role == null ? "" : req.Role.Dir));

            row.Group.Enabled = req.Ready && req.Groups.Count > 1;
            row.Check.Enabled = req.Ready;
            // A row that is not ready can never stay checked.
            if (!row.Check.Enabled) row.Check.Checked = false;

            if (req.Ready)
            {
                row.State.ForeColor = Theme.Success;
                row.State.Text = req.Groups.Count > 1
                    ? Loc.T("psd.state.readyMany", row.Req.Group)
                    : Loc.T("psd.state.ready");
            }
            else
            {
                // Not-ready rows are shown in red when a size was measured but no group exists,
                // and in muted color otherwise.
                row.State.ForeColor = req.Groups.Count == 0 && req.Measured ? Theme.Danger : Theme.Muted;
                row.State.Text = req.Reason;
            }
            _tips.SetToolTip(row.State, row.Req.Reason);
        }

        /// <summary>
        /// Fills the summary line: the number of groups, the total file count over all groups, and
        /// the models.
        /// </summary>
        private void RefreshSummary()
        {
            int groups = IconTemplate.Groups().Count;
            int files = 0;
            List<string> ids = IconTemplate.Groups();
            for (int i = 0; i < ids.Count; i++) files += IconTemplate.GroupFiles(ids[i]).Count;

            string modelText;
            // With no models the text is the no-model message. One to three models are listed by
            // name, joined with commas. With more, the message gets the count and the first name,
            // so five models give 5 and _models[0].
            if (_models.Count == 0) modelText = Loc.T("psd.err.noModel");
            else if (_models.Count <= 3) modelText = string.Join(", ", _models.ToArray());
            else modelText = Loc.T("psd.modelsMany", _models.Count, _models[0]);

            _info.Text = Loc.T("psd.library", groups, files) + "   |   " +
                         Loc.T("psd.models", modelText);
        }

        /// <summary>
        /// Tries to create the scene folder if it is missing and ignores any error. The folder is
        /// opened only if it exists after that attempt.
        /// </summary>
        private void OpenSceneFolder()
        {
            string dir = IconTemplate.SceneRoot(_modDir);
            if (!Directory.Exists(dir))
            {
                // Каталога ещё нет — создадим пустой.
                try { Directory.CreateDirectory(dir); }
                catch { }
            }
            if (Directory.Exists(dir)) GameLauncher.OpenFolder(dir);
        }

        /// <summary>
        /// Readiness is checked again here, not only the checkbox.
        /// </summary>
        private List<Row> SelectedRows()
        {
            var list = new List<Row>();
            for (int i = 0; i < _rows.Count; i++)
            {
                Row r = _rows[i];
                if (r.Check.Checked && r.Req != null && r.Req.Ready) list.Add(r);
            }
            return list;
        }

        /// <summary>
        /// Checks run in this order: busy, nothing selected, no models. Each failure warns and
        /// returns before SetBusy.
        /// </summary>
        private void Start(bool openInEditor)
        {
            if (_busy) return;

            List<Row> selected = SelectedRows();
            if (selected.Count == 0)
            {
                Warn(Loc.T("psd.err.nothingSelected"));
                return;
            }
            if (_models.Count == 0)
            {
                Warn(Loc.T("psd.err.noModel"));
                return;
            }

            SetBusy(true);

            // For example, a value of 10 gives 10000 ms.
            int waitMs = (int)_wait.Value * 1000;
            // The Request objects are collected on the UI thread, so the worker thread never reads
            // the row controls.
            var reqs = new List<IconTemplate.Request>();
            for (int i = 0; i < selected.Count; i++) reqs.Add(selected[i].Req);

            // The direct path writes every pair of request and model on the UI thread. It adds up
            // the written count, keeps only the first error and gathers the file paths.
            if (!openInEditor)
            {
                int n = 0;
                string error = "";
                var files = new List<string>();
                for (int r = 0; r < reqs.Count; r++)
                    for (int m = 0; m < _models.Count; m++)
                    {
                        IconPsdGenerator.Result one = IconPsdGenerator.Write(reqs[r], _modDir, _models[m]);
                        n += one.Written;
                        if (one.Error.Length > 0 && error.Length == 0) error = one.Error;
                        files.AddRange(one.WrittenFiles());
                    }

                SetBusy(false);
                // The first error is shown only when nothing at all was written.
                if (n == 0) { Warn(error.Length > 0 ? error : Loc.T("psd.err.writeFailed")); return; }

                _status.ForeColor = Theme.Success;
                // The status names the folder of the first written file.
                _status.Text = Loc.T("psd.keptFiles", n, files.Count > 0 ? Path.GetDirectoryName(files[0]) : "");
                return;
            }

            // For each pair of request and model, the worker writes the file. If nothing was
            // written, it notes the first error and moves on. Otherwise it opens the result in the
            // editor, waits, and then adds the Cleanup count. The waits run one after another, so
            // two roles and three models with a 10-second wait can take about 60 seconds.
            var thread = new Thread(delegate(object state)
            {
                int written = 0;
                int deleted = 0;
                string error = "";
                bool launched = false;

                for (int r = 0; r < reqs.Count; r++)
                    for (int m = 0; m < _models.Count; m++)
                    {
                        IconPsdGenerator.Result one = IconPsdGenerator.Write(reqs[r], _modDir, _models[m]);
                        written += one.Written;
                        if (one.Written == 0) { if (error.Length == 0) error = one.Error; continue; }

                        string message;
                        if (IconPsdGenerator.OpenWithEditor(one, out message))
                        {
                            launched = true;
                            IconPsdGenerator.Wait(waitMs);
                            deleted += IconPsdGenerator.Cleanup(one, 1);
                        }
                        else if (error.Length == 0) error = message;
                    }

                ReportDone(written, deleted, launched, error, waitMs);
            });
            // A background thread does not keep the process alive once the application exits.
            thread.IsBackground = true;
            thread.Start();
        }

        /// <summary>
        /// Runs on the worker thread and passes the result to the UI thread with BeginInvoke. If
        /// the form has no handle, nothing is shown.
        /// </summary>
        private void ReportDone(int count, int deleted, bool launched, string error, int waitMs)
        {
            if (IsHandleCreated)
            {
                // Окно могло закрыться, пока поток ждал редактор.
                try { BeginInvoke((MethodInvoker)delegate { ApplyDone(count, deleted, launched, error, waitMs); }); }
                catch (InvalidOperationException) { }
                return;
            }
        }

        /// <summary>
        /// Three outcomes: nothing written gives a warning; files written but no editor launched
        /// gives a red status with the error and the count; otherwise a green status with the
        /// written and deleted counts and the wait time.
        /// </summary>
        private void ApplyDone(int count, int deleted, bool launched, string error, int waitMs)
        {
            SetBusy(false);

            if (count == 0)
            {
                Warn(error.Length > 0 ? error : Loc.T("psd.err.writeFailed"));
                return;
            }
            if (!launched)
            {
                _status.ForeColor = Theme.Danger;
                _status.Text = Loc.T("psd.noEditor", error, count);
                return;
            }
            _status.ForeColor = Theme.Success;
            // waitMs is turned back into whole seconds, so 10000 is shown as "10".
            _status.Text = Loc.T("psd.done", count, deleted, (waitMs / 1000).ToString(System.Globalization.CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Close and the wait spinner stay enabled while busy. When busy ends, the status is left
        /// for the caller to overwrite.
        /// </summary>
        private void SetBusy(bool busy)
        {
            _busy = busy;
            _bGenerate.Enabled = !busy;
            _bCopy.Enabled = !busy;
            _bFolder.Enabled = !busy;
            Cursor.Current = busy ? Cursors.WaitCursor : Cursors.Default;
            if (busy)
            {
                _status.ForeColor = Theme.Muted;
                _status.Text = Loc.T("psd.busy");
            }
        }

        private void Warn(string text)
        {
            _status.ForeColor = Theme.Danger;
            _status.Text = text;
            // The warning goes both to the status line and to a modal message box owned by this
            // form.
            MessageBox.Show(this, text, Loc.T("dlg.psdTitle"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        /// <summary>
        /// Controls of one role row, together with the Request that BuildRow resolved and that
        /// SelectGroup later changes.
        /// </summary>
        private sealed class Row
        {
            public IconTemplate.Role Role;
            public IconTemplate.Request Req;
            public CheckBox Check;
            public Label Size;
            public ComboBox Group;
            public Label State;
        }
    }
}
