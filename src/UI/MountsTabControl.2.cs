/*
 * A WinForms panel that lists the weapon mounts parsed from a model's definition text and edits
 * them one at a time. SetModel or Reload reads the definition file through ModEditor, parses it
 * with WeaponMounts.Parse and fills the list and the choice combos, and selecting a row copies
 * that mount into the editor row. Save, add and remove each build new text from the cached _text
 * with a WeaponMounts helper and write it through ModEditor. They then call Reload, so _mounts,
 * the list rows and _text are rebuilt from the saved file. The _loading flag keeps selection
 * handlers quiet during that rebuild, and Loc.Changed refreshes every visible text.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;

using TortaNor.Core;

namespace TortaNor.UI
{
    internal sealed class MountsTabControl : UserControl
    {
        /// <summary>
        /// Direction values offered in _type after a blank entry at index 0, so combo index i maps
        /// to TypeValues[i - 1]; SelectType may append further values read from a file.
        /// </summary>
        private static readonly string[] TypeValues = new string[] { "mgun_aa", "mgun_hull", "mgun_coaxial", "mgun_rear", "mgun_left", "mgun_right" };

        private readonly MainContext _ctx;
        /// <summary>
        /// Stays null when there is no model, the file is missing, reading failed or the document
        /// is binary; UpdateButtons then disables editing and adding.
        /// </summary>
        private TextDocument _doc;
        private readonly List<WeaponMount> _mounts = new List<WeaponMount>();
        private ModelEntry _model;
        /// <summary>
        /// The exact text the current mounts were parsed from; every edit is computed from it and
        /// the whole result is written back.
        /// </summary>
        private string _text = "";
        /// <summary>
        /// True while Reload repopulates the list, so the selection handler does not run LoadFields
        /// and raise MountChanged for each intermediate selection.
        /// </summary>
        private bool _loading;
        private ListView _list;
        private ComboBox _weapon, _ammo, _foresight, _type, _gunner, _charger;
        private NumericUpDown _mag;
        private CheckBox _basic;
        private Button _bSave, _bAdd, _bRemove;
        private Label _lblWeapon, _lblAmmo, _lblMag, _lblForesight, _lblDirection, _lblGunner, _lblCharger;

        public event EventHandler MountChanged;

        /// <summary>
        /// BuildUi must run before ApplyTexts because ApplyTexts writes into the controls it
        /// creates; no model is loaded until SetModel is called.
        /// </summary>
        public MountsTabControl(MainContext ctx)
        {
            _ctx = ctx;
            BuildUi();
            ApplyTexts();
            Loc.Changed += OnLocChanged;
        }

        private void OnLocChanged(object sender, EventArgs e)
        {
            ApplyTexts();
            FillChoices();
        }

        protected override void Dispose(bool disposing)
        {
            // Removes the handler added in the constructor, so Loc.Changed no longer holds this
            // control after it is disposed.
            if (disposing) Loc.Changed -= OnLocChanged;
            base.Dispose(disposing);
        }

        /// <summary>
        /// Relies on list rows being added in the same order as _mounts, so a row index is also a
        /// _mounts index; returns null when nothing is selected or the index is out of range.
        /// </summary>
        public WeaponMount SelectedMount
        {
            get
            {
                if (_list == null || _list.SelectedIndices.Count == 0) return null;
                int i = _list.SelectedIndices[0];
                return i >= 0 && i < _mounts.Count ? _mounts[i] : null;
            }
        }

        public ModelEntry Model { get { return _model; } }

        private void BuildUi()
        {
            SuspendLayout();
            Dock = DockStyle.Fill;
            Padding = new Padding(2);

            TableLayoutPanel root = new TableLayoutPanel();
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
            // Runs only for user-driven selection changes; during Reload the flag blocks it and
            // Reload loads the fields itself.
            _list.SelectedIndexChanged += delegate
            {
                if (_loading) return;
                LoadFields();
                UpdateButtons();
                RaiseMountChanged();
            };
            // Headers start blank and are filled by ApplyTexts; the column order matches the
            // subitems Reload adds: place, weapon, ammo, count, foresight and type.
            _list.Columns.Add("", 70);
            _list.Columns.Add("", 170);
            _list.Columns.Add("", 170);
            _list.Columns.Add("", 84);
            _list.Columns.Add("", 110);
            _list.Columns.Add("", 110);
            root.Controls.Add(_list, 0, 0);

            TableLayoutPanel editor = new TableLayoutPanel();
            editor.Dock = DockStyle.Fill;
            editor.AutoSize = true;
            editor.Margin = new Padding(0);
            // Five label and field pairs share the first ten columns across two rows, and the last
            // fixed 205-pixel column holds the button strip on the second row.
            editor.ColumnCount = 11;
            editor.RowCount = 2;
            editor.ColumnStyles.Add(ColAuto());
            editor.ColumnStyles.Add(ColPercent(16f));
            editor.ColumnStyles.Add(ColAuto());
            editor.ColumnStyles.Add(ColPercent(16f));
            editor.ColumnStyles.Add(ColAuto());
            editor.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 54f));
            editor.ColumnStyles.Add(ColAuto());
            editor.ColumnStyles.Add(ColPercent(10f));
            editor.ColumnStyles.Add(ColAuto());
            editor.ColumnStyles.Add(ColPercent(10f));
            editor.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 205f));
            editor.RowStyles.Add(new RowStyle(SizeType.Absolute, 26f));
            editor.RowStyles.Add(new RowStyle(SizeType.Absolute, 30f));

            _lblWeapon = FieldLabel();
            _weapon = Combo();
            // Of the editor fields, only the weapon combo raises MountChanged while its text is
            // edited.
            _weapon.TextChanged += delegate { if (!_loading) RaiseMountChanged(); };
            _lblAmmo = FieldLabel();
            _ammo = Combo();
            _lblMag = FieldLabel();
            _mag = new NumericUpDown();
            _mag.Minimum = 0;
            _mag.Maximum = 99999;
            // This starting value shows only until the first Reload, whose ClearFields sets it to
            // 0.
            _mag.Value = 5;
            _mag.Dock = DockStyle.Fill;
            _mag.Margin = new Padding(2, 2, 6, 2);
            _lblForesight = FieldLabel();
            _foresight = Combo();
            _lblDirection = FieldLabel();
            _type = Combo();
            // DropDownList allows only listed items to be chosen, which is why SelectType appends
            // values that are not in TypeValues.
            _type.DropDownStyle = ComboBoxStyle.DropDownList;
            _lblGunner = FieldLabel();
            _gunner = Combo();
            _lblCharger = FieldLabel();
            _charger = Combo();
            _basic = new CheckBox();
            _basic.AutoSize = true;
            _basic.Margin = new Padding(10, 6, 4, 2);

            editor.Controls.Add(_lblWeapon, 0, 0);
            editor.Controls.Add(_weapon, 1, 0);
            editor.Controls.Add(_lblAmmo, 2, 0);
            editor.Controls.Add(_ammo, 3, 0);
            editor.Controls.Add(_lblMag, 4, 0);
            editor.Controls.Add(_mag, 5, 0);
            editor.Controls.Add(_lblForesight, 6, 0);
            editor.Controls.Add(_foresight, 7, 0);
            editor.Controls.Add(_lblDirection, 8, 0);
            editor.Controls.Add(_type, 9, 0);
            editor.Controls.Add(_lblGunner, 0, 1);
            editor.Controls.Add(_gunner, 1, 1);
            editor.Controls.Add(_lblCharger, 2, 1);
            editor.Controls.Add(_charger, 3, 1);
            editor.Controls.Add(_basic, 4, 1);
            // The check box spans columns 4 to 9 of the second row, leaving column 10 for the
            // buttons.
            editor.SetColumnSpan(_basic, 6);

            _bAdd = UiKit.Button("");
            _bAdd.Click += delegate { AddMount(); };
            _bRemove = UiKit.Button("");
            _bRemove.Click += delegate { RemoveMount(); };
            _bSave = UiKit.Button("");
            _bSave.Click += delegate { SaveMount(); };

            _bAdd.Height = _bRemove.Height = _bSave.Height = 25;
            _bAdd.Padding = new Padding(5, 2, 5, 2);
            _bRemove.Padding = new Padding(5, 2, 5, 2);
            _bSave.Padding = new Padding(5, 2, 5, 2);
            _bAdd.Margin = new Padding(2, 1, 2, 1);
            _bRemove.Margin = new Padding(2, 1, 2, 1);
            _bSave.Margin = new Padding(2, 1, 2, 1);

            FlowLayoutPanel buttons = new FlowLayoutPanel();
            buttons.AutoSize = true;
            buttons.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            buttons.WrapContents = false;
            // With right-to-left flow the first control added sits rightmost, so the strip reads
            // Add, Remove, Save from left to right.
            buttons.FlowDirection = FlowDirection.RightToLeft;
            buttons.Margin = new Padding(0, 2, 0, 0);
            buttons.Controls.Add(_bSave);
            buttons.Controls.Add(_bRemove);
            buttons.Controls.Add(_bAdd);

            editor.Controls.Add(buttons, 10, 1);
            root.Controls.Add(editor, 0, 1);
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
            // Called on every language change so the type combo is rebuilt together with the other
            // texts.
            RebuildTypeItems();
            PerformLayout();
        }

        private void RebuildTypeItems()
        {
            if (_type == null) return;
            // The index is saved because clearing the items drops the selection; it is restored
            // only if still in range.
            int selected = _type.SelectedIndex;
            _type.BeginUpdate();
            _type.Items.Clear();
            _type.Items.Add("");
            for (int i = 0; i < TypeValues.Length; i++) _type.Items.Add(TypeValues[i]);
            _type.EndUpdate();
            // Extra values that SelectType appended are not rebuilt, so a selection that pointed
            // past the standard list is lost, and SelectedType then returns an empty string.
            if (selected >= 0 && selected < _type.Items.Count) _type.SelectedIndex = selected;
        }

        private static ColumnStyle ColAuto() { return new ColumnStyle(SizeType.AutoSize); }
        private static ColumnStyle ColPercent(float p) { return new ColumnStyle(SizeType.Percent, p); }

        private static Label FieldLabel()
        {
            return new Label {
                AutoSize = true,
                MinimumSize = new Size(0, 20),
                TextAlign = ContentAlignment.MiddleLeft,
                Margin = new Padding(2, 4, 4, 2)
            };
        }

        private static ComboBox Combo()
        {
            ComboBox c = new ThemedComboBox();
            c.Dock = DockStyle.Fill;
            c.Margin = new Padding(2, 2, 6, 2);
            return c;
        }

        /// <summary>
        /// Any exception thrown by a subscriber is caught and discarded, so a failing handler
        /// cannot interrupt Reload or a selection change.
        /// </summary>
        private void RaiseMountChanged()
        {
            if (MountChanged != null)
            {
                try { MountChanged(this, EventArgs.Empty); } catch { }
            }
        }

        public void SetModel(ModelEntry model)
        {
            _model = model;
            Reload();
        }

        /// <summary>
        /// Resets all state and then rebuilds it from the model's definition file; a read error is
        /// reported in the status bar and leaves the panel empty rather than throwing.
        /// </summary>
        public void Reload()
        {
            if (_list == null) return;
            // The try/finally guarantees the flag is cleared even if parsing or filling throws.
            _loading = true;
            try
            {
                _mounts.Clear();
                _list.Items.Clear();
                _doc = null;
                _text = "";
                ClearFields();

                if (_model != null && File.Exists(_model.DefPath))
                {
                    try { _doc = ModEditor.ReadText(_model.DefPath); }
                    catch (Exception ex)
                    {
                        _doc = null;
                        _ctx.Status(Path.GetFileName(_model.DefPath) + ": " + ex.Message);
                    }
                    // A binary document is treated the same as an unreadable one, so no mounts are
                    // shown for it.
                    if (_doc == null || _doc.IsBinary) _doc = null;
                }

                if (_doc != null)
                {
                    _text = _doc.Text;
                    _mounts.AddRange(WeaponMounts.Parse(_text));
                    // Runs after parsing so the weapons, ammo, foresights and crew names used by
                    // the current mounts appear among the choices.
                    FillChoices();
                    for (int i = 0; i < _mounts.Count; i++)
                    {
                        WeaponMount m = _mounts[i];
                        ListViewItem item = new ListViewItem(m.Place);
                        item.SubItems.Add(m.Weapon);
                        item.SubItems.Add(m.Ammo);
                        // Count is kept as the raw string from the text; LoadFields converts it
                        // for the numeric field.
                        item.SubItems.Add(m.Count);
                        item.SubItems.Add(m.Foresight);
                        item.SubItems.Add(TypeDisplay(m.Type));
                        item.Tag = m;
                        _list.Items.Add(item);
                    }
                }
                // The first row is selected while _loading is still true, so LoadFields is called
                // directly instead of through the selection handler.
                if (_list.Items.Count > 0)
                {
                    _list.Items[0].Selected = true;
                    _list.Items[0].Focused = true;
                    LoadFields();
                }
            }
            finally
            {
                _loading = false;
            }
            // Runs after the flag is cleared, so listeners see one notification per reload with
            // the final selection in place.
            UpdateButtons();
            RaiseMountChanged();
        }

        /// <summary>
        /// Rebuilds the five suggestion lists from the mod folder, the game folder, the loaded
        /// mounts and the model's mdl file; the typed weapon and ammo texts are saved first and put
        /// back afterwards.
        /// </summary>
        private void FillChoices()
        {
            if (_weapon == null) return;
            string weapon = _weapon.Text;
            string ammo = _ammo.Text;
            _weapon.Items.Clear();
            _ammo.Items.Clear();
            _foresight.Items.Clear();
            _gunner.Items.Clear();
            _charger.Items.Clear();

            HashSet<string> weapons = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            HashSet<string> ammoValues = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            HashSet<string> foresights = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            HashSet<string> soldiers = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            // These crew names are always offered to both the gunner and charger combos, even when
            // no mount uses them.
            soldiers.Add("driver");
            soldiers.Add("commander");
            soldiers.Add("gunner");
            soldiers.Add("gunner2");
            soldiers.Add("gunner3");
            soldiers.Add("loader");

            AddStuffChoices(weapons, ammoValues, _ctx.ModDir);
            // AddStuffChoices already ignores an empty or null root; GameDir is additionally
            // skipped here when its length is zero.
            if (_ctx.GameDir.Length > 0) AddStuffChoices(weapons, ammoValues, _ctx.GameDir);
            for (int i = 0; i < _mounts.Count; i++)
            {
                WeaponMount m = _mounts[i];
                if (m.Weapon.Length > 0) weapons.Add(m.Weapon);
                if (m.Ammo.Length > 0) ammoValues.Add(m.Ammo);
                if (m.Foresight.Length > 0) foresights.Add(m.Foresight);
                if (m.Gunner.Length > 0) soldiers.Add(m.Gunner);
                if (m.Charger.Length > 0) soldiers.Add(m.Charger);
            }
            AddMdlForesights(foresights);

            FillCombo(_weapon, weapons);
            FillCombo(_ammo, ammoValues);
            FillCombo(_foresight, foresights);
            FillCombo(_gunner, soldiers);
            FillCombo(_charger, soldiers);

            _weapon.Text = weapon;
            _ammo.Text = ammo;
        }

        /// <summary>
        /// Files under the gun and mgun folders become weapon names, file name and extension
        /// included; the shell and -ammo folders contribute ammo entries built by AddFileChoices.
        /// </summary>
        private static void AddStuffChoices(HashSet<string> weapons, HashSet<string> ammo, string root)
        {
            if (string.IsNullOrEmpty(root)) return;
            AddFileChoices(weapons, Path.Combine(root, "resource\\set\\stuff\\gun"), false);
            AddFileChoices(weapons, Path.Combine(root, "resource\\set\\stuff\\mgun"), false);
            AddFileChoices(ammo, Path.Combine(root, "resource\\set\\stuff\\shell"), true);
            AddFileChoices(ammo, Path.Combine(root, "resource\\entity\\inventory\\-ammo"), true);
        }

        /// <summary>
        /// Searches the directory recursively and skips dot-files; a listing failure silently adds
        /// nothing. For ammo, only .ammo files count, e.g. bullet.12mm.ammo becomes "ammo bullet
        /// 12mm", since the extension is dropped and the remaining dots become spaces.
        /// </summary>
        private static void AddFileChoices(HashSet<string> target, string dir, bool ammoNames)
        {
            if (!Directory.Exists(dir)) return;
            string[] files;
            try { files = Directory.GetFiles(dir, "*", SearchOption.AllDirectories); }
            catch { return; }
            for (int i = 0; i < files.Length; i++)
            {
                string name = Path.GetFileName(files[i]);
                if (name.Length == 0 || name[0] == '.') continue;
                if (ammoNames)
                {
                    string ext = Path.GetExtension(files[i]);
                    if (!string.Equals(ext, ".ammo", StringComparison.OrdinalIgnoreCase)) continue;
                    string ammoName = Path.GetFileNameWithoutExtension(files[i]);
                    if (ammoName.Length > 0) target.Add("ammo " + ammoName.Replace('.', ' '));
                }
                else
                {
                    target.Add(name);
                }
            }
        }

        /// <summary>
        /// The sets compare case-insensitively, so the casing added first wins and the list is
        /// sorted without regard to case.
        /// </summary>
        private static void FillCombo(ComboBox combo, HashSet<string> values)
        {
            List<string> sorted = new List<string>(values);
            sorted.Sort(StringComparer.OrdinalIgnoreCase);
            combo.Items.AddRange(sorted.ToArray());
        }

        /// <summary>
        /// Reads at most the first 1 MiB of the model file as ASCII, where bytes above 127 become
        /// '?', and collects tokens such as foresight1 as muzzle choices; any read error simply
        /// adds nothing.
        /// </summary>
        private void AddMdlForesights(HashSet<string> target)
        {
            if (_model == null || _model.MdlPath.Length == 0) return;
            try
            {
                byte[] raw = File.ReadAllBytes(_model.MdlPath);
                int len = Math.Min(raw.Length, 1024 * 1024);
                string s = Encoding.ASCII.GetString(raw, 0, len);
                MatchCollection matches = Regex.Matches(s, "foresight[0-9A-Za-z_]+", RegexOptions.IgnoreCase);
                for (int i = 0; i < matches.Count; i++)
                {
                    if (matches[i].Value.Length > "foresight".Length) target.Add(matches[i].Value);
                }
            }
            catch { }
        }

        /// <summary>
        /// Index 0 of the type combo is the blank entry, meaning no direction.
        /// </summary>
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
            if (m == null)
            {
                ClearFields();
                return;
            }
            _weapon.Text = m.Weapon;
            _ammo.Text = m.Ammo;
            int magazine;
            // Only a count that parses and fits the control's 0 to 99999 range is shown; "30"
            // shows 30, while "abc", "-1" or "100000" show 0. This avoids the out-of-range
            // exception NumericUpDown.Value throws.
            _mag.Value = int.TryParse(m.Count, out magazine) && magazine >= 0 && magazine <= 99999 ? magazine : 0;
            _foresight.Text = m.Foresight;
            SelectType(m.Type);
            _gunner.Text = m.Gunner;
            _charger.Text = m.Charger;
            _basic.Checked = m.Basic;
        }

        /// <summary>
        /// Matches the value case-insensitively against the combo items; a blank value selects the
        /// empty entry, and an unknown one such as a custom direction is appended, so the file's
        /// value is still shown and saved.
        /// </summary>
        private void SelectType(string value)
        {
            string v = (value ?? "").Trim();
            if (v.Length == 0)
            {
                _type.SelectedIndex = 0;
                return;
            }
            int found = -1;
            for (int i = 0; i < _type.Items.Count; i++)
            {
                if (string.Equals(_type.Items[i] as string, v, StringComparison.OrdinalIgnoreCase))
                {
                    found = i;
                    break;
                }
            }
            if (found < 0)
            {
                _type.Items.Add(v);
                found = _type.Items.Count - 1;
            }
            _type.SelectedIndex = found;
        }

        /// <summary>
        /// Both index 0 (blank) and -1 (no selection) give an empty string, meaning no type.
        /// </summary>
        private string SelectedType()
        {
            if (_type.SelectedIndex <= 0) return "";
            string s = _type.SelectedItem as string;
            return s == null ? "" : s.Trim();
        }

        private string TypeDisplay(string value)
        {
            return value ?? "";
        }

        /// <summary>
        /// Adding needs only a loaded document, because AddMount reads the editor fields even when
        /// no row is selected; Save and Remove need a selected mount.
        /// </summary>
        private void UpdateButtons()
        {
            bool haveDoc = _doc != null;
            bool haveMount = SelectedMount != null;
            _bAdd.Enabled = haveDoc;
            _bRemove.Enabled = haveMount;
            _bSave.Enabled = haveMount;
            bool editing = haveDoc;
            _weapon.Enabled = editing;
            _ammo.Enabled = editing;
            _mag.Enabled = editing;
            _foresight.Enabled = editing;
            _type.Enabled = editing;
            _gunner.Enabled = editing;
            _charger.Enabled = editing;
            _basic.Enabled = editing;
        }

        /// <summary>
        /// Returns null after showing a message when the weapon is blank. A magazine count is
        /// written only when ammo is set, so with no ammo Count becomes empty regardless of the
        /// numeric field.
        /// </summary>
        private WeaponMount BuildFromFields(WeaponMount target)
        {
            string place = target == null ? "" : target.Place;
            string weapon = _weapon.Text.Trim();
            if (weapon.Length == 0)
            {
                MessageBox.Show(this, Loc.T("wm.weaponRequired"), Loc.T("app.title"), MessageBoxButtons.OK, MessageBoxIcon.Information);
                return null;
            }
            string ammo = _ammo.Text.Trim();
            string magazine = "";
            if (ammo.Length > 0) magazine = ((int)_mag.Value).ToString();
            string type = SelectedType();
            // The defaults below depend on the place taken from target: "gun2" sets gun, "mgun1"
            // sets mgun but not gun. With a null target the place is empty, so neither applies.
            bool gun = place.StartsWith("gun", StringComparison.OrdinalIgnoreCase);
            bool mgun = place.StartsWith("mgun", StringComparison.OrdinalIgnoreCase);

            WeaponMount m = target ?? new WeaponMount();
            m.Place = place;
            m.Weapon = weapon;
            m.Ammo = ammo;
            m.Count = magazine;
            m.Foresight = _foresight.Text.Trim();
            m.Type = type;
            m.Basic = _basic.Checked;
            m.Gunner = _gunner.Text.Trim();
            m.Charger = _charger.Text.Trim();
            // RestoreIk is only ever set true here, never cleared, so an existing value on a
            // target mount is kept.
            if (gun && type.Length == 0) m.RestoreIk = true;
            if (mgun)
            {
                // Link fields are filled only when empty, preserving any bone or animation the
                // target mount already has.
                if (m.LinkBone.Length == 0) m.LinkBone = "mgun_rot";
                if (m.LinkAnimation.Length == 0) m.LinkAnimation = "off";
            }
            return m;
        }

        /// <summary>
        /// Builds a fresh mount from the fields and gives it the old mount's place and text span,
        /// so ApplyFields rewrites that same block of _text. Identical text means nothing changed,
        /// and no write happens.
        /// </summary>
        private void SaveMount()
        {
            WeaponMount old = SelectedMount;
            if (old == null || _doc == null) return;
            WeaponMount m = BuildFromFields(null);
            if (m == null) return;
            m.PlaceStart = old.PlaceStart;
            m.PlaceEnd = old.PlaceEnd;
            m.Place = old.Place;
            string updated = WeaponMounts.ApplyFields(_text, old, m);
            if (string.Equals(updated, _text, StringComparison.Ordinal))
            {
                _ctx.Status(Loc.T("msg.propsNoChange"));
                return;
            }
            try
            {
                ModEditor.WriteText(_doc, updated);
                _ctx.Status(Loc.T("wm.saved", _doc.EncodingName));
                // The row index is captured before Reload clears the list. Because multi-select is
                // off, reselecting it replaces Reload's default first-row selection and fires the
                // selection handler, which now runs since _loading is false.
                int selected = _list.SelectedIndices.Count > 0 ? _list.SelectedIndices[0] : 0;
                Reload();
                if (selected >= 0 && selected < _list.Items.Count)
                {
                    _list.Items[selected].Selected = true;
                    _list.Items[selected].Focused = true;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, Loc.T("msg.fileSaveFailed", _model == null ? "" : Path.GetFileName(_model.DefPath), ex.Message), Loc.T("app.title"), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Chooses the place first so the gun and mgun defaults can be applied, then validates the
        /// weapon, appends the mount with AddPlace, writes the file, reloads and selects the last
        /// row.
        /// </summary>
        private void AddMount()
        {
            if (_doc == null) return;
            string place = NextFreePlace();
            WeaponMount m = new WeaponMount();
            m.Place = place;
            m.Weapon = _weapon.Text.Trim();
            m.Ammo = _ammo.Text.Trim();
            m.Count = m.Ammo.Length > 0 ? ((int)_mag.Value).ToString() : "";
            m.Foresight = _foresight.Text.Trim();
            m.Type = SelectedType();
            m.Basic = _basic.Checked;
            m.Gunner = _gunner.Text.Trim();
            m.Charger = _charger.Text.Trim();
            m.RestoreIk = place.StartsWith("gun", StringComparison.OrdinalIgnoreCase) && m.Type.Length == 0;
            if (place.StartsWith("mgun", StringComparison.OrdinalIgnoreCase))
            {
                m.LinkBone = "mgun_rot";
                m.LinkAnimation = "off";
            }
            if (m.Weapon.Length == 0)
            {
                MessageBox.Show(this, Loc.T("wm.weaponRequired"), Loc.T("app.title"), MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            string updated = WeaponMounts.AddPlace(_text, m);
            try
            {
                ModEditor.WriteText(_doc, updated);
                _ctx.Status(Loc.T("wm.saved", _doc.EncodingName));
                Reload();
                if (_list.Items.Count > 0)
                {
                    _list.Items[_list.Items.Count - 1].Selected = true;
                    _list.Items[_list.Items.Count - 1].Focused = true;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, Loc.T("msg.fileSaveFailed", _model == null ? "" : Path.GetFileName(_model.DefPath), ex.Message), Loc.T("app.title"), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Tries gun, gun2 to gun9, then mgun1 to mgun9, and returns the first name no mount uses.
        /// With gun and mgun1 taken the result is gun2; with all eighteen taken it falls back to
        /// mgun plus one more than the mount count, e.g. mgun19.
        /// </summary>
        private string NextFreePlace()
        {
            if (CountPlace("gun") == 0) return "gun";
            for (int i = 2; i <= 9; i++)
            {
                if (CountPlace("gun" + i.ToString()) == 0) return "gun" + i.ToString();
            }
            for (int i = 1; i <= 9; i++)
            {
                if (CountPlace("mgun" + i.ToString()) == 0) return "mgun" + i.ToString();
            }
            return "mgun" + (_mounts.Count + 1).ToString();
        }

        /// <summary>
        /// Compares place names case-insensitively, so "GUN" counts as taken when asking for "gun".
        /// </summary>
        private int CountPlace(string place)
        {
            int count = 0;
            for (int i = 0; i < _mounts.Count; i++)
            {
                if (string.Equals(_mounts[i].Place, place, StringComparison.OrdinalIgnoreCase)) count++;
            }
            return count;
        }

        /// <summary>
        /// Asks for confirmation, removes the mount's block with RemovePlace, writes and reloads.
        /// It then selects the row at the old index, or the new last row if the list shrank past
        /// it; removing row 2 of three selects row 1.
        /// </summary>
        private void RemoveMount()
        {
            WeaponMount placeToRemove = SelectedMount;
            if (placeToRemove == null || _doc == null) return;
            string message = Loc.T("wm.confirmRemove", placeToRemove.Place);
            if (MessageBox.Show(this, message, Loc.T("app.title"), MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                return;
            int selected = _list.SelectedIndices.Count > 0 ? _list.SelectedIndices[0] : 0;
            string updated = WeaponMounts.RemovePlace(_text, placeToRemove);
            try
            {
                ModEditor.WriteText(_doc, updated);
                Reload();
                if (_mounts.Count > 0)
                {
                    int i = Math.Min(selected, _list.Items.Count - 1);
                    if (i >= 0) _list.Items[i].Selected = true;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, Loc.T("msg.fileSaveFailed", _model == null ? "" : Path.GetFileName(_model.DefPath), ex.Message), Loc.T("app.title"), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
    }
}
