/*
 * Shows the current game's MODs in a checkable list and writes the ticks back as each MOD's
 * enabled state. A MainContext change rebuilds the profile chooser, and that in turn rebuilds the
 * MOD list. The _loading flag keeps the control events raised by those rebuilds from writing to
 * the context or recounting the ticks mid-fill. While the page is hidden, a context change only
 * marks it stale, and the rebuild runs when the page is shown again. Save selection sends every
 * row's tick through ModManager.SetEnabled for the chosen profile. Modify mod.info opens
 * ModInfoForm on the selected MOD's directory and then tells the context that the MOD list
 * changed.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using TortaNor.Core;

namespace TortaNor.UI
{
    /// <summary>
    /// "MOD load" tab: the game's MODs with their size and enabled state. The ticks are written to
    /// the options.set files of the chosen game user (all profiles when none is chosen) on Save
    /// selection; Modify mod.info opens ModInfoForm on the selected MOD.
    /// </summary>
    internal sealed class ModLoadPage : UserControl
    {
        private readonly MainContext _ctx;

        private Label _lblUser, _warn, _status;
        private ComboBox _profiles;
        private ListView _list;
        private Button _bRefresh, _bSave, _bInfo;

        /// <summary>
        /// True while code itself refills the chooser or the list, so the SelectedIndexChanged and
        /// ItemChecked handlers ignore those programmatic changes instead of writing ProfileName or
        /// recounting ticks on every added row.
        /// </summary>
        private bool _loading;
        /// <summary>
        /// Set when the context changes while the page is hidden; the next time the page becomes
        /// visible it is cleared and the profiles and MODs are rebuilt once.
        /// </summary>
        private bool _stale;

        public ModLoadPage(MainContext ctx)
        {
            _ctx = ctx;
            BuildUi();
            ApplyTexts();
            // Both subscriptions are removed in Dispose; without that the event sources would keep
            // calling into, and holding, a disposed page.
            Loc.Changed += OnLocChanged;
            _ctx.Changed += OnCtxChanged;
        }

        /// <summary>
        /// RefreshMods is needed besides ApplyTexts because each row's Enabled column holds text
        /// localized when the row was built.
        /// </summary>
        private void OnLocChanged(object sender, EventArgs e) { ApplyTexts(); RefreshMods(); }
        private void OnCtxChanged(object sender, EventArgs e)
        {
            // Skips the rebuild while hidden, so a run of context changes costs one rebuild when
            // the tab is next shown.
            if (!Visible) { _stale = true; return; }
            _stale = false;
            RefreshProfiles();
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            if (Visible && _stale) { _stale = false; RefreshProfiles(); }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                Loc.Changed -= OnLocChanged;
                _ctx.Changed -= OnCtxChanged;
            }
            base.Dispose(disposing);
        }

        private void BuildUi()
        {
            SuspendLayout();
            Dock = DockStyle.Fill;
            Padding = new Padding(6);

            var layout = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 1, RowCount = 4 };
            layout.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            // The list row takes all height the three auto-sized rows leave over.
            layout.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
            layout.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            layout.RowStyles.Add(new RowStyle(SizeType.AutoSize));

            // Row 0: game user (profile) chooser + refresh
            var top = new FlowLayoutPanel { Dock = DockStyle.Fill, AutoSize = true, WrapContents = true };
            _lblUser = UiKit.Label("");
            _profiles = new ThemedComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 260 };
            _profiles.SelectedIndexChanged += delegate
            {
                // Ignored while RefreshProfiles sets SelectedIndex itself; only a user's pick
                // writes ProfileName and reloads the MODs for that profile.
                if (_loading) return;
                _ctx.ProfileName = SelectedProfile();
                RefreshMods();
            };
            // Invalidates ModManager's cache before rebuilding both the profile chooser and the
            // MOD list.
            _bRefresh = UiKit.Button(""); _bRefresh.Click += delegate { ModManager.InvalidateCache(); RefreshProfiles(); };
            top.Controls.Add(_lblUser); top.Controls.Add(_profiles); top.Controls.Add(_bRefresh);
            layout.Controls.Add(top, 0, 0);

            // Row 1: the MODs, ticked = enabled
            _list = new ListView
            {
                Dock = DockStyle.Fill,
                View = View.Details,
                CheckBoxes = true,
                FullRowSelect = true,
                HideSelection = false,
                MultiSelect = false,
                ShowItemToolTips = true
            };
            _list.Columns.Add("", 320);
            _list.Columns.Add("", 110, HorizontalAlignment.Right);
            _list.Columns.Add("", 110);
            // Ticking or unticking only updates the save button and warning; nothing is written
            // until Save selection.
            _list.ItemChecked += delegate { if (!_loading) UpdateSelection(); };
            _list.SelectedIndexChanged += delegate { _bInfo.Enabled = SelectedMod() != null; };
            UiKit.StyleList(_list);
            layout.Controls.Add(_list, 0, 1);

            // Row 2: multi-MOD warning, shown while more than one MOD is ticked
            _warn = UiKit.Label("");
            _warn.ForeColor = Theme.Danger;
            _warn.Visible = false;
            layout.Controls.Add(_warn, 0, 2);

            // Row 3: status + actions
            var bottom = new TableLayoutPanel { Dock = DockStyle.Fill, AutoSize = true, ColumnCount = 2 };
            bottom.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
            bottom.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            _status = UiKit.Label("");
            _status.ForeColor = Theme.Muted;
            bottom.Controls.Add(_status, 0, 0);
            var right = new FlowLayoutPanel { AutoSize = true, WrapContents = false };
            _bInfo = UiKit.Button(""); _bInfo.Click += delegate { ModifyInfo(); };
            _bInfo.Enabled = false;
            _bSave = UiKit.Button(""); _bSave.Click += delegate { SaveSelection(); };
            right.Controls.Add(_bInfo); right.Controls.Add(_bSave);
            bottom.Controls.Add(right, 1, 0);
            layout.Controls.Add(bottom, 0, 3);

            Controls.Add(layout);
            ResumeLayout();
        }

        private void ApplyTexts()
        {
            _lblUser.Text = Loc.T("label.gameUser");
            _list.Columns[0].Text = Loc.T("col.modDir");
            _list.Columns[1].Text = Loc.T("col.modSize");
            _list.Columns[2].Text = Loc.T("col.enabled");
            _warn.Text = Loc.T("warn.multiMod");
            _bRefresh.Text = Loc.T("btn.refresh");
            _bInfo.Text = Loc.T("btn.modifyInfo");
            // Entry 0 is always the all-profiles item, so it is replaced in place to relocalize it
            // without disturbing the selection.
            if (_profiles.Items.Count > 0) _profiles.Items[0] = Loc.T("label.allProfiles");
            // The save button's text depends on the tick count, so it is rebuilt through
            // UpdateSelection rather than set here.
            UpdateSelection();
        }

        /// <summary>Fills the game user chooser: "(all profiles)" first, then every profile folder.</summary>
        private void RefreshProfiles()
        {
            _loading = true;
            try
            {
                _profiles.Items.Clear();
                _profiles.Items.Add(Loc.T("label.allProfiles"));
                int sel = 0;
                if (_ctx.HasGame)
                {
                    List<ProfileEntry> ps = ModManager.Profiles(_ctx.Game, _ctx.GameDir);
                    for (int i = 0; i < ps.Count; i++)
                    {
                        _profiles.Items.Add(ps[i].Name);
                        // Index 0 is the all-profiles item, so profile i sits at i + 1; with
                        // profiles [A, B] and ProfileName "b" the match gives sel = 2, and no
                        // match leaves 0.
                        if (string.Equals(ps[i].Name, _ctx.ProfileName, StringComparison.OrdinalIgnoreCase)) sel = i + 1;
                    }
                }
                // Raises SelectedIndexChanged while _loading is still true, so the handler does
                // nothing and RefreshMods runs once below instead.
                _profiles.SelectedIndex = sel;
            }
            finally { _loading = false; }
            RefreshMods();
        }

        /// <summary>"" stands for all profiles.</summary>
        private string SelectedProfile()
        {
            // Index 0 (all profiles) and no selection (-1) both give "".
            return _profiles.SelectedIndex > 0 ? (string)_profiles.SelectedItem : "";
        }

        private void RefreshMods()
        {
            // The selected MOD's name is kept so the same row, matched case-insensitively, is
            // reselected after the list is rebuilt.
            string keep = SelectedMod() == null ? "" : SelectedMod().Name;
            _loading = true;
            _list.BeginUpdate();
            try
            {
                _list.Items.Clear();
                // The finally block still ends the update and clears _loading on this early
                // return, leaving the list empty with the no-game message.
                if (!_ctx.HasGame) { _status.Text = Loc.T("msg.noGameDir"); return; }
                List<ModEntry> mods = ModManager.List(_ctx.Game, _ctx.GameDir, SelectedProfile());
                for (int i = 0; i < mods.Count; i++)
                {
                    ModEntry m = mods[i];
                    var item = new ListViewItem(m.Name);
                    item.SubItems.Add(UiKit.FormatSize(m.SizeBytes));
                    item.SubItems.Add(Loc.T(m.Enabled ? "status.enabled" : "status.disabled"));
                    item.Checked = m.Enabled;
                    item.ToolTipText = m.Note;
                    if (!m.Compatible) item.ForeColor = Theme.Danger;
                    // SelectedMod and SaveSelection read the ModEntry back from Tag.
                    item.Tag = m;
                    _list.Items.Add(item);
                    if (string.Equals(m.Name, keep, StringComparison.OrdinalIgnoreCase)) item.Selected = true;
                }
                _status.Text = ModEditor.DescribeModDir(ModEditor.ModsRoot(_ctx.GameDir));
            }
            finally
            {
                _list.EndUpdate();
                _loading = false;
            }
            UpdateSelection();
            _bInfo.Enabled = SelectedMod() != null;
        }

        private ModEntry SelectedMod()
        {
            if (_list == null || _list.SelectedItems.Count == 0) return null;
            return _list.SelectedItems[0].Tag as ModEntry;
        }

        private void UpdateSelection()
        {
            // With three MODs ticked the button reads the count form with 3 and the warning shows;
            // with one tick it shows no warning; with none it has the plain label.
            int n = _list.CheckedItems.Count;
            _bSave.Text = n > 0 ? Loc.T("btn.saveSelectionCount", n) : Loc.T("btn.saveSelection");
            _warn.Visible = n > 1;
        }

        /// <summary>
        /// Writes every MOD's tick into the chosen profile's options files (all profiles for
        /// "(all profiles)"): ticked MODs are enabled, the others disabled.
        /// </summary>
        private void SaveSelection()
        {
            // With no game or an empty list there are no rows to write.
            if (!_ctx.HasGame || _list.Items.Count == 0) return;
            string profile = SelectedProfile();
            int files = 0;
            try
            {
                // Every row is written, not only those whose tick changed, so unticked MODs are
                // set disabled in the chosen profile or in all profiles.
                for (int i = 0; i < _list.Items.Count; i++)
                {
                    var m = (ModEntry)_list.Items[i].Tag;
                    // Each MOD touches the same options files, so the largest count is the number of files written.
                    files = Math.Max(files, ModManager.SetEnabled(_ctx.Game, _ctx.GameDir, profile, m.Name, _list.Items[i].Checked));
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, Loc.T("msg.modToggleFailed", ex.Message), Loc.T("app.title"), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            // Rebuilding the list through ModManager.List shows each MOD's state as it is read
            // back after the writes.
            RefreshMods();
            _status.Text = Loc.T("msg.selectionSaved", files);
            _ctx.Status(_status.Text);
        }

        private void ModifyInfo()
        {
            ModEntry m = SelectedMod();
            if (m == null) return;
            // With no mod.info the user is asked first; answering Yes writes one via SetInfoName
            // with the MOD's name before the editor opens.
            if (!m.HasInfo)
            {
                if (MessageBox.Show(this, Loc.T("msg.createInfo"), Loc.T("app.title"),
                    MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes) return;
                ModEditor.SetInfoName(m.Directory, m.Name);
            }
            using (ModInfoForm f = new ModInfoForm(m.Directory))
            {
                // Cancelling returns early only when the entry reports info; otherwise control
                // falls through, so the file written by SetInfoName above is picked up by the
                // invalidation and notification.
                if (f.ShowDialog(this) != DialogResult.OK && m.HasInfo) return;
            }
            ModManager.InvalidateCache();
            _ctx.NotifyModListChanged();
        }
    }
}
