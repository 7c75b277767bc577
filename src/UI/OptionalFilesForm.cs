/*
 * Shows only the optional entries of an install plan, ticked at first, in a checkable list split
 * into a shared-data group and a pack group. When the dialog closes, Selected hands back the full
 * paths of the ticked entries. The constructor filters the plan, builds the controls, applies
 * localized texts and then fills the list, so both groups exist before Fill puts rows into them.
 * Select all, Invert and Not needed only change ticks, and OK and Cancel close the dialog through
 * the DialogResult set on each button.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using TortaNor.Core;

namespace TortaNor.UI
{
    /// <summary>
    /// Lets the user pick which optional files of an install plan are written: shared data
    /// (guns / ammo / sounds) and resource-pack files. All are ticked at first, as the CLI keeps
    /// them all by default; model files are not optional and never show here.
    /// </summary>
    internal sealed class OptionalFilesForm : Form
    {
        /// <summary>
        /// Only the plan's entries with Optional set are kept; a null plan leaves this empty, so
        /// the list shows no rows and both summary counts are empty.
        /// </summary>
        private readonly List<PlannedFile> _files = new List<PlannedFile>();
        private ListView _list;
        private ListViewGroup _shared, _pack;
        private Label _hint, _summary;
        private Button _bAll, _bInvert, _bNone, _bOk, _bCancel;

        public OptionalFilesForm(InstallResult plan)
        {
            if (plan != null)
                foreach (PlannedFile pf in plan.Planned)
                    if (pf.Optional) _files.Add(pf);
            BuildUi();
            ApplyTexts();
            Fill();
        }

        /// <summary>Full paths of the ticked files, for PackageInstaller.KeepOptional.</summary>
        public ICollection<string> Selected
        {
            get
            {
                // A set, so rows sharing a FullPath yield one entry; the caller receives paths,
                // not PlannedFile objects.
                HashSet<string> keep = new HashSet<string>();
                foreach (ListViewItem it in _list.Items)
                    if (it.Checked) keep.Add(((PlannedFile)it.Tag).FullPath);
                return keep;
            }
        }

        private void BuildUi()
        {
            Font = UiKit.UiFont;
            UiKit.StyleForm(this);
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(760, 480);
            MinimumSize = new Size(560, 360);
            ShowInTaskbar = false;

            TableLayoutPanel root = new TableLayoutPanel();
            root.Dock = DockStyle.Fill;
            root.Padding = new Padding(12, 10, 12, 8);
            root.ColumnCount = 1;
            root.RowCount = 4;
            root.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
            root.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            root.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            root.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
            // A fixed 46-pixel button row; the list row above takes the remaining height.
            root.RowStyles.Add(new RowStyle(SizeType.Absolute, 46f));

            _hint = UiKit.Label("");
            _hint.MaximumSize = new Size(730, 0);
            _hint.ForeColor = Theme.Muted;
            _hint.Margin = new Padding(3, 0, 3, 6);
            root.Controls.Add(_hint, 0, 0);

            _summary = UiKit.Label("");
            _summary.Margin = new Padding(3, 0, 3, 6);
            root.Controls.Add(_summary, 0, 1);

            _list = new ListView();
            _list.Dock = DockStyle.Fill;
            _list.View = View.Details;
            _list.CheckBoxes = true;
            _list.FullRowSelect = true;
            _list.HideSelection = false;
            _list.Columns.Add("", 580);
            _list.Columns.Add("", 100, HorizontalAlignment.Right);
            _shared = new ListViewGroup();
            _pack = new ListViewGroup();
            _list.Groups.Add(_shared);
            _list.Groups.Add(_pack);
            UiKit.StyleList(_list);
            root.Controls.Add(_list, 0, 2);

            FlowLayoutPanel btns = new FlowLayoutPanel();
            btns.Dock = DockStyle.Fill;
            // Right-to-left flow puts the first button added rightmost, so OK sits at the right
            // edge and Select all ends up leftmost.
            btns.FlowDirection = FlowDirection.RightToLeft;
            _bOk = UiKit.Button("");
            // A button with a DialogResult closes the modal dialog with that result when clicked,
            // so OK and Cancel need no Click handlers.
            _bOk.DialogResult = DialogResult.OK;
            _bCancel = UiKit.Button("");
            _bCancel.DialogResult = DialogResult.Cancel;
            _bNone = UiKit.Button("");
            _bNone.Click += delegate { SetAll(false); };
            _bInvert = UiKit.Button("");
            _bInvert.Click += delegate { Invert(); };
            _bAll = UiKit.Button("");
            _bAll.Click += delegate { SetAll(true); };
            btns.Controls.Add(_bOk);
            btns.Controls.Add(_bCancel);
            btns.Controls.Add(_bNone);
            btns.Controls.Add(_bInvert);
            btns.Controls.Add(_bAll);
            root.Controls.Add(btns, 0, 3);

            Controls.Add(root);
            // Enter triggers OK and Escape triggers Cancel.
            AcceptButton = _bOk;
            CancelButton = _bCancel;
        }

        private void ApplyTexts()
        {
            Text = Loc.T("dlg.optionalTitle");
            _hint.Text = Loc.T("dlg.optionalHint");
            _list.Columns[0].Text = Loc.T("col.file");
            _list.Columns[1].Text = Loc.T("col.size");
            _shared.Header = Loc.T("lbl.optionalShared");
            _pack.Header = Loc.T("lbl.optionalPack");
            _bAll.Text = Loc.T("btn.selectAll");
            _bInvert.Text = Loc.T("btn.invert");
            _bNone.Text = Loc.T("btn.notNeeded");
            _bOk.Text = Loc.T("btn.ok");
            _bCancel.Text = Loc.T("btn.cancel");
        }

        private void Fill()
        {
            int shared = 0, pack = 0;
            _list.BeginUpdate();
            try
            {
                for (int i = 0; i < _files.Count; i++)
                {
                    PlannedFile pf = _files[i];
                    // Only an OptionalGroup of "pack", in any letter case, goes to the pack group;
                    // any other value, null included, counts as shared.
                    bool isPack = string.Equals(pf.OptionalGroup, "pack", System.StringComparison.OrdinalIgnoreCase);
                    ListViewItem it = new ListViewItem(pf.FullPath);
                    it.SubItems.Add(UiKit.FormatSize(pf.Size));
                    it.Group = isPack ? _pack : _shared;
                    // Every row starts ticked, so closing with OK without changes keeps all
                    // optional files.
                    it.Checked = true;
                    it.Tag = pf;
                    _list.Items.Add(it);
                    if (isPack) pack++; else shared++;
                }
            }
            finally { _list.EndUpdate(); }
            // Two shared files and no pack files give the shared label with the count text for 2,
            // a separator, then the pack label with the none text.
            _summary.Text = Loc.T("lbl.optionalShared") + ": " + Count(shared)
                + "    ·    " + Loc.T("lbl.optionalPack") + ": " + Count(pack);
        }

        private static string Count(int n)
        {
            // Zero gets its own text instead of a count of 0.
            return n > 0 ? Loc.T("lbl.optionalCount", n) : Loc.T("lbl.optionalNone");
        }

        internal void SetAll(bool on)
        {
            // Ticks or unticks every row in both groups at once.
            foreach (ListViewItem it in _list.Items) it.Checked = on;
        }

        internal void Invert()
        {
            // Flips each row's tick on its own, so ticked rows become unticked and the rest become
            // ticked.
            foreach (ListViewItem it in _list.Items) it.Checked = !it.Checked;
        }
    }
}
