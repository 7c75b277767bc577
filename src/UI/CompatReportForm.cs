/*
 * Shows a compatibility migration report as a read-only dialog. The constructor builds an
 * explanatory intro from the report's flags, a five-column list, and close, copy and save buttons,
 * then calls Fill. Fill adds one row per recorded change, colored by the kind of action taken.
 * Copy and Save both render the report with ToText(1000), so the clipboard text and the saved file
 * match.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using TortaNor.Core;

namespace TortaNor.UI
{
    /// <summary>
    /// 兼容迁移报告的展示、复制与另存；预览时只换标题和说明。
    /// </summary>
    internal sealed class CompatReportForm : Form
    {
        /// <summary>
        /// The report is only read here, never changed.
        /// </summary>
        private readonly CompatReport _rep;
        private readonly ListView _list;

        public CompatReportForm(CompatReport rep)
        {
            _rep = rep;
            this.Font = UiKit.UiFont;
            UiKit.StyleForm(this);
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(880, 480);
            MinimumSize = new Size(720, 380);
            ShowInTaskbar = false;
            // 转换报告和预览的口径不一样 —— 标题先说清楚
            Text = Loc.T(rep.Preview ? "compat.previewTitle" : "compat.dlgTitle");

            TableLayoutPanel root = new TableLayoutPanel();
            root.Dock = DockStyle.Fill;
            root.Padding = new Padding(10);
            root.ColumnCount = 1;
            root.RowCount = 3;
            root.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            root.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
            root.RowStyles.Add(new RowStyle(SizeType.Absolute, 46f));

            // The intro names the engine and how many definition samples were recognized; later
            // lines append notes to it.
            string intro = Loc.T("compat.dlgIntro", VersionCompat.EngineLabel(rep.Engine), rep.DefSamples);
            if (rep.Preview)
            {
                intro += "\r\n" + Loc.T("compat.previewNote");
            }

            // 什么都没改的时候要说出原因，不能只显示一张空表 —— 空表看上去像工具坏了
            if (!rep.Ran)
            {
                // The reason is picked in order: the catalog error, else the first warning, else a
                // generic unknown text.
                string why = rep.CatalogError.Length > 0 ? rep.CatalogError
                    : (rep.Warnings.Count > 0 ? rep.Warnings[0] : Loc.T("status.unknown"));
                intro += "\r\n" + Loc.T("compat.notRun", why);
            }
            // Added whenever a catalog error exists, independent of whether the migration ran.
            if (rep.CatalogError.Length > 0)
            {
                intro += "\r\n" + Loc.T("compat.catalogError", rep.CatalogError);
            }
            // Only a run that produced zero changes counts as "no differences"; a run that did not
            // happen is reported above instead.
            if (rep.Ran && rep.Changes.Count == 0)
            {
                intro += "\r\n" + Loc.T("compat.noDiff");
            }
            // 没认出任何语义标记只能说明目录没对齐，不能当成"没有旧标记" —— 分开说
            if (rep.DefSamples == 0)
            {
                intro += "\r\n" + Loc.T("compat.noSchema");
            }

            Label lblIntro = UiKit.Label(intro);
            lblIntro.AutoSize = true;
            // Capping the width at 840 makes long intros wrap inside the 880-pixel window instead
            // of widening it.
            lblIntro.MaximumSize = new Size(840, 0);
            lblIntro.ForeColor = Theme.Muted;
            lblIntro.Margin = new Padding(0, 0, 0, 6);
            root.Controls.Add(lblIntro, 0, 0);

            _list = new ListView();
            _list.Dock = DockStyle.Fill;
            _list.View = View.Details;
            _list.FullRowSelect = true;
            _list.GridLines = true;
            _list.HideSelection = false;
            _list.MultiSelect = true;
            _list.Columns.Add(Loc.T("compat.colFile"), 240);
            _list.Columns.Add(Loc.T("compat.colLine"), 52, HorizontalAlignment.Right);
            _list.Columns.Add(Loc.T("compat.colParam"), 92);
            _list.Columns.Add(Loc.T("compat.colFrom"), 250);
            _list.Columns.Add(Loc.T("compat.colResult"), 220);
            root.Controls.Add(_list, 0, 1);

            FlowLayoutPanel btns = new FlowLayoutPanel();
            btns.Dock = DockStyle.Fill;
            // With right-to-left flow the first button added, Close, ends up at the right edge.
            btns.FlowDirection = FlowDirection.RightToLeft;
            Button bClose = UiKit.Button(Loc.T("compat.btnClose"));
            bClose.Click += delegate { Close(); };
            Button bCopy = UiKit.Button(Loc.T("compat.btnCopy"));
            bCopy.Click += delegate { CopyReport(); };
            Button bSave = UiKit.Button(Loc.T("compat.btnSave"));
            bSave.Click += delegate { SaveReport(); };
            btns.Controls.Add(bClose);
            btns.Controls.Add(bCopy);
            btns.Controls.Add(bSave);
            root.Controls.Add(btns, 0, 2);

            Controls.Add(root);
            // 取消键就是"知道了"
            AcceptButton = bClose;
            CancelButton = bClose;

            // Runs last, after _list has been created.
            Fill();
        }

        private void Fill()
        {
            // 成功色与灰色跟随当前主题，琥珀色按深浅主题各取一档
            Color green = Theme.Success;
            // Amber has no theme entry, so a lighter tone is used on dark themes and a darker one
            // on light themes.
            Color amber = Theme.IsDark ? Color.FromArgb(242, 170, 92) : Color.FromArgb(178, 94, 0);
            Color muted = Theme.Muted;

            // BeginUpdate stops repainting while rows are added; the finally block makes EndUpdate
            // run even if a row throws.
            _list.BeginUpdate();
            try
            {
                for (int i = 0; i < _rep.Changes.Count; i++)
                {
                    CompatChange c = _rep.Changes[i];
                    ListViewItem item = new ListViewItem(c.File);
                    // A line number of 0 or less is left blank.
                    item.SubItems.Add(c.Line > 0 ? c.Line.ToString() : "");
                    item.SubItems.Add(ParamLabel(c.Param));
                    item.SubItems.Add(c.From);
                    // Actions are matched as exact strings; "map" shows its target in green,
                    // "comment" and "remove" show in amber, and anything else, null included, is
                    // listed as unused in the muted color.
                    if (c.Action == "map")
                    {
                        item.SubItems.Add(Loc.T("compat.resultMap", c.To));
                        item.ForeColor = green;
                    }
                    else if (c.Action == "comment")
                    {
                        item.SubItems.Add(Loc.T("compat.resultComment"));
                        item.ForeColor = amber;   // 琥珀：注释掉了
                    }
                    else if (c.Action == "remove")
                    {
                        item.SubItems.Add(Loc.T("compat.resultRemove"));
                        item.ForeColor = amber;   // 琥珀：整行删掉
                    }
                    else
                    {
                        item.SubItems.Add(Loc.T("compat.resultUnused"));
                        item.ForeColor = muted;
                    }
                    _list.Items.Add(item);
                }
            }
            finally
            {
                _list.EndUpdate();
            }
        }

        // 参数列优先显示译名；没有译名时原样显示参数
        private static string ParamLabel(string param)
        {
            // A translation equal to the key itself counts as missing: for param "x" the key is
            // "compat.param.x", and if Loc.T returns that unchanged the cell shows "x".
            string key = "compat.param." + (param ?? "");
            string t = Loc.T(key);
            return string.Equals(t, key, StringComparison.Ordinal) ? (param ?? "") : t;
        }

        private void CopyReport()
        {
            try
            {
                Clipboard.SetText(_rep.ToText(1000));
                MessageBox.Show(this, Loc.T("compat.copied"), Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        // 把报告另存为文本文件
        private void SaveReport()
        {
            using (SaveFileDialog dlg = new SaveFileDialog())
            {
                dlg.Title = Loc.T("compat.btnSave");
                dlg.Filter = "Text (*.txt)|*.txt|All files (*.*)|*.*";
                dlg.FileName = "compat_report.txt";
                try
                {
                    // Opens the dialog in the folder of the report file if it still exists; any
                    // error while checking the path is ignored and the default folder is used.
                    if (_rep.ReportPath.Length > 0 && System.IO.File.Exists(_rep.ReportPath))
                    {
                        dlg.InitialDirectory = System.IO.Path.GetDirectoryName(_rep.ReportPath);
                    }
                }
                catch { }
                if (dlg.ShowDialog(this) != DialogResult.OK)
                {
                    return;
                }
                try
                {
                    // Written with ByteUtil.Ansi rather than UTF-8.
                    System.IO.File.WriteAllText(dlg.FileName, _rep.ToText(1000), ByteUtil.Ansi);
                    MessageBox.Show(this, Loc.T("compat.saved", dlg.FileName), Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(this, ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
        }
    }
}
