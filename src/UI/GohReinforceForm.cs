/*
 * A modal dialog that adds or removes a reinforcement entry for one unit id inside a mod folder,
 * using a catalog loaded from the game folder. The constructor loads the catalog, builds the
 * controls and applies localized texts. It then fills the side list, which in turn fills the
 * reference-unit list for the chosen side, and prefills the id, name and cost. Changing the side
 * asks the catalog to load that side's units and rechecks whether the id is already injected. Add
 * validates, injects, optionally writes a display name, reports to StatusSink and closes, while
 * Remove keeps the dialog open; the form owns the catalog and disposes it with itself.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

// === GoH REINFORCEMENT PAGE ==============================================
// One window (language-aware) with a clearly labelled side selector and a
// clearly labelled reference-unit selector. Nothing happens unless the user
// fills the window and presses +.
namespace TortaNor.UI {
    sealed class GohReinforceForm : Form {
        readonly string _modDir;
        readonly string _gameDir;
        /// <summary>
        /// May be null or not Ok, so every method checks both before touching it; it is set to null
        /// after disposal.
        /// </summary>
        Core.GohReinforcement.Catalog _cat;
        /// <summary>
        /// Never null after construction. The side hint is matched loosely through NormalizeSide,
        /// and the category hint is searched as a substring of each unit's Text.
        /// </summary>
        string _sideHint, _categoryHint;

        // chosen side (combo), reference unit (combo), new id + name + cost
        TextBox _idBox, _nameBox;
        ComboBox _sideBox, _refBox;
        NumericUpDown _cost;
        CheckBox _chkResearch, _chkBot;
        Label _lblIntro, _lblSide, _lblRef, _lblId, _lblName, _lblCost, _lblState, _lblHint;
        Button _bAdd, _bRemove, _bClose;

        /// <summary>
        /// Optional callback for single-line result messages; Report swallows any exception it
        /// throws.
        /// </summary>
        public Action<string> StatusSink;

        /// <summary>
        /// BuildUi must run before ApplyTexts and FillSides because both write into the controls it
        /// creates. The Loc.Changed subscription made here is undone in Dispose.
        /// </summary>
        public GohReinforceForm(string modDir, string gameDir, string unitId, string sideHint, string categoryHint, string nameHint) {
            _modDir = modDir ?? ""; _gameDir = gameDir ?? "";
            _sideHint = sideHint ?? ""; _categoryHint = categoryHint ?? "";
            _cat = Core.GohReinforcement.Catalog.Load(_gameDir);
            BuildUi();
            ApplyTexts();
            Core.Loc.Changed += OnLocChanged;
            FillSides();
            // Set after FillSides; its TextChanged handler reruns UpdateState for the now-known
            // id.
            _idBox.Text = (unitId ?? "").Trim();
            string nm = Core.LocalizationInjector.GetName(_modDir, _gameDir, _idBox.Text.Trim());
            // Falls back from the localized name to the caller's hint and then to the id itself,
            // so with no localization and an empty hint, id "tiger_ii" gets the name "tiger_ii".
            if (nm.Length == 0) { nm = (nameHint ?? "").Trim(); if (nm.Length == 0) nm = _idBox.Text.Trim(); }
            _nameBox.Text = nm;
            _chkResearch.Checked = true;
            // Starts checked only when the catalog loaded and has a non-empty BotRel.
            _chkBot.Checked = _cat != null && _cat.Ok && _cat.BotRel.Length > 0;
            // Only writes while the cost box still reads 0, so a repeat call after FillUnits
            // changes nothing once a cost is set.
            UpdateRefCost();
            UpdateState();
        }

        void OnLocChanged(object sender, EventArgs e) { ApplyTexts(); UpdateState(); }
        /// <summary>
        /// Unsubscribes from the static Loc.Changed event so the closed form is no longer
        /// referenced or called by it, and disposes the owned catalog.
        /// </summary>
        protected override void Dispose(bool disposing) { if (disposing) { Core.Loc.Changed -= OnLocChanged; if (_cat != null) { _cat.Dispose(); _cat = null; } } base.Dispose(disposing); }

        void BuildUi() {
            SuspendLayout();
            Font = UiKit.UiFont;
            UiKit.StyleForm(this);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(660, 446);
            MaximizeBox = false; MinimizeBox = false; ShowInTaskbar = false;

            var g = new TableLayoutPanel();
            g.Dock = DockStyle.Fill; g.Padding = new Padding(12, 10, 12, 8);
            // Four columns hold label/field pairs. The eight rows are the intro, three field rows,
            // the bot row, the state line, the hint (which takes the leftover height) and the
            // buttons.
            g.ColumnCount = 4; g.RowCount = 8;
            g.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 150));
            g.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50));
            g.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 150));
            g.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50));
            g.RowStyles.Add(new RowStyle(SizeType.Absolute, 62));
            for (int r = 0; r < 3; r++) g.RowStyles.Add(new RowStyle(SizeType.Absolute, 34));
            g.RowStyles.Add(new RowStyle(SizeType.Absolute, 28));
            g.RowStyles.Add(new RowStyle(SizeType.Absolute, 26));
            g.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
            g.RowStyles.Add(new RowStyle(SizeType.Absolute, 46));

            // introduction
            _lblIntro = UiKit.Label("");
            _lblIntro.AutoSize = false; _lblIntro.Dock = DockStyle.Fill; _lblIntro.ForeColor = Theme.Muted;
            g.Controls.Add(_lblIntro, 0, 0); g.SetColumnSpan(_lblIntro, 4);

            // row 1: side / side selector / reference / reference selector
            _lblSide = UiKit.FieldLabel(""); g.Controls.Add(_lblSide, 0, 1);
            _sideBox = new ThemedComboBox(); _sideBox.DropDownStyle = ComboBoxStyle.DropDownList; _sideBox.Dock = DockStyle.Fill;
            // A new side rebuilds the reference list and reruns the injected check, since
            // IsInjected depends on the selected side.
            _sideBox.SelectedIndexChanged += (s, a) => { FillUnits(); UpdateState(); };
            g.Controls.Add(_sideBox, 1, 1);
            _lblRef = UiKit.FieldLabel(""); g.Controls.Add(_lblRef, 2, 1);
            _refBox = new ThemedComboBox(); _refBox.DropDownStyle = ComboBoxStyle.DropDownList; _refBox.Dock = DockStyle.Fill;
            _refBox.SelectedIndexChanged += (s, a) => UpdateRefCost();
            g.Controls.Add(_refBox, 3, 1);

            // row 2: new id / id box / name / name box
            _lblId = UiKit.FieldLabel(""); g.Controls.Add(_lblId, 0, 2);
            // Every keystroke reruns UpdateState, which calls IsInjected each time.
            _idBox = UiKit.TextBox("", false); _idBox.Dock = DockStyle.Fill; _idBox.TextChanged += (s, a) => UpdateState();
            g.Controls.Add(_idBox, 1, 2);
            _lblName = UiKit.FieldLabel(""); g.Controls.Add(_lblName, 2, 2);
            _nameBox = UiKit.TextBox("", false); _nameBox.Dock = DockStyle.Fill;
            g.Controls.Add(_nameBox, 3, 2);

            // row 3: cost / cost box / research / bot
            _lblCost = UiKit.FieldLabel(""); g.Controls.Add(_lblCost, 0, 3);
            // The 0 to 100000 range matches Clamp. A value of 0 means "not set yet" for
            // UpdateRefCost.
            _cost = new NumericUpDown(); _cost.Minimum = 0; _cost.Maximum = 100000; _cost.Increment = 10; _cost.Dock = DockStyle.Fill;
            g.Controls.Add(_cost, 1, 3);
            var optsPanel = new FlowLayoutPanel(); optsPanel.Dock = DockStyle.Fill; optsPanel.FlowDirection = FlowDirection.LeftToRight;
            _chkResearch = new CheckBox(); _chkResearch.AutoSize = true; _chkResearch.Margin = new Padding(3, 8, 3, 3);
            optsPanel.Controls.Add(_chkResearch);
            g.Controls.Add(optsPanel, 2, 3); g.SetColumnSpan(optsPanel, 2);
            var botPanel = new FlowLayoutPanel(); botPanel.Dock = DockStyle.Fill; botPanel.FlowDirection = FlowDirection.LeftToRight;
            _chkBot = new CheckBox(); _chkBot.AutoSize = true; _chkBot.Margin = new Padding(3, 5, 3, 3);
            botPanel.Controls.Add(_chkBot);
            g.Controls.Add(botPanel, 0, 4); g.SetColumnSpan(botPanel, 4);

            _lblState = UiKit.Label("");
            _lblState.AutoSize = false; _lblState.Dock = DockStyle.Fill; _lblState.ForeColor = Theme.Muted;
            g.Controls.Add(_lblState, 0, 5); g.SetColumnSpan(_lblState, 4);

            _lblHint = UiKit.Label("");
            _lblHint.AutoSize = false; _lblHint.Dock = DockStyle.Fill; _lblHint.ForeColor = Theme.Muted;
            g.Controls.Add(_lblHint, 0, 6); g.SetColumnSpan(_lblHint, 4);

            var bottom = new FlowLayoutPanel();
            // With right-to-left flow the first control added sits rightmost: Add, then Close to
            // its left, then Remove leftmost.
            bottom.Dock = DockStyle.Fill; bottom.FlowDirection = FlowDirection.RightToLeft;
            _bAdd = UiKit.Button(""); _bAdd.Click += (s, a) => DoWrite();
            _bRemove = UiKit.Button(""); _bRemove.Click += (s, a) => DoRemove();
            _bClose = UiKit.Button(""); _bClose.Click += (s, a) => { DialogResult = DialogResult.Cancel; Close(); };
            bottom.Controls.Add(_bAdd); bottom.Controls.Add(_bClose); bottom.Controls.Add(_bRemove);
            g.Controls.Add(bottom, 0, 7); g.SetColumnSpan(bottom, 4);

            Controls.Add(g);
            // Enter triggers Add and Escape triggers Close.
            AcceptButton = _bAdd; CancelButton = _bClose;
            ResumeLayout();
        }

        void ApplyTexts() {
            Text = Core.Loc.T("goh.title");
            // Without a usable catalog, the intro shows the noPak text plus the catalog's error,
            // and the next line colors it as a danger message.
            _lblIntro.Text = (_cat != null && _cat.Ok) ? Core.Loc.T("goh.intro") : (Core.Loc.T("goh.noPak") + " " + (_cat == null ? "" : _cat.Error));
            _lblIntro.ForeColor = (_cat != null && _cat.Ok) ? Theme.Muted : Theme.Danger;
            _lblSide.Text = Core.Loc.T("goh.side");
            _lblRef.Text = Core.Loc.T("goh.ref");
            _lblId.Text = Core.Loc.T("lbl.reinId");
            _lblName.Text = Core.Loc.T("lbl.unitName");
            _lblCost.Text = Core.Loc.T("lbl.reinCost");
            _chkResearch.Text = Core.Loc.T("goh.research");
            _chkBot.Text = Core.Loc.T("goh.bot");
            _lblHint.Text = Core.Loc.T("goh.refHint");
            _bAdd.Text = Core.Loc.T("btn.reinAdd");
            _bRemove.Text = Core.Loc.T("btn.reinRemove");
            _bClose.Text = Core.Loc.T("btn.skip");
        }

        void FillSides() {
            _sideBox.Items.Clear();
            if (_cat != null && _cat.Ok) foreach (var s in _cat.Sides) _sideBox.Items.Add(s);
            // The fallback list appears only when the catalog yields no sides; FillUnits then
            // returns early, so the reference list stays empty.
            if (_sideBox.Items.Count == 0) { var fb = new[] { "ger", "rus", "usa", "fin" }; foreach (var s in fb) _sideBox.Items.Add(s); }
            // preselect the unit's unit-type side
            string hint = NormalizeSide(_sideHint);
            int pick = -1;
            for (int i = 0; i < _sideBox.Items.Count; i++)
                if (hint.Length > 0 && string.Equals(_sideBox.Items[i].ToString(), hint, StringComparison.OrdinalIgnoreCase)) { pick = i; break; }
            // Uses the first item whose text equals the normalized hint, else item 0. An
            // unrecognized hint gives "" and so picks item 0.
            _sideBox.SelectedIndex = pick >= 0 ? pick : 0;
            FillUnits();
        }

        // map a unit-type reference to a side: "Infanterie: germany_general" -> ger
        static string NormalizeSide(string hint) {
            string h = (hint ?? "").ToLowerInvariant();
            string[] keys = { "ger", "rus", "usa", "fin", "eng", "jap", "ita" };
            for (int i = 0; i < keys.Length; i++) if (h.IndexOf(keys[i], StringComparison.OrdinalIgnoreCase) >= 0) return keys[i];
            return "";
        }

        void FillUnits() {
            _refBox.Items.Clear();
            if (_cat == null || !_cat.Ok) return;
            string side = Selected(_sideBox);
            // If the catalog cannot load the side, the reference list stays empty and the cost is
            // left alone.
            if (!_cat.LoadSide(side)) return;
            int pick = -1;
            for (int i = 0; i < _cat.Units.Count; i++) {
                _refBox.Items.Add(_cat.Units[i].Id);
                // Preselects the first unit whose Text contains the category hint, otherwise the
                // first unit.
                if (pick < 0 && _categoryHint.Length > 0 && _cat.Units[i].Text.IndexOf(_categoryHint, StringComparison.OrdinalIgnoreCase) >= 0) pick = i;
            }
            if (_refBox.Items.Count > 0) _refBox.SelectedIndex = pick >= 0 ? pick : 0;
            UpdateRefCost();
        }

        void UpdateRefCost() {
            if (_cat == null || !_cat.Ok) return;
            string refId = Selected(_refBox);
            for (int i = 0; i < _cat.Units.Count; i++) {
                if (!string.Equals(_cat.Units[i].Id, refId, StringComparison.OrdinalIgnoreCase)) continue;
                // Copies the reference cost only into an untouched box, and skips negative costs.
                // Example: with the box at 0 and a reference costing 250 the box becomes 250;
                // switching to a reference costing 400 then leaves 250.
                if (_cat.Units[i].Cost >= 0 && _cost.Value == 0) _cost.Value = Clamp(_cat.Units[i].Cost);
                break;
            }
        }

        /// <summary>
        /// Keeps values inside the NumericUpDown range, because assigning an out-of-range Value
        /// throws.
        /// </summary>
        static decimal Clamp(int v) { if (v < 0) return 0; if (v > 100000) return 100000; return v; }
        static string Selected(ComboBox box) { return box.SelectedItem == null ? "" : box.SelectedItem.ToString(); }

        void UpdateState() {
            string id = _idBox == null ? "" : _idBox.Text.Trim();
            // "Injected" needs a usable catalog, a non-empty id, and IsInjected to be true for the
            // currently selected side.
            bool on = _cat != null && _cat.Ok && id.Length > 0
                      && Core.GohReinforcement.IsInjected(_modDir, _cat, Selected(_sideBox), id);
            if (_lblState != null) { _lblState.ForeColor = on ? Theme.Success : Theme.Muted; _lblState.Text = on ? Core.Loc.T("goh.stateOn") : Core.Loc.T("goh.stateOff"); }
            if (_bRemove != null) _bRemove.Enabled = on;
            bool havePak = _cat != null && _cat.Ok;
            // Add depends only on the catalog; the id itself is checked in DoWrite.
            if (_bAdd != null) _bAdd.Enabled = havePak;
        }

        void DoWrite() {
            if (_cat == null || !_cat.Ok) { MessageBox.Show(this, Core.Loc.T("goh.noPak"), Text, MessageBoxButtons.OK, MessageBoxIcon.Warning); return; }
            string id = _idBox.Text.Trim();
            // The id is validated before anything is written, and focus returns to the id box for
            // correction.
            if (!Core.ReinforcementInjector.ValidId(id)) { MessageBox.Show(this, Core.Loc.T("rein.invalidId", id), Text, MessageBoxButtons.OK, MessageBoxIcon.Warning); _idBox.Focus(); return; }
            var opt = new Core.GohOptions();
            opt.UnitId = id; opt.Side = Selected(_sideBox); opt.ReferenceId = Selected(_refBox);
            opt.Cost = (int)_cost.Value; opt.AddResearch = _chkResearch.Checked; opt.AddBot = _chkBot.Checked;
            string err; List<string> notes;
            // On failure the dialog stays open and the state is refreshed, since a partial write
            // may have changed whether the id counts as injected.
            if (!Core.GohReinforcement.Inject(_modDir, _cat, opt, out err, out notes)) {
                MessageBox.Show(this, Core.Loc.T("goh.failed", err), Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                UpdateState();
                return;
            }
            // optional display name
            string name = _nameBox.Text.Trim();
            // A failed name write only warns; the injection is kept and the dialog still closes
            // with OK.
            if (name.Length > 0 && !Core.LocalizationInjector.SetName(_modDir, _gameDir, id, name, out err))
                MessageBox.Show(this, Core.Loc.T("msg.nameFailed", err), Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            string res = Core.Loc.T("goh.done", id);
            // Notes follow a blank line here; Report later flattens each CRLF into two spaces.
            if (notes.Count > 0) res = res + "\r\n\r\n" + string.Join("\r\n", notes.ToArray());
            Report(res);
            DialogResult = DialogResult.OK;
            Close();
        }

        void DoRemove() {
            string id = _idBox.Text.Trim();
            string err;
            // The Remove button is enabled only after UpdateState found the id injected, which
            // also required a loaded catalog.
            if (!Core.GohReinforcement.Remove(_modDir, _cat, Selected(_sideBox), id, out err)) {
                MessageBox.Show(this, Core.Loc.T("goh.failed", err), Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            Report(Core.Loc.T("goh.removed", id));
            // The dialog stays open, and the refreshed state disables Remove once the id is no
            // longer injected.
            UpdateState();
        }

        /// <summary>
        /// Sends a one-line version of the text to StatusSink if one is set; a failure in the sink
        /// is ignored so it cannot interrupt the dialog.
        /// </summary>
        void Report(string text) { if (StatusSink != null) { try { StatusSink(text.Replace("\r\n", "  ")); } catch { } } }
    }
}
