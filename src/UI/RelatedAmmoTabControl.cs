/*
 * Lists .ammo files from the mod and game folders whose names contain the caliber of the selected
 * weapon mount, and opens the chosen file in StuffEditorForm or reveals it on disk. SetMount
 * stores the model and mount and calls Reload. Reload gets the caliber from CaliberOfMount, which
 * reads the ammo name from the gun file that GunTabControl.FindGun locates, or else uses the
 * mount's own ammo string. Each list item keeps its full file path in Tag, and the edit and locate
 * actions read it from there.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using TortaNor.Core;

namespace TortaNor.UI
{
    // 标签：相关弹药。按选中挂载点的口径筛出mod和游戏里的炮弹：双击/编辑按钮
    // 打开弹药编辑窗。口径用炮的弹药名判定（FindGun取炮的弹药名 -> 含该名的*.ammo），
    // 炮找不到时退回挂载点的弹药名
    internal sealed class RelatedAmmoTabControl : UserControl
    {
        private readonly MainContext _ctx;
        private ModelEntry _model;
        private WeaponMount _mount;
        private ListView _list;
        private Label _hint;
        private Button _bEdit, _bRefresh, _bLocate;

        public RelatedAmmoTabControl(MainContext ctx)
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
            layout.RowCount = 2;
            layout.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
            layout.RowStyles.Add(new RowStyle(SizeType.AutoSize));

            _list = new ListView();
            _list.Dock = DockStyle.Fill;
            _list.View = View.Details;
            _list.FullRowSelect = true;
            _list.MultiSelect = false;
            _list.HideSelection = false;
            _list.GridLines = true;
            // Column 0 shows the file name and column 1 the type label from AmmoType; ApplyTexts
            // fills in the headers.
            _list.Columns.Add("", 320);
            _list.Columns.Add("", 100);
            // Double-clicking does the same as the edit button.
            _list.DoubleClick += delegate { EditSelected(); };
            layout.Controls.Add(_list, 0, 0);

            var bar = new FlowLayoutPanel();
            bar.Dock = DockStyle.Fill;
            bar.AutoSize = true;
            bar.WrapContents = false;
            _hint = new Label();
            _hint.AutoSize = true;
            _hint.Margin = new Padding(2, 8, 12, 2);
            _hint.ForeColor = Theme.Muted;
            _bEdit = UiKit.Button("");
            _bEdit.Click += delegate { EditSelected(); };
            _bRefresh = UiKit.Button("");
            _bRefresh.Click += delegate { Reload(); };
            _bLocate = UiKit.Button("");
            _bLocate.Click += delegate { LocateSelected(); };
            bar.Controls.Add(_hint);
            bar.Controls.Add(_bEdit);
            bar.Controls.Add(_bRefresh);
            bar.Controls.Add(_bLocate);
            layout.Controls.Add(bar, 0, 1);

            Controls.Add(layout);
            ResumeLayout();
        }

        private void ApplyTexts()
        {
            _list.Columns[0].Text = Loc.T("col.file");
            _list.Columns[1].Text = Loc.T("col.type");
            _bEdit.Text = Loc.T("btn.edit");
            _bRefresh.Text = Loc.T("btn.refresh");
            _bLocate.Text = Loc.T("btn.locateFile");
            // The select hint is restored on a language change only while no mount is set, so the
            // caliber hint set by Reload is kept.
            if (_hint != null && _mount == null) _hint.Text = Loc.T("ammo.selectHint");
        }

        // 选中的挂载点变了：按该挂载点的口径重筛
        public void SetMount(ModelEntry model, WeaponMount mount)
        {
            _model = model;
            _mount = mount;
            Reload();
        }

        public void Reload()
        {
            if (_list == null) return;
            // BeginUpdate is paired with EndUpdate in the finally block, so the early return for a
            // missing mount or model still resumes drawing.
            _list.BeginUpdate();
            try
            {
                _list.Items.Clear();
                if (_mount == null || _model == null)
                {
                    _hint.Text = Loc.T("ammo.selectHint");
                    return;
                }
                string caliber = CaliberOfMount(_mount, _ctx.ModDir, _ctx.GameDir);
                // An empty caliber is shown as * and turns off the name filter, so every .ammo
                // file not starting with mgun or hmgun is listed.
                _hint.Text = Loc.T("ammo.related", caliber.Length == 0 ? "*" : caliber);
                // This is the third search root, resource/entity/inventory/-ammo, joined with the
                // platform separator.
                string sub3 = Path.Combine("resource", "entity") + Path.DirectorySeparatorChar + "inventory" + Path.DirectorySeparatorChar + "-ammo";
                // Mod roots come before game roots, so mod files are listed first. Roots that
                // don't exist are skipped below.
                string[] roots = new string[]
                {
                    Path.Combine(_ctx.ModDir, "resource" + Path.DirectorySeparatorChar + "set" + Path.DirectorySeparatorChar + "stuff" + Path.DirectorySeparatorChar + "shell"),
                    Path.Combine(_ctx.ModDir, "resource" + Path.DirectorySeparatorChar + "set" + Path.DirectorySeparatorChar + "stuff" + Path.DirectorySeparatorChar + "ammo"),
                    Path.Combine(_ctx.ModDir, sub3),
                    Path.Combine(_ctx.GameDir, "resource" + Path.DirectorySeparatorChar + "set" + Path.DirectorySeparatorChar + "stuff" + Path.DirectorySeparatorChar + "shell"),
                    Path.Combine(_ctx.GameDir, "resource" + Path.DirectorySeparatorChar + "set" + Path.DirectorySeparatorChar + "stuff" + Path.DirectorySeparatorChar + "ammo"),
                    Path.Combine(_ctx.GameDir, sub3)
                };
                // Keys are full paths compared ignoring case, so a file reached from two roots is
                // listed once. Same-named files in the mod and the game have different paths, so
                // both appear.
                var seen = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                for (int r = 0; r < roots.Length; r++)
                {
                    if (!Directory.Exists(roots[r])) continue;
                    string[] files;
                    // A folder tree that can't be enumerated is skipped as a whole instead of
                    // stopping the listing.
                    try { files = Directory.GetFiles(roots[r], "*.ammo", SearchOption.AllDirectories); }
                    catch { continue; }
                    // Sorting each root separately keeps names alphabetical within a root while
                    // the mod-then-game root order stays.
                    Array.Sort(files, StringComparer.OrdinalIgnoreCase);
                    for (int i = 0; i < files.Length; i++)
                    {
                        string name = Path.GetFileName(files[i]);
                        string lower = name.ToLowerInvariant();
                        // Files whose names start with mgun or hmgun are always left out, whatever
                        // the caliber.
                        if (lower.StartsWith("mgun") || lower.StartsWith("hmgun")) continue;
                        // This is a plain substring test on the lowercased name: caliber ABC keeps
                        // x_abc_1.ap.ammo.
                        if (caliber.Length > 0 && lower.IndexOf(caliber.ToLowerInvariant()) < 0) continue;
                        if (!seen.Add(files[i])) continue;
                        var item = new ListViewItem(name);
                        item.SubItems.Add(AmmoType(name));
                        item.Tag = files[i];
                        _list.Items.Add(item);
                    }
                }
            }
            finally
            {
                _list.EndUpdate();
            }
        }

        /// <summary>
        /// Maps the shell-type suffix before .ammo to a label. Both .fg and .he give HE, and an
        /// unknown suffix gives an empty string.
        /// </summary>
        private static string AmmoType(string name)
        {
            string n = name.ToLowerInvariant();
            if (n.EndsWith(".apcr.ammo")) return "APCR";
            if (n.EndsWith(".ap.ammo")) return "AP";
            if (n.EndsWith(".heat.ammo")) return "HEAT";
            if (n.EndsWith(".fg.ammo") || n.EndsWith(".he.ammo")) return "HE";
            if (n.EndsWith(".atgm.ammo")) return "ATGM";
            if (n.EndsWith(".smoke.ammo")) return "SMOKE";
            return "";
        }

        // 挂载点口径：炮('weapon' -> FindGun)的弹药名(filling "ammo x" 的 x)。炮找不到时
        // 退回挂载口径归一化(ammo "e_ammo ..." -> e_ammo)
        private static string CaliberOfMount(WeaponMount mount, string modDir, string gameDir)
        {
            // FindGun returns an empty string when no gun file is found, and the mount's ammo
            // string is used instead.
            string gun = GunTabControl.FindGun(modDir, gameDir, mount.Weapon);
            if (gun.Length > 0)
            {
                try
                {
                    string gsrc = ByteUtil.ToAnsi(File.ReadAllBytes(gun));
                    // Captures the first token after { filling "ammo, stopping at whitespace or a
                    // quote: {filling "ammo e_ammo 30" yields e_ammo.
                    Match gm = Regex.Match(gsrc, @"\{\s*filling\s+""ammo\s+([^\s""]+)", RegexOptions.IgnoreCase);
                    if (gm.Success) return gm.Groups[1].Value;
                }
                catch { }
            }
            // This is the fallback when the gun is missing, unreadable or has no filling line. For
            // example, ammo e_ammo 40 loses its five-character "ammo " prefix and then everything
            // from the first space, giving e_ammo. A null Ammo gives an empty caliber.
            string a = (mount.Ammo ?? "").Trim();
            if (a.StartsWith("ammo ", StringComparison.OrdinalIgnoreCase)) a = a.Substring(5).Trim();
            int sp = a.IndexOf(' ');
            if (sp > 0) a = a.Substring(0, sp);
            return a;
        }

        private void EditSelected()
        {
            if (_list.SelectedItems.Count == 0) return;
            // Tag holds the full path that Reload stored.
            string path = _list.SelectedItems[0].Tag as string;
            if (path != null) StuffEditorForm.Edit(this, _ctx, path);
        }

        private void LocateSelected()
        {
            if (_list.SelectedItems.Count == 0) return;
            string path = _list.SelectedItems[0].Tag as string;
            if (!string.IsNullOrEmpty(path)) UiKit.Reveal(path);
        }
    }
}
