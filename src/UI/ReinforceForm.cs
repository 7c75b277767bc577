/*
 * Edits one unit's reinforcement in a MOD folder: a menu line written through
 * ReinforcementInjector and, optionally, a bot purchase entry written through BotPurchaseInjector.
 * The constructor loads the game's unitset once, builds the controls and fills the combo boxes
 * from the unitset and the caller's hints. It then reads back any entry the MOD already holds for
 * the id, and only after that sets _ready, so event handlers fired during setup skip UpdateState
 * and UpdateInputs. Leaving the id box re-reads the MOD for the new id and refreshes the on/off
 * state line. DoWrite and DoRemove report through the optional StatusSink, and the form follows
 * language changes through Loc.Changed until it is disposed.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

// === REINFORCEMENT PAGE (games other than Gates of Hell) ===================
// The sibling of GohReinforceForm. One line in the MOD's quanolia_units.set
// (ReinforcementInjector) and, when ticked, one entry in the MOD copy of the
// bot purchase script (BotPurchaseInjector). Choices come from the game's own
// unitset in gamelogic.pak; an entry the MOD already holds is read back first.
namespace TortaNor.UI {
    sealed class ReinforceForm : Form {
        readonly string _modDir;
        readonly string _gameDir;
        readonly string _nameHint;
        /// <summary>
        /// Loaded once in the constructor. Its Ok and Error values choose the derived label. An
        /// empty BotEntry disables every bot-purchase read, write, removal and state check in this
        /// form.
        /// </summary>
        readonly Core.GameUnitset _unitset;
        /// <summary>
        /// Holds the menu options read from the MOD for _readId, or null. DoWrite updates this same
        /// object, so any option the form does not set keeps the value read back.
        /// </summary>
        Core.ReinforceOptions _existing;
        /// <summary>
        /// Starts as null, so the first ReadExisting call always reads, even for an empty id.
        /// </summary>
        string _readId;
        /// <summary>
        /// Stays false until the constructor has filled and read everything. Until then,
        /// UpdateState and UpdateInputs return at once.
        /// </summary>
        bool _ready;

        TextBox _idBox;
        ComboBox _sideBox, _catBox, _buttonBox, _groupBox, _classBox, _phaseBox;
        NumericUpDown _level, _cost, _priority;
        CheckBox _chkMenu, _chkBot;
        GroupBox _botGroup;
        Label _lblIntro, _lblId, _lblSide, _lblCat, _lblButton, _lblLevel, _lblCost, _lblGroup, _lblDerived;
        Label _lblClass, _lblPriority, _lblPhase, _lblBotHint, _lblState;
        Button _bAdd, _bRemove, _bClose;

        /// <summary>
        /// Optional callback for a one-line status text. Report ignores any exception it throws.
        /// </summary>
        public Action<string> StatusSink;

        public ReinforceForm(string modDir, string gameDir, string unitId, string sideHint, string categoryHint, string typeHint, string nameHint) {
            _modDir = modDir ?? ""; _gameDir = gameDir ?? "";
            _nameHint = (nameHint ?? "").Trim();
            // This must come before ApplyTexts, which reads _unitset.Ok, Error and BotEntry.
            _unitset = Core.GameUnitset.Load(_gameDir);
            BuildUi();
            ApplyTexts();
            // Loc.Changed is a static event, so Dispose removes this handler again and a closed
            // form stops receiving language changes.
            Core.Loc.Changed += OnLocChanged;
            _idBox.Text = (unitId ?? "").Trim();
            FillChoices(sideHint, categoryHint, typeHint);
            // Runs after FillChoices so values the MOD already holds override the defaults guessed
            // from the hints.
            ReadExisting();
            _ready = true;
            UpdateState();
        }

        void OnLocChanged(object sender, EventArgs e) { ApplyTexts(); UpdateState(); }
        protected override void Dispose(bool disposing) { if (disposing) Core.Loc.Changed -= OnLocChanged; base.Dispose(disposing); }

        void BuildUi() {
            SuspendLayout();
            Font = UiKit.UiFont;
            UiKit.StyleForm(this);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(680, 510);
            MaximizeBox = false; MinimizeBox = false; ShowInTaskbar = false;

            var g = new TableLayoutPanel();
            g.Dock = DockStyle.Fill; g.Padding = new Padding(12, 10, 12, 8);
            g.ColumnCount = 4; g.RowCount = 9;
            g.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 130));
            g.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50));
            g.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 130));
            g.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50));
            g.RowStyles.Add(new RowStyle(SizeType.Absolute, 56));
            // Row 0 is the intro, rows 1–4 hold field pairs, row 5 the derived label, row 6 the
            // stretching bot group, row 7 the state line and row 8 the buttons.
            for (int r = 0; r < 4; r++) g.RowStyles.Add(new RowStyle(SizeType.Absolute, 34));
            g.RowStyles.Add(new RowStyle(SizeType.Absolute, 40));
            g.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
            g.RowStyles.Add(new RowStyle(SizeType.Absolute, 28));
            g.RowStyles.Add(new RowStyle(SizeType.Absolute, 46));

            _lblIntro = UiKit.Label("");
            _lblIntro.AutoSize = false; _lblIntro.Dock = DockStyle.Fill; _lblIntro.ForeColor = Theme.Muted;
            g.Controls.Add(_lblIntro, 0, 0); g.SetColumnSpan(_lblIntro, 4);

            // row 1: unit id / side
            _lblId = UiKit.FieldLabel(""); g.Controls.Add(_lblId, 0, 1);
            _idBox = UiKit.TextBox("", false); _idBox.Dock = DockStyle.Fill;
            // The id is checked on Leave rather than on every keystroke. ReadExisting also returns
            // at once when the id has not changed.
            _idBox.Leave += (s, a) => { ReadExisting(); UpdateState(); };
            g.Controls.Add(_idBox, 1, 1);
            _lblSide = UiKit.FieldLabel(""); g.Controls.Add(_lblSide, 2, 1);
            _sideBox = Combo(ComboBoxStyle.DropDownList); g.Controls.Add(_sideBox, 3, 1);

            // row 2: category / menu button
            _lblCat = UiKit.FieldLabel(""); g.Controls.Add(_lblCat, 0, 2);
            _catBox = Combo(ComboBoxStyle.DropDownList);
            // A new category selects the unitset's suggested bot class. SelectText leaves the
            // class unchanged when that suggestion is not in the list.
            _catBox.SelectedIndexChanged += (s, a) => SelectText(_classBox, _unitset.SuggestClass(Selected(_catBox)));
            g.Controls.Add(_catBox, 1, 2);
            _lblButton = UiKit.FieldLabel(""); g.Controls.Add(_lblButton, 2, 2);
            _buttonBox = Combo(ComboBoxStyle.DropDownList); g.Controls.Add(_buttonBox, 3, 2);

            // row 3: level / cost
            _lblLevel = UiKit.FieldLabel(""); g.Controls.Add(_lblLevel, 0, 3);
            _level = new NumericUpDown(); _level.Minimum = 1; _level.Maximum = 99; _level.Value = 1; _level.Dock = DockStyle.Fill;
            g.Controls.Add(_level, 1, 3);
            _lblCost = UiKit.FieldLabel(""); g.Controls.Add(_lblCost, 2, 3);
            // Cost starts at 350, steps by 10 and is kept within 0–100000.
            _cost = new NumericUpDown(); _cost.Minimum = 0; _cost.Maximum = 100000; _cost.Increment = 10; _cost.Value = 350; _cost.Dock = DockStyle.Fill;
            g.Controls.Add(_cost, 3, 3);

            // row 4: menu group (empty = derived from the unitset) / write the menu entry
            _lblGroup = UiKit.FieldLabel(""); g.Controls.Add(_lblGroup, 0, 4);
            // This box uses the editable DropDown style, so a group missing from the unitset's
            // list can be typed, or the box can be left empty.
            _groupBox = Combo(ComboBoxStyle.DropDown); g.Controls.Add(_groupBox, 1, 4);
            _chkMenu = new CheckBox(); _chkMenu.AutoSize = true; _chkMenu.Margin = new Padding(3, 8, 3, 3); _chkMenu.Checked = true;
            _chkMenu.CheckedChanged += (s, a) => UpdateInputs();
            g.Controls.Add(_chkMenu, 2, 4); g.SetColumnSpan(_chkMenu, 2);

            _lblDerived = UiKit.Label("");
            _lblDerived.AutoSize = false; _lblDerived.Dock = DockStyle.Fill;
            g.Controls.Add(_lblDerived, 0, 5); g.SetColumnSpan(_lblDerived, 4);

            // bot purchase list
            _botGroup = new GroupBox(); _botGroup.Dock = DockStyle.Fill;
            var b = new TableLayoutPanel();
            b.Dock = DockStyle.Fill; b.ColumnCount = 4; b.RowCount = 4;
            b.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 118));
            b.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50));
            b.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 118));
            b.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50));
            for (int r = 0; r < 3; r++) b.RowStyles.Add(new RowStyle(SizeType.Absolute, 34));
            b.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
            _chkBot = new CheckBox(); _chkBot.AutoSize = true; _chkBot.Margin = new Padding(3, 8, 3, 3);
            _chkBot.CheckedChanged += (s, a) => UpdateInputs();
            b.Controls.Add(_chkBot, 0, 0); b.SetColumnSpan(_chkBot, 4);
            _lblClass = UiKit.FieldLabel(""); b.Controls.Add(_lblClass, 0, 1);
            _classBox = Combo(ComboBoxStyle.DropDownList); b.Controls.Add(_classBox, 1, 1);
            _lblPriority = UiKit.FieldLabel(""); b.Controls.Add(_lblPriority, 2, 1);
            // Priority is a decimal with one place, stepping by 0.1 within 0–100; DoWrite converts
            // it to double.
            _priority = new NumericUpDown(); _priority.DecimalPlaces = 1; _priority.Increment = 0.1m;
            _priority.Minimum = 0; _priority.Maximum = 100; _priority.Value = 1; _priority.Dock = DockStyle.Fill;
            b.Controls.Add(_priority, 3, 1);
            _lblPhase = UiKit.FieldLabel(""); b.Controls.Add(_lblPhase, 0, 2);
            _phaseBox = Combo(ComboBoxStyle.DropDownList); b.Controls.Add(_phaseBox, 1, 2);
            _lblBotHint = UiKit.Label("");
            _lblBotHint.AutoSize = false; _lblBotHint.Dock = DockStyle.Fill; _lblBotHint.ForeColor = Theme.Muted;
            b.Controls.Add(_lblBotHint, 0, 3); b.SetColumnSpan(_lblBotHint, 4);
            _botGroup.Controls.Add(b);
            g.Controls.Add(_botGroup, 0, 6); g.SetColumnSpan(_botGroup, 4);

            _lblState = UiKit.Label("");
            _lblState.AutoSize = false; _lblState.Dock = DockStyle.Fill;
            g.Controls.Add(_lblState, 0, 7); g.SetColumnSpan(_lblState, 4);

            var bottom = new FlowLayoutPanel();
            bottom.Dock = DockStyle.Fill; bottom.FlowDirection = FlowDirection.RightToLeft;
            _bAdd = UiKit.Button(""); _bAdd.Click += (s, a) => DoWrite();
            _bRemove = UiKit.Button(""); _bRemove.Click += (s, a) => DoRemove();
            _bClose = UiKit.Button(""); _bClose.Click += (s, a) => { DialogResult = DialogResult.Cancel; Close(); };
            // With RightToLeft, Add is rightmost, Close sits to its left and Remove is leftmost.
            bottom.Controls.Add(_bAdd); bottom.Controls.Add(_bClose); bottom.Controls.Add(_bRemove);
            g.Controls.Add(bottom, 0, 8); g.SetColumnSpan(bottom, 4);

            Controls.Add(g);
            AcceptButton = _bAdd; CancelButton = _bClose;
            ResumeLayout();
        }

        static ComboBox Combo(ComboBoxStyle style) {
            var c = new ThemedComboBox(); c.DropDownStyle = style; c.Dock = DockStyle.Fill;
            return c;
        }

        void ApplyTexts() {
            // The name hint is appended after a dash only when one was given.
            Text = Core.Loc.T("dlg.reinforceTitle") + (_nameHint.Length > 0 ? " — " + _nameHint : "");
            _lblIntro.Text = Core.Loc.T("lbl.reinHint");
            _lblId.Text = Core.Loc.T("lbl.reinId");
            _lblSide.Text = Core.Loc.T("lbl.reinSide");
            _lblCat.Text = Core.Loc.T("lbl.reinCategory");
            _lblButton.Text = Core.Loc.T("lbl.reinButton");
            _lblLevel.Text = Core.Loc.T("lbl.reinLevel");
            _lblCost.Text = Core.Loc.T("lbl.reinCost");
            _lblGroup.Text = Core.Loc.T("lbl.reinGroup");
            _chkMenu.Text = Core.Loc.T("chk.reinMenu");
            // When the unitset failed to load, this label shows its error in the danger color
            // instead of the derived-values hint.
            _lblDerived.Text = _unitset.Ok ? Core.Loc.T("lbl.reinDerived") : Core.Loc.T("lbl.reinOfficialFailed", _unitset.Error);
            _lblDerived.ForeColor = _unitset.Ok ? Theme.Muted : Theme.Danger;
            _botGroup.Text = Core.Loc.T("grp.bot");
            _chkBot.Text = Core.Loc.T("chk.bot");
            _lblClass.Text = Core.Loc.T("lbl.botClass");
            _lblPriority.Text = Core.Loc.T("lbl.botPriority");
            _lblPhase.Text = Core.Loc.T("lbl.botPhase");
            _lblBotHint.Text = _unitset.BotEntry.Length > 0 ? Core.Loc.T("lbl.botHint") : Core.Loc.T("bot.noScript");
            // Replacing item 0 can clear the selection, so the selected index is saved and
            // restored. Only item 0 is translated; the other items are phase numbers.
            if (_phaseBox.Items.Count > 0) { int keep = _phaseBox.SelectedIndex; _phaseBox.Items[0] = Core.Loc.T("bot.allPhases"); _phaseBox.SelectedIndex = keep; }
            _bAdd.Text = Core.Loc.T("btn.reinAdd");
            _bRemove.Text = Core.Loc.T("btn.reinRemove");
            _bClose.Text = Core.Loc.T("btn.skip");
        }

        // The game's own lists when its unitset could be read, else the injector's defaults;
        // the hints pick the side (from the model path), the category and the bot class.
        void FillChoices(string sideHint, string categoryHint, string typeHint) {
            Fill(_sideBox, _unitset.Sides.Count > 0 ? _unitset.Sides : new List<string>(Core.ReinforcementInjector.Sides));
            SelectText(_sideBox, Core.ReinforcementInjector.GuessSide(sideHint));
            Fill(_catBox, new List<string>(Core.ReinforcementInjector.Categories));
            SelectText(_catBox, Core.ReinforcementInjector.GuessCategory(categoryHint));
            Fill(_buttonBox, _unitset.Buttons.Count > 0 ? _unitset.Buttons : new List<string>(Core.ReinforcementInjector.Buttons));
            // Selects "v3" if the list has it; otherwise the first item chosen by Fill remains.
            SelectText(_buttonBox, "v3");
            // Fill does not select anything in an editable box, and the text is cleared so the
            // group starts empty.
            Fill(_groupBox, _unitset.Groups);
            _groupBox.Text = "";

            var classes = new List<string>(_unitset.Classes);
            // These three class names are appended when the unitset lacks them, so they can always
            // be chosen.
            foreach (string c in new[] { "Tank", "ArtilleryTank", "Vehicle" }) if (!classes.Contains(c)) classes.Add(c);
            Fill(_classBox, classes);
            string t = (typeHint ?? "").Trim();
            // A non-empty type hint takes precedence over the selected category when suggesting a
            // class.
            SelectText(_classBox, _unitset.SuggestClass(t.Length > 0 ? t : Selected(_catBox)));

            _phaseBox.Items.Clear();
            _phaseBox.Items.Add(Core.Loc.T("bot.allPhases"));
            // Item 0 means all phases and item i means purchase i. DoWrite stores the selected
            // index directly as PurchaseIndex. For example, PurchaseCount 3 gives the items all,
            // 1, 2, 3.
            for (int i = 1; i <= _unitset.PurchaseCount; i++) _phaseBox.Items.Add(i.ToString());
            _phaseBox.SelectedIndex = 0;

            bool haveBot = _unitset.BotEntry.Length > 0;
            // The bot box is enabled and ticked only when the unitset has a bot entry.
            _chkBot.Enabled = haveBot; _chkBot.Checked = haveBot;
        }

        // An entry the MOD already holds for this id fills the fields, so Write rewrites it.
        void ReadExisting() {
            string id = _idBox.Text.Trim();
            // An unchanged id is not read again. When nothing is found, the inputs keep what they
            // showed and only _existing is dropped.
            if (id == _readId) return;
            _readId = id;
            _existing = null;
            Core.ReinforceOptions o;
            if (Core.ReinforcementInjector.TryRead(_modDir, id, out o)) {
                _existing = o;
                SelectText(_sideBox, o.Side); SelectText(_catBox, o.Category); SelectText(_buttonBox, o.Button);
                _groupBox.Text = o.Group;
                // Clamp keeps values read from the MOD inside the control limits, because
                // NumericUpDown.Value throws outside Minimum and Maximum. For example, a level of
                // 150 becomes 99.
                _level.Value = Clamp(o.Level, _level); _cost.Value = Clamp(o.Cost, _cost);
            }
            Core.BotSpawnOptions bo;
            if (_unitset.BotEntry.Length > 0 && Core.BotPurchaseInjector.TryRead(_modDir, _gameDir, id, out bo)) {
                _chkBot.Checked = true;
                SelectText(_classBox, bo.ClassName);
                _priority.Value = Math.Max(_priority.Minimum, Math.Min(_priority.Maximum, (decimal)bo.Priority));
                // A purchase index with no matching phase item leaves the phase selection
                // unchanged.
                if (bo.PurchaseIndex < _phaseBox.Items.Count) _phaseBox.SelectedIndex = bo.PurchaseIndex;
            }
        }

        static void Fill(ComboBox box, List<string> items) {
            box.Items.Clear();
            foreach (string s in items) box.Items.Add(s);
            // Only the fixed-list style gets its first item selected; an editable box keeps empty
            // text.
            if (box.DropDownStyle == ComboBoxStyle.DropDownList && box.Items.Count > 0) box.SelectedIndex = 0;
        }

        /// <summary>
        /// Matching is case-insensitive. With no match, the selection is unchanged, and a null text
        /// matches only an empty item.
        /// </summary>
        static void SelectText(ComboBox box, string text) {
            for (int i = 0; i < box.Items.Count; i++)
                if (string.Equals(box.Items[i].ToString(), text ?? "", StringComparison.OrdinalIgnoreCase)) { box.SelectedIndex = i; return; }
        }

        static decimal Clamp(int v, NumericUpDown n) { return Math.Max(n.Minimum, Math.Min(n.Maximum, v)); }
        static string Selected(ComboBox box) { return box.SelectedItem == null ? "" : box.SelectedItem.ToString(); }

        void UpdateState() {
            if (!_ready) return;
            string id = _idBox.Text.Trim();
            // The state reflects what the MOD files hold, not the ticks on the form.
            bool menuOn = id.Length > 0 && Core.ReinforcementInjector.IsInjected(_modDir, id);
            bool botOn = id.Length > 0 && _unitset.BotEntry.Length > 0 && Core.BotPurchaseInjector.IsInjected(_modDir, _gameDir, id);
            _lblState.Text = Core.Loc.T(menuOn ? "lbl.reinStateOn" : "lbl.reinStateOff") + "    ·    "
                + Core.Loc.T(botOn ? "lbl.botStateOn" : "lbl.botStateOff");
            _lblState.ForeColor = menuOn || botOn ? Theme.Success : Theme.Muted;
            // Remove is enabled only when there is a menu line or bot entry to remove.
            _bRemove.Enabled = menuOn || botOn;
            UpdateInputs();
        }

        // The ticks only switch the inputs; what the MOD holds is read again by UpdateState.
        void UpdateInputs() {
            if (!_ready) return;
            // Add needs at least one target: the menu tick, or an enabled and ticked bot box.
            _bAdd.Enabled = _chkMenu.Checked || (_chkBot.Enabled && _chkBot.Checked);
            _classBox.Enabled = _priority.Enabled = _phaseBox.Enabled = _chkBot.Enabled && _chkBot.Checked;
        }

        internal void DoWrite() {
            string id = _idBox.Text.Trim();
            // The id is validated before anything is written.
            if (!Core.ReinforcementInjector.ValidId(id)) { MessageBox.Show(this, Core.Loc.T("rein.invalidId", id), Text, MessageBoxButtons.OK, MessageBoxIcon.Warning); _idBox.Focus(); return; }
            string err;
            // A ticked but disabled bot box counts as off.
            bool menu = _chkMenu.Checked, bot = _chkBot.Enabled && _chkBot.Checked;
            if (menu) {
                Core.ReinforceOptions o = _existing ?? new Core.ReinforceOptions();
                o.UnitId = id; o.Side = Selected(_sideBox); o.Category = Selected(_catBox); o.Button = Selected(_buttonBox);
                o.Group = _groupBox.Text.Trim(); o.Level = (int)_level.Value; o.Cost = (int)_cost.Value;
                // If the menu write fails, the bot entry is not attempted and the dialog stays
                // open with its state line refreshed.
                if (!Core.ReinforcementInjector.Inject(_modDir, _gameDir, o, out err)) {
                    MessageBox.Show(this, Core.Loc.T("msg.reinFailed", err), Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    UpdateState();
                    return;
                }
            }
            if (bot) {
                var bo = new Core.BotSpawnOptions();
                bo.UnitId = id; bo.Side = Selected(_sideBox); bo.ClassName = Selected(_classBox);
                bo.Priority = (double)_priority.Value; bo.PurchaseIndex = _phaseBox.SelectedIndex < 0 ? 0 : _phaseBox.SelectedIndex;
                if (!Core.BotPurchaseInjector.Inject(_modDir, _gameDir, bo, out err)) {
                    MessageBox.Show(this, Core.Loc.T("msg.botFailed", err), Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    UpdateState();
                    return;
                }
            }
            // The message covers both targets, menu only, or bot only; the bot-only case reuses
            // the bot "on" state text.
            Report(menu && bot ? Core.Loc.T("rein.addedBoth", id) : menu ? Core.Loc.T("rein.added", id) : Core.Loc.T("lbl.botStateOn"));
            DialogResult = DialogResult.OK;
            Close();
        }

        internal void DoRemove() {
            string id = _idBox.Text.Trim();
            string err;
            var done = new List<string>();
            // Each part is removed only if the MOD holds it, and a failed removal returns before
            // the next part.
            if (Core.ReinforcementInjector.IsInjected(_modDir, id)) {
                if (!Core.ReinforcementInjector.Remove(_modDir, id, out err)) { MessageBox.Show(this, Core.Loc.T("msg.reinFailed", err), Text, MessageBoxButtons.OK, MessageBoxIcon.Warning); return; }
                done.Add(Core.Loc.T("rein.removed", id));
            }
            if (_unitset.BotEntry.Length > 0 && Core.BotPurchaseInjector.IsInjected(_modDir, _gameDir, id)) {
                if (!Core.BotPurchaseInjector.Remove(_modDir, _gameDir, id, out err)) { MessageBox.Show(this, Core.Loc.T("msg.botFailed", err), Text, MessageBoxButtons.OK, MessageBoxIcon.Warning); return; }
                done.Add(Core.Loc.T("rein.botRemoved", id));
            }
            // _readId is left as it is, so leaving the id box does not reload. A later Add for
            // this id builds new options instead of reusing the removed entry.
            _existing = null;
            // Unlike DoWrite, removal keeps the dialog open and refreshes its state.
            if (done.Count > 0) Report(string.Join("  ", done.ToArray()));
            UpdateState();
        }

        /// <summary>
        /// Line breaks are replaced with two spaces so the status stays on one line.
        /// </summary>
        void Report(string text) { if (StatusSink != null) { try { StatusSink(text.Replace("\r\n", "  ")); } catch { } } }
    }
}
