/*
 * Edits the weapon file that a selected mount names. SetMount stores the model and mount and calls
 * LoadGun, which finds the file under the mod tree and then the game tree, reads it as text,
 * parses it with StuffDocument and fills the editors. Saving depends on two views of the same
 * content kept side by side: the raw text in _text, and the value offsets from _gun and the
 * filling regex. SaveGun turns the changed editors into TextEdit spans over _text, applies them,
 * rewrites the aimtype and Automatic children, writes the file and reloads it, because the stored
 * offsets only fit the old text. Captions come from Loc and are refreshed on Loc.Changed.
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
    // The weapon props view of a mount. A mount row only names a weapon; the caliber / magazine
    // live in the weapon's `filling` line, the other parameters in the weapon file itself.
    internal sealed class GunTabControl : UserControl
    {
        /// <summary>
        /// Supplies ModDir and GameDir for file lookups, and Status for save messages.
        /// </summary>
        private readonly MainContext _ctx;

        private Label _title;
        private Label _hint;
        private CheckBox _adaptive;
        private CheckBox _automatic;
        private Button _bSave;
        private Button _bMore;
        private Button _bOpen;
        private Button _bLocate;

        // Editors filled from a live .gun read
        private ComboBox _caliber;
        private NumericUpDown _mag;
        private TextBox _range;
        private TextBox _accuracy;
        private TextBox _penetration;
        /// <summary>
        /// Keyed by the parameter name that AddTextRow stores, ignoring case. SaveGun indexes it
        /// directly with those same names, so a key renamed in BuildUi but not in SaveGun throws
        /// KeyNotFoundException on save.
        /// </summary>
        private readonly Dictionary<string, TextBox> _boxes =
            new Dictionary<string, TextBox>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, ComboBox> _combos =
            new Dictionary<string, ComboBox>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Every label made by MakeLabel, so ApplyTexts can translate each one again through the
        /// key in its Tag.
        /// </summary>
        private readonly List<Label> _labels = new List<Label>();
        private Label _lblCaliber, _lblMag, _lblRange, _lblAccuracy, _lblPenetration;
        private ModelEntry _model;
        private WeaponMount _mount;
        /// <summary>
        /// Parsed view of the gun file. SaveGun takes value offsets from it and uses them as
        /// positions in _text.
        /// </summary>
        private StuffDocument _gun;
        /// <summary>
        /// The read result. WriteText gets it back on save, and its EncodingName is shown in the
        /// status message.
        /// </summary>
        private TextDocument _doc;
        private string _gunPath = "";
        /// <summary>
        /// The text that all edit offsets refer to. It stays unchanged until LoadGun runs again.
        /// </summary>
        private string _text = "";
        /// <summary>
        /// Offsets into _text of the quoted filling value and its optional count. LoadGun resets it
        /// and FillFields sets it.
        /// </summary>
        private FillingSpan _filling;

        public GunTabControl(MainContext ctx)
        {
            _ctx = ctx;
            BuildUi();
            ApplyTexts();
            // A static event. Dispose unsubscribes so the event does not keep a disposed control
            // referenced.
            Loc.Changed += OnLocChanged;
        }

        private void OnLocChanged(object sender, EventArgs e) { ApplyTexts(); }

        protected override void Dispose(bool disposing)
        {
            if (disposing) Loc.Changed -= OnLocChanged;
            base.Dispose(disposing);
        }

        /// <summary>
        /// Root rows are a 24 px header, a scrolling grid that takes the remaining height, and an
        /// auto-sized action bar. The grid holds label/editor pairs in four columns.
        /// </summary>
        private void BuildUi()
        {
            SuspendLayout();
            Dock = DockStyle.Fill;
            Padding = new Padding(4);

            TableLayoutPanel root = new TableLayoutPanel();
            root.Dock = DockStyle.Fill;
            root.ColumnCount = 1;
            root.RowCount = 3;
            root.RowStyles.Add(new RowStyle(SizeType.Absolute, 24));
            root.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
            root.RowStyles.Add(new RowStyle(SizeType.AutoSize));

            _title = new Label();
            _title.AutoSize = true;
            _title.Font = UiKit.TitleFont;
            _title.TextAlign = ContentAlignment.MiddleLeft;
            _title.Margin = new Padding(2, 1, 12, 1);
            _hint = new Label();
            _hint.AutoSize = false;
            _hint.Dock = DockStyle.Fill;
            _hint.Height = 20;
            _hint.AutoEllipsis = true;
            _hint.TextAlign = ContentAlignment.MiddleLeft;
            _hint.ForeColor = Theme.Muted;
            _hint.Margin = new Padding(0, 3, 2, 1);

            TableLayoutPanel head = new TableLayoutPanel();
            head.Dock = DockStyle.Fill;
            head.ColumnCount = 2;
            head.RowCount = 1;
            head.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            head.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            head.Controls.Add(_title, 0, 0);
            head.Controls.Add(_hint, 1, 0);
            root.Controls.Add(head, 0, 0);

            Panel scroll = new Panel();
            scroll.Dock = DockStyle.Fill;
            scroll.AutoScroll = true;

            TableLayoutPanel grid = new TableLayoutPanel();
            grid.Dock = DockStyle.Top;
            grid.AutoSize = true;
            grid.AutoScroll = false;
            grid.ColumnCount = 4;
            grid.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            grid.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 34));
            grid.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            grid.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 66));
            // Row use: 0 from/desc, 1 caliber/magazine, 2 sounds, 3 times, 4 gravity/range, 5
            // speed/damage, 6 accuracy/penetration, 7 rate/flight speed, 8 the two flags.
            for (int i = 0; i < 9; i++) grid.RowStyles.Add(new RowStyle(SizeType.Absolute, 21));
            grid.RowCount = 9;

            AddTextRow(grid, 0, "gun.from", "from", 0);
            AddTextRow(grid, 0, "gun.desc", "desc", 2);

            _lblCaliber = MakeLabel("gun.caliber");
            // Its items come from FillCalibers and its Text from FillFields. SaveGun reads only
            // the Text.
            _caliber = new ThemedComboBox();
            _caliber.Dock = DockStyle.Fill;
            _caliber.Margin = new Padding(2, 0, 8, 0);
            _lblMag = MakeLabel("gun.mag");
            _mag = new NumericUpDown();
            // This range matches the clamp FillFields applies to the parsed count.
            _mag.Minimum = 0;
            _mag.Maximum = 99999;
            _mag.Dock = DockStyle.Fill;
            _mag.Margin = new Padding(2, 0, 8, 0);
            grid.Controls.Add(_lblCaliber, 0, 1);
            grid.Controls.Add(_caliber, 1, 1);
            grid.Controls.Add(_lblMag, 2, 1);
            grid.Controls.Add(_mag, 3, 1);

            AddTextRow(grid, 2, "gun.fireSound", "fireSound", 0);
            AddTextRow(grid, 2, "gun.reloadSound", "reloadSound", 2);
            AddTextRow(grid, 3, "gun.recharge", "rechargeTime", 0);
            AddTextRow(grid, 3, "gun.recovery", "recoveryTime", 2);
            AddTextRow(grid, 4, "gun.gravity", "gravity", 0);

            // Range is kept out of _boxes because it shows every value of the parameter joined by
            // spaces, and SaveGun writes it back as one span.
            _lblRange = MakeLabel("gun.range");
            _range = new TextBox();
            _range.Dock = DockStyle.Fill;
            _range.Margin = new Padding(2, 0, 8, 0);
            grid.Controls.Add(_lblRange, 2, 4);
            grid.Controls.Add(_range, 3, 4);

            AddTextRow(grid, 5, "gun.speed", "speed", 0);
            AddTextRow(grid, 5, "gun.damage", "projectileDamage", 2);

            _lblAccuracy = MakeLabel("gun.accuracy");
            _accuracy = new TextBox();
            _accuracy.Dock = DockStyle.Fill;
            _accuracy.Margin = new Padding(2, 0, 8, 0);
            _lblPenetration = MakeLabel("gun.penetration");
            _penetration = new TextBox();
            _penetration.Dock = DockStyle.Fill;
            _penetration.Margin = new Padding(2, 0, 8, 0);
            grid.Controls.Add(_lblAccuracy, 0, 6);
            grid.Controls.Add(_accuracy, 1, 6);
            grid.Controls.Add(_lblPenetration, 2, 6);
            grid.Controls.Add(_penetration, 3, 6);

            AddTextRow(grid, 7, "gun.rate", "rateOfFire", 0);
            AddTextRow(grid, 7, "gun.flight", "flightSpeed", 2);

            FlowLayoutPanel flags = new FlowLayoutPanel();
            flags.Dock = DockStyle.Fill;
            flags.AutoSize = false;
            flags.WrapContents = false;
            _adaptive = new CheckBox();
            _adaptive.AutoSize = true;
            _adaptive.Margin = new Padding(2, 1, 16, 0);
            _automatic = new CheckBox();
            _automatic.AutoSize = true;
            _automatic.Margin = new Padding(2, 1, 16, 0);
            flags.Controls.Add(_adaptive);
            flags.Controls.Add(_automatic);
            grid.Controls.Add(flags, 0, 8);
            grid.SetColumnSpan(flags, 4);

            scroll.Controls.Add(grid);
            root.Controls.Add(scroll, 0, 1);

            FlowLayoutPanel actions = new FlowLayoutPanel();
            actions.Dock = DockStyle.Fill;
            actions.AutoSize = true;
            actions.WrapContents = false;
            // Buttons start with empty captions; ApplyTexts sets them.
            _bSave = UiKit.Button("");
            _bSave.Click += delegate { SaveGun(); };
            _bMore = UiKit.Button("");
            _bMore.Click += delegate { MoreParams(); };
            _bOpen = UiKit.Button("");
            _bOpen.Click += delegate { OpenGunFile(); };
            _bLocate = UiKit.Button("");
            // Reveals whatever _gunPath holds at click time. SetEnabled disables the button when
            // that file does not exist.
            _bLocate.Click += delegate { UiKit.Reveal(_gunPath); };
            actions.Controls.Add(_bSave);
            actions.Controls.Add(_bMore);
            actions.Controls.Add(_bOpen);
            actions.Controls.Add(_bLocate);
            foreach (Control c in actions.Controls) c.Margin = new Padding(3, 1, 6, 1);
            root.Controls.Add(actions, 0, 2);

            Controls.Add(root);
            ResumeLayout();
        }

        /// <summary>
        /// The Tag holds the localization key, not a parameter name.
        /// </summary>
        private Label MakeLabel(string key)
        {
            Label l = new Label();
            l.AutoSize = true;
            l.MinimumSize = new Size(82, 20);
            l.TextAlign = ContentAlignment.MiddleLeft;
            l.Margin = new Padding(2, 2, 2, 2);
            l.Tag = key;
            _labels.Add(l);
            return l;
        }

        /// <summary>
        /// Places the label at col and the box at col + 1. The box's Tag and its _boxes key are the
        /// gun parameter name, while the label gets the localization key.
        /// </summary>
        private void AddTextRow(TableLayoutPanel grid, int row, string key, string param, int col)
        {
            Label l = MakeLabel(key);
            TextBox box = new TextBox();
            box.Dock = DockStyle.Fill;
            box.Margin = new Padding(2, 0, 8, 0);
            box.Tag = param;
            _boxes[param] = box;
            grid.Controls.Add(l, col, row);
            grid.Controls.Add(box, col + 1, row);
        }

        /// <summary>
        /// After a language change, the title and hint show the generic texts until the next
        /// LoadGun or Clear.
        /// </summary>
        private void ApplyTexts()
        {
            _title.Text = Loc.T("gun.title");
            foreach (Label l in _labels)
            {
                string key = l.Tag as string;
                if (key != null) l.Text = Loc.T(key);
            }
            _adaptive.Text = Loc.T("gun.adaptive");
            _automatic.Text = Loc.T("gun.automatic");
            _bSave.Text = Loc.T("btn.save");
            _bMore.Text = Loc.T("gun.more");
            _bOpen.Text = Loc.T("btn.openExternal");
            _bLocate.Text = Loc.T("btn.locateFile");
            _hint.Text = Loc.T("gun.hint");
            // Translated captions change the widths of auto-sized labels, so layout is redone.
            PerformLayout();
        }

        /// <summary>
        /// Every call reloads from disk, even for the same mount.
        /// </summary>
        public void SetMount(ModelEntry model, WeaponMount mount)
        {
            _model = model;
            _mount = mount;
            LoadGun();
        }

        public void Clear()
        {
            _model = null; _mount = null; _gunPath = ""; _gun = null; _doc = null; _text = "";
            _title.Text = Loc.T("gun.title");
            _hint.Text = Loc.T("gun.selectHint");
            SetEnabled(false);
        }

        /// <summary>
        /// Open and Locate also need the file to exist. Range, accuracy and penetration are only
        /// switched off here; FillFields turns range and penetration on when the file has that
        /// parameter, and accuracy is never enabled.
        /// </summary>
        private void SetEnabled(bool on)
        {
            _bSave.Enabled = on;
            _bMore.Enabled = on;
            _bOpen.Enabled = on && File.Exists(_gunPath);
            _bLocate.Enabled = on && File.Exists(_gunPath);
            _caliber.Enabled = on; _mag.Enabled = on;
            _adaptive.Enabled = on; _automatic.Enabled = on;
            if (!on) { _range.Enabled = false; _accuracy.Enabled = false; _penetration.Enabled = false; }
            foreach (TextBox b in _boxes.Values) b.Enabled = on;
        }

        /// <summary>
        /// Editors are emptied first so that an early return does not leave the previous weapon's
        /// values on screen. Order of steps: resolve the path, read the text, reject binary
        /// content, parse, list calibers, fill fields.
        /// </summary>
        private void LoadGun()
        {
            _gun = null; _doc = null; _text = ""; _filling = new FillingSpan();
            foreach (TextBox b in _boxes.Values) b.Text = "";
            _range.Text = ""; _accuracy.Text = ""; _penetration.Text = "";
            _adaptive.Checked = false; _automatic.Checked = false;
            // With no model or mount, Clear does the reset and the controls are disabled.
            if (_model == null || _mount == null) { Clear(); return; }

            _title.Text = Loc.T("gun.current", _mount.Weapon);
            _gunPath = FindGun(_ctx.ModDir, _ctx.GameDir, _mount.Weapon);
            // Missing file: the caliber list is emptied and the hint names the weapon, followed by
            // the OfficialWhere suffix when there is one.
            if (_gunPath.Length == 0 || !File.Exists(_gunPath))
            {
                _caliber.Items.Clear();
                _hint.Text = Loc.T("gun.missing", _mount.Weapon) + OfficialWhere();
                _title.Text = Loc.T("gun.current", _mount.Weapon);
                SetEnabled(false);
                return;
            }
            try
            {
                _doc = ModEditor.ReadText(_gunPath);
                if (_doc.IsBinary) _doc = null;   // binary: params can't be edited in place
            }
            catch (Exception ex)
            {
                // A read failure leaves everything disabled, with the exception message shown as
                // the hint.
                Logger.Error("gun file read failed", ex);
                _doc = null;
                _hint.Text = ex.Message;
                SetEnabled(false);
                return;
            }
            if (_doc == null)
            {
                _hint.Text = Loc.T("gun.binary");
                SetEnabled(false);
                return;
            }
            _text = _doc.Text;
            // Parsed from the path rather than from _text, yet SaveGun applies its offsets to
            // _text. Both must therefore describe the same content.
            _gun = StuffDocument.Load(_gunPath);
            // The list is filled before FillFields sets the combo's Text.
            FillCalibers();
            FillFields();
            _hint.Text = _gunPath;
            SetEnabled(true);
        }

        /// <summary>
        /// Builds the union of shell file stems from the mod and game trees, the mount's ammo stem
        /// and the filling stem, with case ignored. The result is sorted, so "AP.x" and "ap.y" give
        /// one entry.
        /// </summary>
        private void FillCalibers()
        {
            _caliber.BeginUpdate();
            _caliber.Items.Clear();
            HashSet<string> set = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            AddShellCalibers(set, _ctx.ModDir);
            AddShellCalibers(set, _ctx.GameDir);
            string current = CaliberOf(_mount == null ? "" : _mount.Ammo);
            if (current.Length > 0) set.Add(current);
            FillingSpan f = ParseFilling(_text);
            // Lists the file's own caliber even when no shell file carries that stem.
            if (f.Value.Length > 0) set.Add(CaliberOf(f.Value));
            List<string> list = new List<string>(set);
            list.Sort(StringComparer.OrdinalIgnoreCase);
            for (int i = 0; i < list.Count; i++) _caliber.Items.Add(list[i]);
            _caliber.EndUpdate();
        }

        /// <summary>
        /// The stem runs up to the first dot, so "he.round.shell" gives "he". Names with no dot, or
        /// starting with a dot, are skipped. A failed listing adds nothing.
        /// </summary>
        private static void AddShellCalibers(HashSet<string> set, string root)
        {
            if (string.IsNullOrEmpty(root)) return;
            string dir = Path.Combine(root, @"resource\set\stuff\shell");
            if (!Directory.Exists(dir)) return;
            string[] files;
            try { files = Directory.GetFiles(dir); } catch { return; }
            for (int i = 0; i < files.Length; i++)
            {
                string stem = Path.GetFileName(files[i]);
                int dot = stem.IndexOf('.');
                if (dot > 0) set.Add(stem.Substring(0, dot));
            }
        }

        /// <summary>
        /// Fills each editor from the parsed file. A parameter the file lacks shows as empty.
        /// </summary>
        private void FillFields()
        {
            if (_gun == null) return;
            FillingSpan f = ParseFilling(_text);
            _filling = f;
            // The filling's stem wins; the mount's ammo is used only when the file has no filling
            // value.
            if (f.Value.Length > 0) _caliber.Text = CaliberOf(f.Value);
            else if (_mount != null) _caliber.Text = CaliberOf(_mount.Ammo);
            int n;
            // A missing count means 1. A count that does not parse or exceeds 99999 also falls
            // back to 1: "30" gives 30, "100000" gives 1, and a digit run too long for int fails
            // TryParse and gives 1.
            if (f.Count.Length > 0) _mag.Value = (decimal)(int.TryParse(f.Count, out n) && n >= 0 && n <= 99999 ? n : 1);
            else _mag.Value = 1;
            SetText("from", Value("from"));
            SetText("desc", Value("desc"));
            SetText("fireSound", Value("fireSound"));
            SetText("reloadSound", Value("reloadSound"));
            SetText("rechargeTime", Value("rechargeTime"));
            SetText("recoveryTime", Value("recoveryTime"));
            SetText("gravity", Value("gravity"));
            SetText("speed", Value("speed"));
            SetText("projectileDamage", Value("projectileDamage"));
            // Shows the first alias that has a non-empty value. SaveGun instead edits the first
            // alias the file contains.
            SetText("rateOfFire", FirstOf("rateOfFire", "fireRate", "shotsPerMinute"));
            SetText("flightSpeed", FirstOf("flightSpeed", "bulletSpeed", "flySpeed"));

            // The range editor is enabled only when the file has a range parameter.
            StuffParam rp = _gun.Find("range");
            _range.Text = rp == null ? "" : JoinValues(rp);
            _range.Enabled = rp != null;
            _lblRange.Enabled = rp != null;

            StuffParam radiusTable = _gun.Find("radiusTable");
            // Accuracy is shown read-only as the trimmed raw radiusTable text. Its label stays
            // enabled.
            _accuracy.Text = radiusTable == null ? "" : radiusTable.Raw.Trim();
            _accuracy.Enabled = false;
            _lblAccuracy.Enabled = true;

            StuffParam pen = _gun.Find("penetration");
            _penetration.Text = pen == null ? "" : pen.FirstValue;
            _penetration.Enabled = pen != null;

            StuffParam aim = _gun.Find("aimtype");
            // Adaptive is checked only when aimtype's first value is "adaptive", ignoring case.
            // Automatic is checked whenever an Automatic parameter is found at all.
            _adaptive.Checked = aim != null && string.Equals(aim.FirstValue, "adaptive", StringComparison.OrdinalIgnoreCase);
            _automatic.Checked = _gun.Find("Automatic") != null;
        }

        /// <summary>
        /// An unknown parameter name is ignored.
        /// </summary>
        private void SetText(string param, string value)
        {
            TextBox b;
            if (_boxes.TryGetValue(param, out b)) b.Text = value;
        }

        /// <summary>
        /// Joins the values with single spaces, so values 100, 200, 300 give "100 200 300" whatever
        /// spacing the file used.
        /// </summary>
        private static string JoinValues(StuffParam p)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < p.Values.Count; i++)
            {
                if (i > 0) sb.Append(' ');
                sb.Append(p.Values[i].Text);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Returns "" when nothing is parsed or the key is absent, never null from here.
        /// </summary>
        private string Value(string key)
        {
            if (_gun == null) return "";
            StuffParam p = _gun.Find(key);
            return p == null ? "" : p.FirstValue;
        }

        private string FirstOf(params string[] keys)
        {
            for (int i = 0; i < keys.Length; i++)
            {
                string v = Value(keys[i]);
                if (v.Length > 0) return v;
            }
            return "";
        }

        // the ammo stem: the first whitespace-separated word after an optional "ammo" keyword
        private static string CaliberOf(string ammo)
        {
            string a = (ammo ?? "").Trim();
            if (a.StartsWith("ammo ", StringComparison.OrdinalIgnoreCase)) a = a.Substring(5).Trim();
            int cut = a.IndexOf(' ');
            if (cut > 0) a = a.Substring(0, cut);
            return a;
        }

        // swap the stem, keep the "ammo" prefix and the count suffix
        internal static string ReplaceCaliber(string filling, string caliber)
        {
            string s = (filling ?? "").Trim();
            string prefix = "";
            if (s.StartsWith("ammo ", StringComparison.OrdinalIgnoreCase))
            {
                prefix = "ammo ";
                s = s.Substring(5).TrimStart();
            }
            int cut = s.IndexOf(' ');
            string rest = cut >= 0 ? s.Substring(cut) : "";
            string stem = cut >= 0 ? s.Substring(0, cut) : s;
            if (string.Equals(stem, caliber, StringComparison.OrdinalIgnoreCase)) return filling;
            return prefix + caliber + rest;
        }

        /// <summary>
        /// Start and Length cover the text between the quotes. CountStart and CountLength cover the
        /// digits. A default instance, as set in LoadGun, has null Value and Count; ParseFilling
        /// sets both to "".
        /// </summary>
        private struct FillingSpan
        {
            public int Start, Length;
            public string Value;
            public int CountStart, CountLength;
            public string Count;
        }

        /// <summary>
        /// Only the first match counts, and case is ignored. Example: {filling "ammo shellA" 30}
        /// gives Value "ammo shellA" and Count "30". A value containing a quote cannot match.
        /// </summary>
        private static FillingSpan ParseFilling(string text)
        {
            FillingSpan f = new FillingSpan();
            f.Value = ""; f.Count = "";
            Match m = Regex.Match(text, @"\{\s*filling\s+""([^""]*)""(?:\s+(\d+))?", RegexOptions.IgnoreCase);
            if (!m.Success) return f;
            // Group 1 starts just after the opening quote, so Start + Length is the index of the
            // closing quote.
            f.Start = m.Groups[1].Index; f.Length = m.Groups[1].Length; f.Value = m.Groups[1].Value;
            if (m.Groups[2].Success)
            {
                f.CountStart = m.Groups[2].Index; f.CountLength = m.Groups[2].Length; f.Count = m.Groups[2].Value;
            }
            return f;
        }

        /// <summary>
        /// Collects edits whose offsets refer to the unmodified _text and applies them together.
        /// The aimtype and Automatic toggles are then done by regex on the result, so they need no
        /// offsets. An unchanged result is reported and not written; after a write the file is
        /// reloaded so the offsets match again.
        /// </summary>
        private void SaveGun()
        {
            if (_gun == null || _doc == null) return;
            List<TextEdit> edits = new List<TextEdit>();

            // Text parameters change only when the file already has them as Text kind and the
            // value differs. Absent parameters are never added.
            AddTextEdit(edits, "from", _boxes["from"].Text.Trim());
            AddTextEdit(edits, "desc", _boxes["desc"].Text.Trim());
            AddTextEdit(edits, "fireSound", _boxes["fireSound"].Text.Trim());
            AddTextEdit(edits, "reloadSound", _boxes["reloadSound"].Text.Trim());
            // Number fields must parse with the invariant culture and Float style. "1,5" fails,
            // and the field is then skipped without any message.
            AddNumberEdit(edits, "rechargeTime", _boxes["rechargeTime"].Text.Trim());
            AddNumberEdit(edits, "recoveryTime", _boxes["recoveryTime"].Text.Trim());
            AddNumberEdit(edits, "gravity", _boxes["gravity"].Text.Trim());
            AddNumberEdit(edits, "speed", _boxes["speed"].Text.Trim());
            AddNumberEdit(edits, "projectileDamage", _boxes["projectileDamage"].Text.Trim());
            AddNumberEditAny(edits, new[] { "rateOfFire", "fireRate", "shotsPerMinute" }, _boxes["rateOfFire"].Text.Trim());
            AddNumberEditAny(edits, new[] { "flightSpeed", "bulletSpeed", "flySpeed" }, _boxes["flightSpeed"].Text.Trim());
            // Saved from the box even while the box is disabled, though with no penetration
            // parameter in the file nothing is written.
            AddNumberEdit(edits, "penetration", _penetration.Text.Trim());

            // range replaces the whole span from its first to its last value
            StuffParam rp = _gun.Find("range");
            // The span runs from the first value's start to the last value's end, so separators
            // between values are replaced too. Example: values at 40 (length 3) and 48 (length 3)
            // give a span from 40 to 51, length 11.
            if (rp != null && rp.Values.Count > 0)
            {
                string v = _range.Text.Trim();
                // Compared with the normalized join, so unchanged values with odd spacing produce
                // no edit.
                if (v.Length > 0 && !string.Equals(v, JoinValues(rp), StringComparison.Ordinal))
                {
                    int rs = rp.Values[0].Start;
                    int re = rp.Values[rp.Values.Count - 1].Start + rp.Values[rp.Values.Count - 1].Length;
                    TextEdit e = new TextEdit(); e.Start = rs; e.Length = re - rs; e.Replacement = v;
                    edits.Add(e);
                }
            }

            // the caliber swaps just the stem of the filling value; the magazine replaces its count
            string cal = (_caliber.Text ?? "").Trim();
            string oldF = _filling.Value ?? "";
            // Both caliber and magazine are written only when the file has a filling value and the
            // caliber box is not empty. With an empty box, a magazine change is not saved.
            if (cal.Length > 0 && oldF.Length > 0)
            {
                string newF = ReplaceCaliber(oldF, cal);
                // A change to the stem's case alone produces no edit, because ReplaceCaliber
                // returns the original.
                if (!string.Equals(oldF, newF, StringComparison.OrdinalIgnoreCase))
                {
                    TextEdit e = new TextEdit(); e.Start = _filling.Start; e.Length = _filling.Length; e.Replacement = newF;
                    edits.Add(e);
                }
                // Only the count digits are replaced. Example: count "30" with magazine 40
                // replaces "30" with "40".
                if (_filling.CountStart >= 0 && _filling.Count.Length > 0)
                {
                    string m = ((int)_mag.Value).ToString();
                    if (!string.Equals(m, _filling.Count, StringComparison.Ordinal))
                    {
                        TextEdit e = new TextEdit(); e.Start = _filling.CountStart; e.Length = _filling.CountLength; e.Replacement = m;
                        edits.Add(e);
                    }
                }
                else if (_filling.Count.Length == 0 && ((int)_mag.Value) != 1)
                {
                    // An implied count of 1 gets the magazine written after the filling's quote.
                    TextEdit e = new TextEdit(); e.Start = _filling.Start + _filling.Length + 1; e.Length = 0; e.Replacement = " " + ((int)_mag.Value).ToString();
                    edits.Add(e);
                }
            }

            // Every edit refers to offsets in the original _text, which is why they are handed
            // over as one list instead of being applied one by one.
            string newText = TextParams.Apply(_text, edits);
            newText = SetAimType(newText, _adaptive.Checked);
            newText = SetFlag(newText, "Automatic", _automatic.Checked);
            // Ordinal comparison: any byte-level change, even one made only by the flag rewrites,
            // counts as a change.
            if (string.Equals(newText, _text, StringComparison.Ordinal))
            {
                _ctx.Status(Loc.T("msg.propsNoChange"));
                return;
            }
            try
            {
                ModEditor.WriteText(_doc, newText);
                _ctx.Status(Loc.T("msg.propsSaved", _doc.EncodingName));
                // Reloading refreshes _text, _gun and _filling so the next save uses current
                // offsets.
                LoadGun();
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, Loc.T("msg.fileSaveFailed", Path.GetFileName(_gunPath), ex.Message),
                    Loc.T("app.title"), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Replaces the span of the first value only. Any further values of the parameter stay as
        /// they are.
        /// </summary>
        private void AddTextEdit(List<TextEdit> edits, string key, string value)
        {
            if (_gun == null || value == null) return;
            StuffParam p = _gun.Find(key);
            if (p == null || p.Kind != StuffParamKind.Text) return;
            if (string.Equals(p.FirstValue, value, StringComparison.Ordinal)) return;
            TextEdit e = new TextEdit();
            e.Start = p.Values[0].Start; e.Length = p.Values[0].Length; e.Replacement = value;
            edits.Add(e);
        }

        /// <summary>
        /// Writes the text as typed, not reformatted, so "1e3" stays "1e3". The comparison is on
        /// strings, so "2.0" against "2" counts as a change.
        /// </summary>
        private void AddNumberEdit(List<TextEdit> edits, string key, string value)
        {
            if (_gun == null || value.Length == 0) return;
            double d;
            if (!double.TryParse(value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out d)) return;
            StuffParam p = _gun.Find(key);
            if (p == null || p.Kind != StuffParamKind.Number) return;
            if (string.Equals(p.FirstValue, value, StringComparison.Ordinal)) return;
            TextEdit e = new TextEdit();
            e.Start = p.Values[0].Start; e.Length = p.Values[0].Length; e.Replacement = value;
            edits.Add(e);
        }

        /// <summary>
        /// Edits the first alias the file contains. When none is present, nothing is written.
        /// </summary>
        private void AddNumberEditAny(List<TextEdit> edits, string[] keys, string value)
        {
            for (int i = 0; i < keys.Length; i++)
                if (_gun != null && _gun.Find(keys[i]) != null)
                {
                    AddNumberEdit(edits, keys[i], value);
                    return;
                }
        }

        /// <summary>
        /// Matches {aimtype word} with a single identifier value. When turned on, the value is
        /// replaced in place or a child is inserted. When turned off, the child is removed only if
        /// its value is adaptive, together with the spaces or tabs before it and one following line
        /// break; other aim types stay.
        /// </summary>
        private static string SetAimType(string text, bool adaptive)
        {
            Match m = Regex.Match(text, @"\{\s*aimtype\s+([A-Za-z_][A-Za-z0-9_]*)\s*\}", RegexOptions.IgnoreCase);
            if (adaptive)
            {
                if (m.Success) return string.Equals(m.Groups[1].Value, "adaptive", StringComparison.OrdinalIgnoreCase)
                    ? text : text.Substring(0, m.Groups[1].Index) + "adaptive" + text.Substring(m.Groups[1].Index + m.Groups[1].Length);
                return InsertChild(text, "{aimtype adaptive}");
            }
            if (m.Success && string.Equals(m.Groups[1].Value, "adaptive", StringComparison.OrdinalIgnoreCase))
            {
                int cut = m.Index, c2 = m.Index + m.Length;
                // Example: "\t{aimtype adaptive}\r\n" on its own line is removed whole.
                for (; cut > 0 && (text[cut - 1] == ' ' || text[cut - 1] == '\t'); cut--)
                { }
                if (c2 < text.Length && text[c2] == '\r') c2++;
                if (c2 < text.Length && text[c2] == '\n') c2++;
                return text.Substring(0, cut) + text.Substring(c2);
            }
            return text;
        }

        /// <summary>
        /// The key is used as a regex fragment; here it is only ever "Automatic". The match is
        /// case-insensitive, so "{ automatic }" counts as present. Removal trims the line the same
        /// way as SetAimType.
        /// </summary>
        private static string SetFlag(string text, string key, bool on)
        {
            Match m = Regex.Match(text, @"\{\s*" + key + @"\s*\}", RegexOptions.IgnoreCase);
            if (on) { return m.Success ? text : InsertChild(text, "{" + key + "}"); }
            if (!m.Success) return text;
            int cut = m.Index, c2 = m.Index + m.Length;
            for (; cut > 0 && (text[cut - 1] == ' ' || text[cut - 1] == '\t'); cut--)
            { }
            if (c2 < text.Length && text[c2] == '\r') c2++;
            if (c2 < text.Length && text[c2] == '\n') c2++;
            return text.Substring(0, cut) + text.Substring(c2);
        }

        // Insert one child: before the second line when it opens with a brace (copying its indent),
        // otherwise on its own line before the last closing brace. A one-line document gets the
        // child on a new line before its last brace.
        private static string InsertChild(string text, string child)
        {
            // Follows the document's line-ending style for the inserted line.
            string nl = text.IndexOf("\r\n", StringComparison.Ordinal) >= 0 ? "\r\n" : "\n";
            int open = text.IndexOf('\n');
            if (open < 0)
            {
                // With no brace at all, the text comes back unchanged.
                int close = text.LastIndexOf('}');
                return close < 0 ? text : text.Substring(0, close) + nl + child + nl + text.Substring(close);
            }
            int ls = open + 1;
            int indentStart = ls;
            while (ls < text.Length && (text[ls] == ' ' || text[ls] == '\t')) ls++;
            // The second line's indent is reused. A tab is used when that line has none.
            string indent = ls > indentStart ? text.Substring(indentStart, ls - indentStart) : "\t";
            if (ls < text.Length && text[ls] == '{')
                return text.Substring(0, open + 1) + indent + child + nl + text.Substring(open + 1);
            int end = text.LastIndexOf('}');
            if (end < 0) return text;
            // Backs up to the start of the last brace's line, so the child goes on its own line
            // and the brace keeps its indent.
            int ln = end;
            while (ln > 0 && text[ln - 1] != '\n' && text[ln - 1] != '\r') ln--;
            return text.Substring(0, ln) + indent + child + nl + text.Substring(ln);
        }

        /// <summary>
        /// Reloads after Edit returns so that the editors and offsets match whatever was written.
        /// </summary>
        private void MoreParams()
        {
            if (_gunPath.Length == 0 || !File.Exists(_gunPath)) return;
            StuffEditorForm.Edit(this, _ctx, _gunPath);
            LoadGun();
        }

        private void OpenGunFile()
        {
            if (_gunPath.Length > 0 && File.Exists(_gunPath)) GameLauncher.OpenFile(_gunPath);
        }

        // Locate the weapon's gun file under the mod resource tree only; "" when it isn't there.
        public static string FindGun(string modDir, string weapon)
        {
            // The empty game directory is skipped by FindGunInRoot, so only the mod tree is
            // searched.
            return FindGun(modDir, "", weapon);
        }

        /// <summary>
        /// Returns a suffix led by two spaces for the missing-file hint, or "" when there is no
        /// match. Lookup errors are logged and give "" so the hint still shows.
        /// </summary>
        private string OfficialWhere()
        {
            try
            {
                if (_ctx == null || _mount == null) return "";
                string w = (_mount.Weapon ?? "").Trim();
                if (w.StartsWith("weapon ", StringComparison.OrdinalIgnoreCase)) w = w.Substring(7).Trim();
                if (w.Length == 0) return "";
                StuffSource src = new StuffSource(_ctx.ModDir, _ctx.GameDir);
                string where = src.OfficialSource(w);
                return where.Length == 0 ? "" : "  " + where;
            }
            catch (Exception e)
            {
                Logger.Error("official weapon source lookup failed", e);
                return "";
            }
        }

        /// <summary>
        /// The mod tree is searched first; the game tree is searched only when the mod tree has no
        /// match. An empty weapon name gives "".
        /// </summary>
        public static string FindGun(string modDir, string gameDir, string weapon)
        {
            if (string.IsNullOrEmpty(weapon)) return "";
            string g = FindGunInRoot(modDir, weapon);
            return g.Length > 0 ? g : FindGunInRoot(gameDir, weapon);
        }

        /// <summary>
        /// Strips a "weapon " prefix. Tries gun, mgun, rocket and then the stuff folder itself,
        /// each with the exact name and then with ".weapon". Example: "weapon cannonA" tries
        /// gun\cannonA, then gun\cannonA.weapon, then the same in mgun.
        /// </summary>
        private static string FindGunInRoot(string root, string weapon)
        {
            if (string.IsNullOrEmpty(root)) return "";
            string w = weapon.Trim();
            if (w.StartsWith("weapon ", StringComparison.OrdinalIgnoreCase)) w = w.Substring(7).Trim();
            string set = Path.Combine(root, @"resource\set\stuff");
            string[] dirs = new[] { Path.Combine(set, "gun"), Path.Combine(set, "mgun"), Path.Combine(set, "rocket"), set };
            for (int i = 0; i < dirs.Length; i++)
            {
                string full = Path.Combine(dirs[i], w);
                if (File.Exists(full)) return full;
                string with = Path.Combine(dirs[i], w + ".weapon");
                if (File.Exists(with)) return with;
            }
            // Fallback: a recursive search that compares file names ignoring case and returns the
            // first hit in enumeration order.
            if (Directory.Exists(set))
            {
                string[] all;
                // An enumeration failure is treated as finding nothing.
                try { all = Directory.GetFiles(set, "*", SearchOption.AllDirectories); } catch { all = new string[0]; }
                for (int i = 0; i < all.Length; i++)
                {
                    string n = Path.GetFileName(all[i]);
                    if (string.Equals(n, w, StringComparison.OrdinalIgnoreCase) || string.Equals(n, w + ".weapon", StringComparison.OrdinalIgnoreCase))
                        return all[i];
                }
            }
            return "";
        }
    }
}
