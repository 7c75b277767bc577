/*
 * Lists a vehicle definition's gun and machine-gun mounts, loads the selected one into a row of
 * edit fields, and adds, rewrites or removes mounts by rewriting the definition text. SetModel or
 * Reload reads the def through ModEditor and parses it with WeaponMounts.Parse. It then fills the
 * dropdown candidates and rebuilds the list, whose rows follow _mounts in order so a selected
 * index maps straight to a mount. Save, add and remove each derive new text from the _text
 * snapshot through WeaponMounts, write it with ModEditor, then call Reload so list and snapshot
 * match the file again. Dropdown candidates come from file names under the mod and game folders,
 * values already in the def, and foresight names found in the model file. The _loading flag keeps
 * list and field events quiet while state is rebuilt, and MountChanged tells the host when the
 * selection or weapon text changes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using TortaNor.Core;

namespace TortaNor.UI
{
    /// <summary>武器挂载编辑面板:编辑 def 中的 gun/mgun 枪位、弹药与直瞄。</summary>
    internal sealed class MountsTabControl : UserControl
    {
        private readonly MainContext _ctx;
        /// <summary>
        /// Lifetime of a cached folder scan: 30 × 600,000,000 ticks per minute = 18,000,000,000
        /// ticks, after which CachedFiles walks the folder again.
        /// </summary>
        private const long ChoiceCacheTicks = 30L * TimeSpan.TicksPerMinute;
        /// <summary>
        /// Fixed direction values offered by the type box after its leading blank entry; SelectType
        /// can append other values found in a def.
        /// </summary>
        private static readonly string[] TypeValues =
        {
            "mgun_aa", "mgun_hull", "mgun_coaxial",
            "mgun_rear", "mgun_left", "mgun_right"
        };

        private TextDocument _doc;
        private ModelEntry _model;
        /// <summary>
        /// Parsed mounts in the order they are shown in the list, so list index i and _mounts[i]
        /// always refer to the same mount after Reload.
        /// </summary>
        private readonly List<WeaponMount> _mounts = new List<WeaponMount>();
        /// <summary>
        /// Def text as last read; ApplyFields, AddPlace and RemovePlace all work from this
        /// snapshot, and the result replaces the whole file.
        /// </summary>
        private string _text = "";
        /// <summary>
        /// True while Reload rebuilds the list, so the selection and weapon-text handlers do not
        /// reload fields or raise MountChanged mid-rebuild.
        /// </summary>
        private bool _loading;
        /// <summary>
        /// Mod and game folder pair the candidate lists were last built for; starts empty, and the
        /// key is at least "|", so the first FillChoices always builds the lists.
        /// </summary>
        private string _choicesKey = "";
        /// <summary>
        /// Static, so every instance shares one scan per folder path; keys compare ignoring case,
        /// so "C:\Mod" and "c:\mod" hit the same entry.
        /// </summary>
        private static readonly Dictionary<string, string[]> _choiceCache = new Dictionary<string, string[]>(StringComparer.OrdinalIgnoreCase);
        private static readonly Dictionary<string, long> _choiceCacheAt = new Dictionary<string, long>(StringComparer.OrdinalIgnoreCase);
        private static readonly object _choiceLock = new object();
        /// <summary>
        /// Each set mirrors the values already in its combo (case-insensitive), so AddChoice and
        /// FillCombo can skip duplicates without searching Items.
        /// </summary>
        private readonly HashSet<string> _weaponHave = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        private readonly HashSet<string> _ammoHave = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        private readonly HashSet<string> _sightHave = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        private readonly HashSet<string> _crewHave = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        private readonly HashSet<string> _chargerHave = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        private ListView _list;
        private ComboBox _weapon, _ammo, _foresight, _type, _gunner, _charger;
        private NumericUpDown _mag;
        private CheckBox _basic;
        private Button _bSave, _bAdd, _bRemove;
        private Label _lblWeapon, _lblAmmo, _lblMag, _lblForesight, _lblDirection, _lblGunner, _lblCharger;

        public event EventHandler MountChanged;

        public MountsTabControl(MainContext ctx)
        {
            // BuildUi must run before ApplyTexts, which writes into the controls and column
            // headers it creates.
            _ctx = ctx;
            BuildUi();
            ApplyTexts();
            // Loc.Changed is reached through the type rather than an instance, so the subscription
            // holds this control until Dispose removes it.
            Loc.Changed += OnLocChanged;
        }

        private void OnLocChanged(object sender, EventArgs e)
        {
            ApplyTexts();
            // The folder key is unchanged here, so FillChoices only adds def and model values
            // without rescanning.
            FillChoices();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) Loc.Changed -= OnLocChanged;
            base.Dispose(disposing);
        }

        /// <summary>列表当前选中的挂载;未选中返回 null。</summary>
        public WeaponMount SelectedMount
        {
            get
            {
                // MultiSelect is false, so at most one index is selected; the range check guards
                // against list and _mounts going out of step.
                if (_list == null || _list.SelectedIndices.Count == 0) return null;
                int i = _list.SelectedIndices[0];
                return i >= 0 && i < _mounts.Count ? _mounts[i] : null;
            }
        }

        /// <summary>当前绑定的模型。</summary>
        public ModelEntry Model { get { return _model; } }

        // ----- UI 构建 -----

        private void BuildUi()
        {
            SuspendLayout();
            Dock = DockStyle.Fill;
            Padding = new Padding(2);

            var root = new TableLayoutPanel();
            root.Dock = DockStyle.Fill;
            root.ColumnCount = 1;
            root.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
            root.RowCount = 2;
            root.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
            root.RowStyles.Add(new RowStyle(SizeType.AutoSize));

            _list = new ListView();
            _list.Dock = DockStyle.Fill;
            _list.View = View.Details;
            _list.FullRowSelect = true;
            _list.MultiSelect = false;
            _list.HideSelection = false;
            _list.GridLines = true;
            // User selection changes reload the fields and notify the host; during Reload the
            // handler returns at once, and Reload calls LoadFields itself.
            _list.SelectedIndexChanged += delegate
            {
                if (_loading) return;
                LoadFields();
                UpdateButtons();
                RaiseMountChanged();
            };
            // Headers start empty; ApplyTexts fills them in the current language, in the same
            // order as the subitems Reload adds.
            _list.Columns.Add("", 70);
            _list.Columns.Add("", 170);
            _list.Columns.Add("", 170);
            _list.Columns.Add("", 84);
            _list.Columns.Add("", 110);
            _list.Columns.Add("", 110);
            root.Controls.Add(_list, 0, 0);

            var bottom = new TableLayoutPanel();
            bottom.Dock = DockStyle.Fill;
            bottom.AutoSize = true;
            bottom.Margin = new Padding(0);
            bottom.ColumnCount = 7;
            bottom.RowCount = 3;
            bottom.ColumnStyles.Add(ColAuto());
            bottom.ColumnStyles.Add(ColPercent(40f));
            bottom.ColumnStyles.Add(ColAuto());
            bottom.ColumnStyles.Add(ColPercent(36f));
            bottom.ColumnStyles.Add(ColAuto());
            bottom.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 60f));
            bottom.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 90f));
            bottom.RowStyles.Add(new RowStyle(SizeType.Absolute, 24f));
            bottom.RowStyles.Add(new RowStyle(SizeType.Absolute, 24f));
            bottom.RowStyles.Add(new RowStyle(SizeType.Absolute, 26f));

            _lblWeapon = FieldLabel();
            _weapon = Combo();
            // Only the weapon text raises MountChanged on typing; the other fields change nothing
            // outside the panel until saved.
            _weapon.TextChanged += delegate
            {
                if (_loading) return;
                RaiseMountChanged();
            };
            _lblAmmo = FieldLabel();
            _ammo = Combo();
            _lblMag = FieldLabel();
            _mag = new NumericUpDown();
            _mag.Minimum = 0;
            _mag.Maximum = 99999;
            _mag.Value = 5;                                               // 默认 5:只有弹药框有内容才写 count
            _mag.Dock = DockStyle.Fill;
            _mag.Margin = new Padding(0, 2, 5, 2);

            _lblForesight = FieldLabel();
            _foresight = Combo();
            _lblDirection = FieldLabel();
            _type = Combo();
            // DropDownList limits the direction to listed items, so SelectType adds unknown def
            // values as items before selecting them.
            _type.DropDownStyle = ComboBoxStyle.DropDownList;
            _lblGunner = FieldLabel();
            _gunner = Combo();
            _lblCharger = FieldLabel();
            _charger = Combo();

            _basic = new CheckBox();
            _basic.AutoSize = true;
            _basic.Margin = new Padding(8, 5, 2, 2);

            bottom.Controls.Add(_lblWeapon, 0, 0);
            bottom.Controls.Add(_weapon, 1, 0);
            bottom.Controls.Add(_lblAmmo, 2, 0);
            bottom.Controls.Add(_ammo, 3, 0);
            bottom.Controls.Add(_lblMag, 4, 0);
            bottom.Controls.Add(_mag, 5, 0);

            bottom.Controls.Add(_lblForesight, 0, 1);
            bottom.Controls.Add(_foresight, 1, 1);
            bottom.Controls.Add(_lblDirection, 2, 1);
            bottom.Controls.Add(_type, 3, 1);

            bottom.Controls.Add(_lblGunner, 0, 2);
            bottom.Controls.Add(_gunner, 1, 2);
            bottom.Controls.Add(_lblCharger, 2, 2);
            bottom.Controls.Add(_charger, 3, 2);
            bottom.Controls.Add(_basic, 4, 2);
            bottom.SetColumnSpan(_basic, 2);

            // Buttons get their captions in ApplyTexts; each click runs a write-then-Reload path.
            _bAdd = UiKit.Button(""); _bAdd.Click += delegate { AddMount(); };
            _bRemove = UiKit.Button(""); _bRemove.Click += delegate { RemoveMount(); };
            _bSave = UiKit.Button(""); _bSave.Click += delegate { SaveMount(); };
            _bAdd.Height = _bRemove.Height = _bSave.Height = 22;
            _bAdd.Padding = new Padding(4, 1, 4, 1);
            _bRemove.Padding = new Padding(4, 1, 4, 1);
            _bSave.Padding = new Padding(4, 1, 4, 1);
            _bAdd.MaximumSize = new System.Drawing.Size(0, 24);
            _bRemove.MaximumSize = new System.Drawing.Size(0, 24);
            _bSave.MaximumSize = new System.Drawing.Size(0, 24);
            _bAdd.Margin = new Padding(2, 0, 2, 0);
            _bRemove.Margin = new Padding(2, 0, 2, 0);
            _bSave.Margin = new Padding(2, 0, 2, 0);

            var buttons = new FlowLayoutPanel();
            buttons.AutoSize = true;
            buttons.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            buttons.WrapContents = false;
            buttons.FlowDirection = FlowDirection.TopDown;
            buttons.Anchor = AnchorStyles.Top | AnchorStyles.Left;
            buttons.Margin = new Padding(2, 2, 0, 0);
            buttons.Controls.Add(_bSave);
            buttons.Controls.Add(_bRemove);
            buttons.Controls.Add(_bAdd);
            // The button stack sits in the last column and spans all three field rows.
            bottom.Controls.Add(buttons, 6, 0);
            bottom.SetRowSpan(buttons, 3);

            root.Controls.Add(bottom, 0, 1);
            Controls.Add(root);
            ResumeLayout();
        }

        private void ApplyTexts()
        {
            _list.Columns[0].Text = Loc.T("wm.type");
            _list.Columns[1].Text = Loc.T("wm.weapon");
            _list.Columns[2].Text = Loc.T("wm.ammo");
            _list.Columns[3].Text = Loc.T("wm.magazine");
            _list.Columns[4].Text = Loc.T("wm.muzzle");
            _list.Columns[5].Text = Loc.T("wm.direction");
            _lblWeapon.Text = Loc.T("wm.weapon");
            _lblAmmo.Text = Loc.T("wm.ammo");
            _lblMag.Text = Loc.T("wm.magazine");
            _lblForesight.Text = Loc.T("wm.muzzle");
            _lblDirection.Text = Loc.T("wm.direction");
            _lblGunner.Text = Loc.T("wm.gunner");
            _lblCharger.Text = Loc.T("wm.charger");
            _basic.Text = Loc.T("wm.basic");
            _bSave.Text = Loc.T("btn.mountSave");
            _bAdd.Text = Loc.T("btn.add");
            _bRemove.Text = Loc.T("btn.remove");
            // Rebuilding the type items re-adds the blank first entry and keeps the chosen index.
            RebuildTypeItems();
            PerformLayout();
        }

        /// <summary>重建类型框:首项为空(不写类型),其后是固定类型名;保留选中索引。</summary>
        private void RebuildTypeItems()
        {
            if (_type == null) return;
            // Items.Clear drops the selection, so the index is saved first and restored only if it
            // still fits; a value SelectType appended past the fixed list is not re-added, so its
            // index falls outside and the box keeps no selection.
            int selected = _type.SelectedIndex;
            _type.BeginUpdate();
            _type.Items.Clear();
            _type.Items.Add("");
            for (int i = 0; i < TypeValues.Length; i++) _type.Items.Add(TypeValues[i]);
            _type.EndUpdate();
            if (selected >= 0 && selected < _type.Items.Count) _type.SelectedIndex = selected;
        }

        private static ColumnStyle ColAuto() { return new ColumnStyle(SizeType.AutoSize); }
        private static ColumnStyle ColPercent(float p) { return new ColumnStyle(SizeType.Percent, p); }

        private static Label FieldLabel()
        {
            return new Label { AutoSize = true, MinimumSize = new System.Drawing.Size(0, 18),
                TextAlign = System.Drawing.ContentAlignment.MiddleLeft,
                Margin = new Padding(0, 3, 2, 2) };
        }

        private static ComboBox Combo()
        {
            var c = new ThemedComboBox();
            c.Dock = DockStyle.Fill;
            c.Margin = new Padding(0, 1, 5, 1);
            return c;
        }

        private void RaiseMountChanged()
        {
            // Copies the delegate to a local before the null check, then swallows any handler
            // exception so a host error cannot stop a reload or save.
            var h = MountChanged;
            if (h == null) return;
            try { h(this, EventArgs.Empty); }
            catch (Exception) { /* 观察者宿主抛错不应带崩挂载面板 */ }
        }

        // ----- 数据绑定 -----

        /// <summary>绑定模型并重读其 def。模型为 null 或无 def 时清空并禁用按钮。</summary>
        public void SetModel(ModelEntry model)
        {
            _model = model;
            Reload();
        }

        /// <summary>重读当前模型的 def 并重建列表,默认选中首行。</summary>
        public void Reload()
        {
            // Reload can be reached through SetModel before BuildUi has made the list; in that
            // case nothing happens.
            if (_list == null) return;
            var watch = UiWatch.Start("挂载表：读 def + 解析挂载");
            _loading = true;
            try
            {
                _mounts.Clear();
                _list.Items.Clear();
                _doc = null;
                _text = "";
                // Fields and list are emptied first, so a missing, unreadable or binary def leaves
                // an empty panel with Add, Save and Remove disabled.
                ClearFields();

                if (_model != null && File.Exists(_model.DefPath))
                {
                    try { _doc = ModEditor.ReadText(_model.DefPath); }
                    catch (Exception ex) { _doc = null; _ctx.Status(Path.GetFileName(_model.DefPath) + ": " + ex.Message); }
                    // A binary def is treated like a missing one: _doc stays null and no mount is
                    // parsed.
                    if (_doc == null || _doc.IsBinary) _doc = null;
                }

                if (_doc != null)
                {
                    _text = _doc.Text;
                    _mounts.AddRange(WeaponMounts.Parse(_text));
                    // Candidates are filled after parsing so values used in this def join the
                    // dropdowns before rows and fields show them.
                    FillChoices();
                    for (int i = 0; i < _mounts.Count; i++)
                    {
                        WeaponMount m = _mounts[i];
                        var item = new ListViewItem(m.Place);
                        item.SubItems.Add(m.Weapon);
                        item.SubItems.Add(m.Ammo);
                        item.SubItems.Add(m.Count);
                        item.SubItems.Add(m.Foresight);
                        item.SubItems.Add(TypeDisplay(m.Type));
                        item.Tag = m;
                        _list.Items.Add(item);
                    }
                }

                // The first row is selected while _loading is true, so the handler does nothing
                // and LoadFields is called here once.
                if (_list.Items.Count > 0)
                {
                    _list.Items[0].Selected = true;
                    _list.Items[0].Focused = true;
                    LoadFields();
                }
            }
            finally { _loading = false; }
            // These run after the flag is cleared, so the host gets one MountChanged per reload
            // even when the def held no mounts.
            UpdateButtons();
            RaiseMountChanged();
            watch.Stop();
        }

        /// <summary>下拉候选:扫描 mod/游戏目录的武器与弹药文件,加上当前 def 已有值与模型中的直瞄块。</summary>
        private void FillChoices()
        {
            if (_weapon == null) return;
            string selWeapon = _weapon.Text;
            string selAmmo = _ammo.Text;
            // Example: ModDir "D:\m" and GameDir "" give "D:\m|"; the lists are cleared and
            // rebuilt only when this pair changes.
            string key = (_ctx.ModDir ?? "") + "|" + (_ctx.GameDir ?? "");
            // When the key matches, existing items stay and only new def and model values are
            // appended.
            if (!string.Equals(key, _choicesKey, StringComparison.OrdinalIgnoreCase))
            {
                _weapon.Items.Clear();
                _ammo.Items.Clear();
                _foresight.Items.Clear();
                _gunner.Items.Clear();
                _charger.Items.Clear();
                _weaponHave.Clear();
                _ammoHave.Clear();
                _sightHave.Clear();
                _crewHave.Clear();
                _chargerHave.Clear();

                // 武器/弹药候选取自 mod 与游戏目录下的文件。
                HashSet<string> weapons = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                HashSet<string> ammo = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                AddStuffChoices(weapons, ammo, _ctx.ModDir);
                if (_ctx.GameDir.Length > 0) AddStuffChoices(weapons, ammo, _ctx.GameDir);
                FillCombo(_weapon, weapons, _weaponHave);
                FillCombo(_ammo, ammo, _ammoHave);

                // 乘员候选。
                HashSet<string> crews = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                crews.Add("driver"); crews.Add("commander"); crews.Add("gunner");
                crews.Add("gunner2"); crews.Add("gunner3"); crews.Add("loader");
                // Both crew boxes get the same fixed names from one set, and each keeps its own
                // duplicate record.
                FillCombo(_gunner, crews, _crewHave);
                FillCombo(_charger, crews, _chargerHave);
                _choicesKey = key;
            }

            // 把当前 def 里已有的值补进各候选表 (去重)
            for (int i = 0; i < _mounts.Count; i++)
            {
                WeaponMount m = _mounts[i];
                AddChoice(_weapon, m.Weapon, _weaponHave);
                AddChoice(_ammo, m.Ammo, _ammoHave);
                AddChoice(_gunner, m.Gunner, _crewHave);
                AddChoice(_charger, m.Charger, _chargerHave);
                AddChoice(_foresight, m.Foresight, _sightHave);
            }

            // 模型文件中出现的直瞄块名。
            HashSet<string> sights = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            AddMdlForesights(sights);
            foreach (string s in sights) AddChoice(_foresight, s, _sightHave);

            // Clearing Items can reset the text, so the weapon and ammo text typed or loaded
            // before the rebuild is put back.
            _weapon.Text = selWeapon;
            _ammo.Text = selAmmo;
        }

        private static void FillCombo(ComboBox combo, HashSet<string> values, HashSet<string> have)
        {
            if (combo == null) return;
            List<string> sorted = new List<string>(values);
            // Sorting ignores case so names list in the same order the duplicate sets compare
            // them.
            sorted.Sort(StringComparer.OrdinalIgnoreCase);
            combo.Items.AddRange(sorted.ToArray());
            // Records what was added so later AddChoice calls skip these names.
            have.UnionWith(values);
        }

        private static void AddChoice(ComboBox combo, string value, HashSet<string> have)
        {
            // Empty def values are never offered as candidates.
            if (combo == null || string.IsNullOrEmpty(value) || have == null) return;
            // HashSet.Add returns false for a name already present in any case, so "Shell" is
            // skipped when "shell" is listed.
            if (!have.Add(value)) return;
            combo.Items.Add(value);
        }

        private static void AddStuffChoices(HashSet<string> weapons, HashSet<string> ammo, string root)
        {
            if (string.IsNullOrEmpty(root)) return;
            // Weapon candidates come from both gun and mgun folders; ammo from the shell folder
            // and the inventory ammo folder, both below the given root.
            AddFileChoices(weapons, Path.Combine(root, "resource\\set\\stuff\\gun"), false);
            AddFileChoices(weapons, Path.Combine(root, "resource\\set\\stuff\\mgun"), false);
            AddFileChoices(ammo, Path.Combine(root, "resource\\set\\stuff\\shell"), true);
            AddFileChoices(ammo, Path.Combine(root, "resource\\entity\\inventory\\-ammo"), true);
        }

        private static string[] CachedFiles(string dir)
        {
            // Time is taken once before the lookup, and a fresh scan is stamped with it as well.
            long now = DateTime.UtcNow.Ticks;
            lock (_choiceLock)
            {
                string[] files;
                long at;
                // A hit is used only while younger than ChoiceCacheTicks; an older entry falls
                // through to a new scan.
                if (_choiceCache.TryGetValue(dir, out files) && _choiceCacheAt.TryGetValue(dir, out at)
                    && now - at < ChoiceCacheTicks) return files;
            }
            string[] scan;
            // Scans every subfolder; any failure caches an empty list, so a broken folder gives no
            // candidates until the entry expires.
            try { scan = Directory.GetFiles(dir, "*", SearchOption.AllDirectories); }
            catch (Exception) { scan = new string[0]; }
            // The folder walk runs outside the lock so a slow scan does not block other lookups;
            // the later of two scans of one folder is the one stored.
            lock (_choiceLock)
            {
                _choiceCache[dir] = scan;
                _choiceCacheAt[dir] = now;
            }
            return scan;
        }

        private static void AddFileChoices(HashSet<string> target, string dir, bool ammoNames)
        {
            if (!Directory.Exists(dir)) return;
            string[] files = CachedFiles(dir);
            for (int i = 0; i < files.Length; i++)
            {
                string name = Path.GetFileName(files[i]);
                // Names starting with a dot are skipped; weapon candidates keep the full file name
                // with its extension.
                if (name.Length == 0 || name[0] == '.') continue;
                if (ammoNames)
                {
                    // 弹药只收 .ammo 文件,名字里的点换成空格。
                    string ext = Path.GetExtension(files[i]);
                    if (!string.Equals(ext, ".ammo", StringComparison.OrdinalIgnoreCase)) continue;
                    string ammoName = Path.GetFileNameWithoutExtension(files[i]);
                    // Example: "ap.76mm.ammo" becomes "ammo ap 76mm"; a file named only ".ammo"
                    // already failed the dot check above.
                    if (ammoName.Length > 0) target.Add("ammo " + ammoName.Replace('.', ' '));
                }
                else target.Add(name);
            }
        }

        /// <summary>把候选值排序后追加进下拉框。</summary>
        private static void FillCombo(ComboBox combo, HashSet<string> values)
        {
            List<string> sorted = new List<string>(values);
            sorted.Sort(StringComparer.OrdinalIgnoreCase);
            combo.Items.AddRange(sorted.ToArray());
        }

        /// <summary>直瞄候选:当前 .mdl 前 1MB 中出现的 foresight* 块名,供下拉参考。只读扫描,不改 .mdl。</summary>
        private void AddMdlForesights(HashSet<string> target)
        {
            // No model or no model path leaves the foresight candidates to def values only.
            if (_model == null || _model.MdlPath.Length == 0) return;
            try
            {
                byte[] bytes = File.ReadAllBytes(_model.MdlPath);
                // Only the first 1,048,576 bytes are decoded; names placed later in a larger model
                // file are not found.
                int scan = Math.Min(bytes.Length, 1024 * 1024);
                string asc = Encoding.ASCII.GetString(bytes, 0, scan);
                // ASCII decoding turns non-ASCII bytes into '?', which ends a match, so names
                // embedded in binary data still match; e.g. bytes "xForesight_2?" yield
                // "Foresight_2".
                MatchCollection ms = Regex.Matches(asc, @"foresight[0-9A-Za-z_]+", RegexOptions.IgnoreCase);
                for (int i = 0; i < ms.Count; i++)
                {
                    // "foresight" 自身不算候选,只收带后缀的块名。
                    if (ms[i].Value.Length > "foresight".Length) target.Add(ms[i].Value);
                }
            }
            catch (Exception) { /* 读取失败只丢这一组候选 */ }
        }

        private void ClearFields()
        {
            if (_weapon == null) return;
            _weapon.Text = "";
            _ammo.Text = "";
            _mag.Value = 0;
            _foresight.Text = "";
            _type.SelectedIndex = 0;
            _gunner.Text = "";
            _charger.Text = "";
            _basic.Checked = false;
        }

        private void LoadFields()
        {
            WeaponMount m = SelectedMount;
            // With no selected mount the fields are cleared, which also sets the count to 0 and
            // the type to the blank entry.
            if (m == null) { ClearFields(); return; }
            _weapon.Text = m.Weapon;
            _ammo.Text = m.Ammo;
            // The count is shown only if it parses into the box range; "120" shows 120, while "",
            // "abc" or "-3" show 0.
            _mag.Value = int.TryParse(m.Count, out int n) && n >= 0 && n <= 99999 ? n : 0;
            _foresight.Text = m.Foresight;
            SelectType(m.Type);
            _gunner.Text = m.Gunner;
            _charger.Text = m.Charger;
            _basic.Checked = m.Basic;
        }

        private void SelectType(string value)
        {
            string v = (value ?? "").Trim();
            if (v.Length == 0) { _type.SelectedIndex = 0; return; }
            int found = -1;
            for (int i = 0; i < _type.Items.Count; i++)
                if (string.Equals(_type.Items[i] as string, v, StringComparison.OrdinalIgnoreCase)) { found = i; break; }
            // A type not in the list is appended so the DropDownList can show it, and it stays
            // selectable for later mounts.
            if (found < 0) { _type.Items.Add(v); found = _type.Items.Count - 1; }
            _type.SelectedIndex = found;
        }

        private string SelectedType()
        {
            // Index 0 is the blank entry and -1 is no selection; both mean no type is written.
            if (_type.SelectedIndex <= 0) return "";
            string s = _type.SelectedItem as string;
            return s != null ? s.Trim() : "";
        }

        private string TypeDisplay(string value)
        {
            return value ?? "";
        }

        private void UpdateButtons()
        {
            // Add needs only a loaded def; Save and Remove also need a selected mount.
            bool has = _doc != null;
            bool sel = SelectedMount != null;
            _bAdd.Enabled = has;
            _bRemove.Enabled = sel;
            _bSave.Enabled = sel;
            // Fields stay editable without a selection because AddMount builds the new mount from
            // them.
            bool canEdit = has;
            _weapon.Enabled = canEdit;
            _ammo.Enabled = canEdit;
            _mag.Enabled = canEdit;
            _foresight.Enabled = canEdit;
            _type.Enabled = canEdit;
            _gunner.Enabled = canEdit;
            _charger.Enabled = canEdit;
            _basic.Enabled = canEdit;
        }

        /// <summary>从编辑框收集一条挂载;弹药为空则不写数量。</summary>
        private WeaponMount BuildFromFields(WeaponMount target)
        {
            // With a null target the place is empty, so neither the gun nor the mgun branch below
            // runs; SaveMount then copies place and span from the selection.
            string place = target == null ? "" : target.Place;
            string weapon = _weapon.Text.Trim();
            // A blank weapon shows a notice and returns null, and callers then write nothing.
            if (weapon.Length == 0)
            {
                MessageBox.Show(this, Loc.T("wm.weaponRequired"), Loc.T("app.title"),
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
                return null;
            }
            string ammo = _ammo.Text.Trim();
            // 弹药框有内容才写 count,否则留空 = 不写
            string count = "";
            // Example: ammo "ammo ap 76mm" with box value 40 writes count "40"; empty ammo writes
            // no count whatever the box shows.
            if (ammo.Length > 0)
            {
                count = ((int)_mag.Value).ToString();
            }
            string type = SelectedType();

            // "mgun1" does not start with "gun", so a place is at most one of the two kinds.
            bool isGun = place.StartsWith("gun", StringComparison.OrdinalIgnoreCase);
            bool isMgun = place.StartsWith("mgun", StringComparison.OrdinalIgnoreCase);

            var m = target ?? new WeaponMount();
            m.Place = place;
            m.Weapon = weapon;
            m.Ammo = ammo;
            m.Count = count;
            m.Foresight = _foresight.Text.Trim();
            m.Type = type;
            m.Basic = _basic.Checked;
            m.Gunner = _gunner.Text.Trim();
            m.Charger = _charger.Text.Trim();
            // A gun with no direction type gets RestoreIk set; a gun with a type keeps whatever
            // RestoreIk the target held.
            if (isGun && type.Length == 0) m.RestoreIk = true;
            if (isMgun)
            {
                // mgun:补默认联动骨与动画,已有值保留
                if (m.LinkBone.Length == 0) m.LinkBone = "mgun_rot";
                if (m.LinkAnimation.Length == 0) m.LinkAnimation = "off";
            }
            return m;
        }

        private void SaveMount()
        {
            WeaponMount sel = SelectedMount;
            if (sel == null || _doc == null) return;
            // The mount is built from the fields alone, then given the selected mount's place and
            // text span so ApplyFields can find the block to rewrite.
            WeaponMount built = BuildFromFields(null);
            if (built == null) return;
            built.PlaceStart = sel.PlaceStart;
            built.PlaceEnd = sel.PlaceEnd;
            built.Place = sel.Place;

            string newText = WeaponMounts.ApplyFields(_text, sel, built);
            // Identical text means the edit changes nothing; only a status message is shown and
            // the file is left untouched.
            if (string.Equals(newText, _text, StringComparison.Ordinal))
            {
                _ctx.Status(Loc.T("msg.propsNoChange"));
                return;
            }
            try
            {
                ModEditor.WriteText(_doc, newText);
                _ctx.Status(Loc.T("wm.saved", _doc.EncodingName));
                // Reload selects the first row, so the previous index is saved and reselected;
                // with MultiSelect off this replaces the first-row selection and fires the
                // handler, which loads the fields and notifies the host.
                int keep = _list.SelectedIndices.Count > 0 ? _list.SelectedIndices[0] : 0;
                Reload();
                if (keep >= 0 && keep < _list.Items.Count) { _list.Items[keep].Selected = true; _list.Items[keep].Focused = true; }
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, Loc.T("msg.fileSaveFailed",
                    _model == null ? "" : Path.GetFileName(_model.DefPath), ex.Message), Loc.T("app.title"),
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void AddMount()
        {
            if (_doc == null) return;
            // The free place is chosen from _mounts as read by the last Reload.
            string place = NextFreePlace();
            var m = new WeaponMount();
            m.Place = place;
            m.Weapon = _weapon.Text.Trim();
            m.Ammo = _ammo.Text.Trim();
            // 只有弹药框有内容才写数量,否则装载不给弹药(留空 = 不写)。
            m.Count = m.Ammo.Length > 0 ? ((int)_mag.Value).ToString() : "";
            m.Foresight = _foresight.Text.Trim();
            m.Type = SelectedType();
            m.Basic = _basic.Checked;
            m.Gunner = _gunner.Text.Trim();
            m.Charger = _charger.Text.Trim();
            // Same place rules as BuildFromFields: a gun with no type gets RestoreIk, and an mgun
            // always gets the default link bone "mgun_rot" and animation "off".
            m.RestoreIk = place.StartsWith("gun", StringComparison.OrdinalIgnoreCase) && m.Type.Length == 0;
            if (place.StartsWith("mgun", StringComparison.OrdinalIgnoreCase))
            {
                m.LinkBone = "mgun_rot";       // 联动骨
                m.LinkAnimation = "off";       // 动画
            }
            // The weapon check comes after building, but on a blank weapon nothing is written.
            if (m.Weapon.Length == 0)
            {
                MessageBox.Show(this, Loc.T("wm.weaponRequired"), Loc.T("app.title"),
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            // AddPlace returns the whole new def text; the write and Reload below make the new
            // mount appear in the list.
            string newText = WeaponMounts.AddPlace(_text, m);
            try
            {
                ModEditor.WriteText(_doc, newText);
                _ctx.Status(Loc.T("wm.saved", _doc.EncodingName));
                Reload();
                // After the reload the last row is selected, and the selection handler loads it
                // into the fields.
                if (_list.Items.Count > 0) { _list.Items[_list.Items.Count - 1].Selected = true; _list.Items[_list.Items.Count - 1].Focused = true; }
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, Loc.T("msg.fileSaveFailed",
                    _model == null ? "" : Path.GetFileName(_model.DefPath), ex.Message), Loc.T("app.title"),
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>新增挂载的坑位命名:先 "gun";已占则 "gun2..gun9",再无则 "mgun1..mgun9",都已占则 "mgun" + (挂载数+1)。</summary>
        private string NextFreePlace()
        {
            // Places compare ignoring case; "gun1" is never proposed, the first follow-up is
            // "gun2".
            if (CountPlace("gun") == 0) return "gun";
            for (int n = 2; n <= 9; n++)
            {
                string cand = "gun" + n;
                if (CountPlace(cand) == 0) return cand;
            }
            for (int n = 1; n <= 9; n++)
            {
                string cand = "mgun" + n;
                if (CountPlace(cand) == 0) return cand;
            }
            // Example: with gun, gun2..gun9 and mgun1..mgun9 all taken and 18 mounts, the result
            // is "mgun19".
            return "mgun" + (_mounts.Count + 1);
        }

        private int CountPlace(string place)
        {
            int c = 0;
            for (int i = 0; i < _mounts.Count; i++)
                if (string.Equals(_mounts[i].Place, place, StringComparison.OrdinalIgnoreCase)) c++;
            return c;
        }

        private void RemoveMount()
        {
            WeaponMount sel = SelectedMount;
            if (sel == null || _doc == null) return;
            string question = Loc.T("wm.confirmRemove", sel.Place);
            if (MessageBox.Show(this, question, Loc.T("app.title"),
                MessageBoxButtons.YesNo, MessageBoxIcon.Question) != System.Windows.Forms.DialogResult.Yes) return;
            // The row index is saved before the write so the selection can stay near the removed
            // row.
            int keep = _list.SelectedIndices.Count > 0 ? _list.SelectedIndices[0] : 0;
            string newText = WeaponMounts.RemovePlace(_text, sel);
            try
            {
                ModEditor.WriteText(_doc, newText);
                Reload();
                if (_mounts.Count > 0)
                {
                    // The index is clamped to the shorter list: removing row 2 of 3 leaves 2 rows,
                    // and min(2, 1) selects row 1.
                    int idx = Math.Min(keep, _list.Items.Count - 1);
                    if (idx >= 0) _list.Items[idx].Selected = true;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, Loc.T("msg.fileSaveFailed",
                    _model == null ? "" : Path.GetFileName(_model.DefPath), ex.Message), Loc.T("app.title"),
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
    }
}
