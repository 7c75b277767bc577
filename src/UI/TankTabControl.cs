/*
 * Loads a tank's .def file into a DefModel and shows it for editing: armor values in a grid of
 * text boxes, and speed, fuel, turret, gun and shield parameters in fixed fields. SetModel first
 * resets everything, then loads the file; BuildArmor creates the armor grid and records each
 * editable box in _cells, and FillNumbers copies the parameters into the fields. SaveTank writes
 * every cell and field back into the same DefModel and saves it. After a save that writes
 * something, it reloads the file and rebuilds the grid. Labels come from Loc and are set again
 * whenever Loc.Changed fires.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using TortaNor.Core;

namespace TortaNor.UI
{
    /// <summary>Tank Armor/Speeds tab: preview and editor for the model's .def armor and speed values.</summary>
    internal sealed class TankTabControl : UserControl
    {
        /// <summary>
        /// Used only to post status messages after a save.
        /// </summary>
        private readonly MainContext _ctx;

        /// <summary>
        /// Null when no model is loaded or loading failed; SaveTank then does nothing, and
        /// ApplyTexts falls back to the track label.
        /// </summary>
        private DefModel _def;
        /// <summary>
        /// Set only after a successful load, then reused for the reload after saving and for the
        /// file name in the save error message.
        /// </summary>
        private string _defPath = "";
        /// <summary>
        /// One entry per enabled armor box, pairing it with its row key and value index so SaveTank
        /// can write it back; rebuilt whenever the grid is rebuilt.
        /// </summary>
        private readonly List<ArmorCell> _cells = new List<ArmorCell>();
        private readonly List<Label> _labels = new List<Label>();

        /// <summary>
        /// Scrolling host for both the armor grid and the no-model label; SetModel shows exactly
        /// one of the two.
        /// </summary>
        private Panel _armorHost;
        /// <summary>
        /// Six columns: a 72px row-name column, four 90px value columns (front, side, rear, top)
        /// and a filler column that takes the remaining width.
        /// </summary>
        private TableLayoutPanel _armorGrid;
        private CheckBox _skirt;
        private TextBox _shieldArgs;
        private Label _lblShieldArgs;

        private TextBox _max, _normal, _slow, _track;
        private TextBox _fuelVolume, _fuelRemain, _power;
        private TextBox _turretSpeed, _turretA, _turretB;
        private TextBox _gunSpeed, _gunA, _gunB;
        private Label _lblMax, _lblNormal, _lblSlow, _lblTrack;
        private Label _lblFuel, _lblPower;
        private Label _lblTurretSpeed, _lblTurretA, _lblTurretB;
        private Label _lblGunSpeed, _lblGunA, _lblGunB;

        private Button _bSave;
        private Label _noModel;
        /// <summary>
        /// These exist only while an armor grid is built and are null otherwise, which ApplyTexts
        /// checks before writing to them.
        /// </summary>
        private Label _hdrFront, _hdrSide, _hdrRear, _hdrTop;

        /// <summary>
        /// BuildUi must run before ApplyTexts, because ApplyTexts writes to the controls BuildUi
        /// creates.
        /// </summary>
        public TankTabControl(MainContext ctx)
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

        /// <summary>
        /// Unhooking stops Loc from holding this control and calling ApplyTexts on it after
        /// disposal.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing) Loc.Changed -= OnLocChanged;
            base.Dispose(disposing);
        }

        /// <summary>
        /// The outer table has four rows: the armor area takes the leftover height, the skirt row
        /// and save row size to their content, and the speeds block gets a fixed 118px.
        /// </summary>
        private void BuildUi()
        {
            SuspendLayout();
            Dock = DockStyle.Fill;
            Padding = new Padding(2);

            TableLayoutPanel outer = new TableLayoutPanel();
            outer.Dock = DockStyle.Fill;
            outer.ColumnCount = 1;
            outer.RowCount = 4;
            outer.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
            outer.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            outer.RowStyles.Add(new RowStyle(SizeType.Absolute, 118));
            outer.RowStyles.Add(new RowStyle(SizeType.AutoSize));

            _armorHost = new Panel();
            _armorHost.Dock = DockStyle.Fill;
            _armorHost.AutoScroll = true;
            _armorHost.BorderStyle = BorderStyle.FixedSingle;
            _armorGrid = new TableLayoutPanel();
            _armorGrid.AutoSize = true;
            _armorGrid.Dock = DockStyle.Top;
            _armorGrid.ColumnCount = 6;
            _armorGrid.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 72));
            for (int i = 0; i < 4; i++) _armorGrid.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 90));
            _armorGrid.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            _armorHost.Controls.Add(_armorGrid);

            // Starts visible inside the armor host because no model is loaded yet.
            _noModel = new Label();
            _noModel.AutoSize = false;
            _noModel.Dock = DockStyle.Fill;
            _noModel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            _noModel.ForeColor = Theme.Muted;
            _armorHost.Controls.Add(_noModel);

            outer.Controls.Add(_armorHost, 0, 0);

            FlowLayoutPanel skirtRow = new FlowLayoutPanel();
            skirtRow.Dock = DockStyle.Fill;
            skirtRow.AutoSize = true;
            skirtRow.WrapContents = false;
            _skirt = new CheckBox();
            _skirt.AutoSize = true;
            _skirt.Margin = new Padding(2, 4, 8, 2);
            _lblShieldArgs = FieldLabel(66);
            _shieldArgs = new TextBox();
            _shieldArgs.Width = 80;
            _shieldArgs.Margin = new Padding(2, 2, 8, 2);
            skirtRow.Controls.Add(_skirt);
            skirtRow.Controls.Add(_lblShieldArgs);
            skirtRow.Controls.Add(_shieldArgs);
            outer.Controls.Add(skirtRow, 0, 1);

            // Three label/value pairs per row: label columns size to their text, and the value
            // columns share the width 30/30/40.
            TableLayoutPanel speeds = new TableLayoutPanel();
            speeds.Dock = DockStyle.Fill;
            speeds.ColumnCount = 6;
            speeds.RowCount = 3;
            speeds.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            speeds.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 30));
            speeds.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            speeds.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 30));
            speeds.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            speeds.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 40));
            for (int i = 0; i < 3; i++) speeds.RowStyles.Add(new RowStyle(SizeType.Absolute, 28));

            _lblMax = FieldLabel(50); _max = NumBox();
            _lblNormal = FieldLabel(50); _normal = NumBox();
            _lblSlow = FieldLabel(50); _slow = NumBox();
            speeds.Controls.Add(_lblMax, 0, 0); speeds.Controls.Add(_max, 1, 0);
            speeds.Controls.Add(_lblNormal, 2, 0); speeds.Controls.Add(_normal, 3, 0);
            speeds.Controls.Add(_lblSlow, 4, 0); speeds.Controls.Add(_slow, 5, 0);

            _lblTrack = FieldLabel(50); _track = NumBox();
            _lblFuel = FieldLabel(50); _fuelVolume = NumBox(); _fuelRemain = NumBox();
            _lblPower = FieldLabel(50); _power = NumBox();
            speeds.Controls.Add(_lblTrack, 0, 1); speeds.Controls.Add(_track, 1, 1);
            speeds.Controls.Add(_lblFuel, 2, 1);
            // The fuel cell holds two narrow boxes, volume and remaining, separated by a slash
            // label, so both fit in one column of the speeds table.
            FlowLayoutPanel fuelRow = new FlowLayoutPanel();
            fuelRow.Dock = DockStyle.Fill;
            fuelRow.AutoSize = true;
            fuelRow.WrapContents = false;
            fuelRow.Margin = new Padding(0);
            _fuelVolume.Width = 54;
            _fuelRemain.Width = 54;
            _fuelVolume.Margin = new Padding(1, 2, 1, 2);
            _fuelRemain.Margin = new Padding(1, 2, 1, 2);
            Label slash = new Label();
            slash.Text = "/";
            slash.AutoSize = true;
            slash.Margin = new Padding(0, 6, 0, 2);
            fuelRow.Controls.Add(_fuelVolume);
            fuelRow.Controls.Add(slash);
            fuelRow.Controls.Add(_fuelRemain);
            speeds.Controls.Add(fuelRow, 3, 1);
            speeds.Controls.Add(_lblPower, 4, 1); speeds.Controls.Add(_power, 5, 1);

            _lblTurretSpeed = FieldLabel(72); _turretSpeed = NumBox();
            _lblTurretA = FieldLabel(46); _turretA = NumBox();
            _lblTurretB = FieldLabel(46); _turretB = NumBox();
            speeds.Controls.Add(_lblTurretSpeed, 0, 2); speeds.Controls.Add(_turretSpeed, 1, 2);
            speeds.Controls.Add(_lblTurretA, 2, 2); speeds.Controls.Add(_turretA, 3, 2);
            speeds.Controls.Add(_lblTurretB, 4, 2); speeds.Controls.Add(_turretB, 5, 2);

            // The gun row is a separate one-row table with the same column layout as the speeds
            // table, so its fields line up under the turret row.
            TableLayoutPanel gunRow = new TableLayoutPanel();
            gunRow.Dock = DockStyle.Fill;
            gunRow.ColumnCount = 6;
            gunRow.RowCount = 1;
            gunRow.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            gunRow.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 30));
            gunRow.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            gunRow.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 30));
            gunRow.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            gunRow.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 40));
            gunRow.RowStyles.Add(new RowStyle(SizeType.Absolute, 28));
            _lblGunSpeed = FieldLabel(72); _gunSpeed = NumBox();
            _lblGunA = FieldLabel(46); _gunA = NumBox();
            _lblGunB = FieldLabel(46); _gunB = NumBox();
            gunRow.Controls.Add(_lblGunSpeed, 0, 0); gunRow.Controls.Add(_gunSpeed, 1, 0);
            gunRow.Controls.Add(_lblGunA, 2, 0); gunRow.Controls.Add(_gunA, 3, 0);
            gunRow.Controls.Add(_lblGunB, 4, 0); gunRow.Controls.Add(_gunB, 5, 0);

            // Inside the fixed 118px row, the speeds table is docked to the top at 84px (three
            // 28px rows) and the gun row is docked to the bottom at 28px.
            Panel bottom = new Panel();
            bottom.Dock = DockStyle.Fill;
            bottom.Controls.Add(speeds);
            bottom.Controls.Add(gunRow);
            // Docking is reassigned after both children are added; the gun row's earlier Fill
            // setting is replaced by Bottom.
            gunRow.Dock = DockStyle.Bottom;
            speeds.Dock = DockStyle.Top;
            speeds.Height = 84;
            gunRow.Height = 28;
            outer.Controls.Add(bottom, 0, 2);

            FlowLayoutPanel saveRow = new FlowLayoutPanel();
            saveRow.Dock = DockStyle.Fill;
            saveRow.AutoSize = true;
            saveRow.WrapContents = false;
            _bSave = UiKit.Button("");
            _bSave.Click += delegate { SaveTank(); };
            saveRow.Controls.Add(_bSave);
            outer.Controls.Add(saveRow, 0, 3);

            Controls.Add(outer);
            ResumeLayout();
        }

        /// <summary>
        /// MinimumSize keeps each label column at least the given width, even when a translation is
        /// short.
        /// </summary>
        private static Label FieldLabel(int width)
        {
            return new Label { AutoSize = true, MinimumSize = new System.Drawing.Size(width, 20),
                TextAlign = System.Drawing.ContentAlignment.MiddleLeft, Margin = new Padding(2, 4, 2, 2), Tag = "field" };
        }

        /// <summary>
        /// Value boxes fill their table cell and right-align the number.
        /// </summary>
        private static TextBox NumBox()
        {
            return new TextBox { Dock = DockStyle.Fill, TextAlign = HorizontalAlignment.Right, Margin = new Padding(2, 2, 8, 2) };
        }

        /// <summary>
        /// Called from the constructor, on every Loc change and from BuildArmor once the headers
        /// exist. The track label reads as wheel when TraceKind equals car_trace (ignoring case)
        /// and as track otherwise, including when no model is loaded.
        /// </summary>
        private void ApplyTexts()
        {
            _noModel.Text = Loc.T("msg.noModel2");
            _skirt.Text = Loc.T("armor.skirt");
            _lblShieldArgs.Text = Loc.T("armor.shieldArgs");
            _lblMax.Text = Loc.T("speed.max");
            _lblNormal.Text = Loc.T("speed.normal");
            _lblSlow.Text = Loc.T("speed.slow");
            _lblTrack.Text = Loc.T(_def != null && string.Equals(_def.TraceKind, "car_trace", StringComparison.OrdinalIgnoreCase)
                ? "speed.wheel" : "speed.track");
            _lblFuel.Text = Loc.T("speed.fuel");
            _lblPower.Text = Loc.T("speed.power");
            _lblTurretSpeed.Text = Loc.T("tank.turretSpeed");
            _lblTurretA.Text = Loc.T("tank.limitA");
            _lblTurretB.Text = Loc.T("tank.limitB");
            _lblGunSpeed.Text = Loc.T("tank.gunSpeed");
            _lblGunA.Text = Loc.T("tank.limitA");
            _lblGunB.Text = Loc.T("tank.limitB");
            _bSave.Text = Loc.T("btn.saveProps");

            if (_hdrFront != null) _hdrFront.Text = Loc.T("armor.front");
            if (_hdrSide != null) _hdrSide.Text = Loc.T("armor.side");
            if (_hdrRear != null) _hdrRear.Text = Loc.T("armor.rear");
            if (_hdrTop != null) _hdrTop.Text = Loc.T("armor.top");
            // Label text widths change with the language, so the layout is recalculated.
            PerformLayout();
        }

        /// <summary>
        /// All state is reset first, so a null model, a missing file or a failed load leaves an
        /// empty, disabled editor showing the no-model message.
        /// </summary>
        public void SetModel(ModelEntry model)
        {
            _cells.Clear();
            _labels.Clear();
            _def = null;
            _defPath = "";
            // The grid is emptied before its row styles and count are reset, so the old boxes and
            // header fonts are disposed rather than left behind.
            ClearArmorGrid();
            _armorGrid.RowStyles.Clear();
            _armorGrid.RowCount = 0;
            _hdrFront = null;
            _hdrSide = null;
            _hdrRear = null;
            _hdrTop = null;
            _armorGrid.Visible = false;
            _noModel.Visible = true;
            ClearNumbers();

            // File.Exists returns false for a null path, so a model without a DefPath also stops
            // here.
            if (model == null || !File.Exists(model.DefPath)) return;
            try
            {
                // If Load throws, _def stays null from the reset above, and the error is only
                // logged.
                _def = DefModel.Load(model.DefPath);
            }
            catch (Exception ex)
            {
                Logger.Error("tank tab load failed: " + model.DefPath, ex);
                return;
            }
            _defPath = model.DefPath;
            _noModel.Visible = false;
            _armorGrid.Visible = true;
            BuildArmor();
            FillNumbers();
        }

        /// <summary>
        /// Empties every field and disables the ones FillNumbers enables conditionally. Max speed
        /// and the turret and gun fields are never disabled, only cleared.
        /// </summary>
        private void ClearNumbers()
        {
            TextBox[] all = new TextBox[] { _max, _normal, _slow, _track, _fuelVolume, _fuelRemain,
                _power, _turretSpeed, _turretA, _turretB, _gunSpeed, _gunA, _gunB, _shieldArgs };
            for (int i = 0; i < all.Length; i++) all[i].Text = "";
            _normal.Enabled = false;
            _slow.Enabled = false;
            _track.Enabled = false;
            _fuelVolume.Enabled = false;
            _fuelRemain.Enabled = false;
            _power.Enabled = false;
            _skirt.Checked = false;
            _skirt.Enabled = false;
            _shieldArgs.Enabled = false;
            _bSave.Enabled = false;
        }

        /// <summary>
        /// Requires a loaded _def and an empty grid. Row 0 is a 20px header row; armor entry r goes
        /// into grid row r + 1 at 23px. For an entry with 2 values, columns 1 and 2 get editable
        /// boxes and columns 3 and 4 get disabled ones that are not added to _cells, so they are
        /// never saved.
        /// </summary>
        private void BuildArmor()
        {
            _armorGrid.RowCount = 1;
            _armorGrid.RowStyles.Clear();
            _armorGrid.RowStyles.Add(new RowStyle(SizeType.Absolute, 20));
            Label corner = new Label();
            corner.Dock = DockStyle.Fill;
            _armorGrid.Controls.Add(corner, 0, 0);
            _hdrFront = Header();
            _hdrSide = Header();
            _hdrRear = Header();
            _hdrTop = Header();
            _armorGrid.Controls.Add(_hdrFront, 1, 0);
            _armorGrid.Controls.Add(_hdrSide, 2, 0);
            _armorGrid.Controls.Add(_hdrRear, 3, 0);
            _armorGrid.Controls.Add(_hdrTop, 4, 0);
            // Gives the newly created headers their localized text right away.
            ApplyTexts();

            for (int r = 0; r < _def.Armor.Count; r++)
            {
                DefArmorRow row = _def.Armor[r];
                _armorGrid.RowCount += 1;
                _armorGrid.RowStyles.Add(new RowStyle(SizeType.Absolute, 23));
                Label name = new Label();
                // A key equal to args (in any case) gets a localized label; any other key is shown
                // as written.
                name.Text = string.Equals(row.Key, "args", StringComparison.OrdinalIgnoreCase) ? Loc.T("armor.args") : row.Key;
                name.Dock = DockStyle.Fill;
                name.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
                _armorGrid.Controls.Add(name, 0, r + 1);
                for (int c = 0; c < 4; c++)
                {
                    TextBox box = new TextBox();
                    box.TextAlign = HorizontalAlignment.Right;
                    box.Dock = DockStyle.Fill;
                    box.Margin = new Padding(1);
                    if (c < row.Count)
                    {
                        box.Text = row.Values[c];
                        ArmorCell cell = new ArmorCell();
                        cell.Key = row.Key;
                        cell.Index = c;
                        cell.Box = box;
                        _cells.Add(cell);
                    }
                    else
                    {
                        box.Enabled = false;
                    }
                    _armorGrid.Controls.Add(box, c + 1, r + 1);
                }
            }
        }

        /// <summary>
        /// Disposing a control removes it from its parent's Controls collection, so repeatedly
        /// disposing index 0 empties the grid. The header fonts are collected before the labels go
        /// and disposed afterwards, so no live label is left using a disposed font.
        /// </summary>
        private void ClearArmorGrid()
        {
            // Each header label owns its font, unless a font change in Settings gave it UiKit.UiFont.
            List<System.Drawing.Font> fonts = new List<System.Drawing.Font>();
            foreach (Label h in new Label[] { _hdrFront, _hdrSide, _hdrRear, _hdrTop })
                if (h != null && !ReferenceEquals(h.Font, UiKit.UiFont)) fonts.Add(h.Font);
            while (_armorGrid.Controls.Count > 0) _armorGrid.Controls[0].Dispose();
            for (int i = 0; i < fonts.Count; i++) fonts[i].Dispose();
        }

        /// <summary>
        /// Each header gets its own new 8pt Font in the UI font family, which ClearArmorGrid later
        /// disposes.
        /// </summary>
        private static Label Header()
        {
            return new Label { Dock = DockStyle.Fill, TextAlign = System.Drawing.ContentAlignment.MiddleCenter,
                Font = new System.Drawing.Font(UiKit.UiFont.FontFamily, 8), ForeColor = Theme.Muted };
        }

        /// <summary>
        /// Each conditional field is enabled only when the DefModel has that parameter; Value gives
        /// an empty string for missing ones. Save becomes available only here, after a successful
        /// load.
        /// </summary>
        private void FillNumbers()
        {
            _max.Text = Value(_def.MaxSpeed);
            _normal.Text = Value(_def.NormalSpeed);
            _slow.Text = Value(_def.SlowSpeed);
            // Repeats the label choice from ApplyTexts, because _def may have just changed.
            _lblTrack.Text = Loc.T(string.Equals(_def.TraceKind, "car_trace", StringComparison.OrdinalIgnoreCase)
                ? "speed.wheel" : "speed.track");
            // The box shows TraceStep when present and TrackSpeed otherwise; SaveTank makes the
            // same choice when writing back.
            _track.Text = _def.TraceStep != null ? Value(_def.TraceStep) : Value(_def.TrackSpeed);
            _track.Enabled = _def.TraceStep != null || _def.TrackSpeed != null;
            _normal.Enabled = _def.NormalSpeed != null;
            _slow.Enabled = _def.SlowSpeed != null;
            _fuelVolume.Enabled = _def.FuelVolume != null;
            _fuelRemain.Enabled = _def.FuelRemain != null;
            _power.Enabled = _def.FuelRate != null;
            _fuelVolume.Text = Value(_def.FuelVolume);
            _fuelRemain.Text = Value(_def.FuelRemain);
            _power.Text = Value(_def.FuelRate);
            // Turret/gun rotation speed fields are displayed scaled by 3000.
            _turretSpeed.Text = SpeedValue(_def.TurretSpeed);
            _turretA.Text = Value(_def.TurretLimitA);
            _turretB.Text = Value(_def.TurretLimitB);
            _gunSpeed.Text = SpeedValue(_def.GunRotSpeed);
            _gunA.Text = Value(_def.GunRotLimitA);
            _gunB.Text = Value(_def.GunRotLimitB);
            // The checkbox reflects ShieldOn but can only be changed when the model has a shield.
            _skirt.Checked = _def.ShieldOn;
            _skirt.Enabled = _def.HasShield;
            _shieldArgs.Enabled = _def.ShieldArgs != null;
            _shieldArgs.Text = Value(_def.ShieldArgs);
            _bSave.Enabled = true;
        }

        /// <summary>
        /// Returns the parameter's raw text unchanged, or an empty string when the parameter is
        /// absent.
        /// </summary>
        private static string Value(NumericParam p)
        {
            return p != null ? p.Value : "";
        }

        /// <summary>
        /// Parses with the invariant culture, multiplies by 3000 and keeps up to 4 decimals; for
        /// example "0.001" shows as "3". Text that does not parse is shown unchanged.
        /// </summary>
        private static string SpeedValue(NumericParam p)
        {
            if (p == null) return "";
            double parsed;
            if (!double.TryParse(p.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out parsed)) return p.Value;
            return (parsed * 3000.0).ToString("0.####", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Reverses SpeedValue with up to 6 decimals; for example "3" becomes "0.001" and "4"
        /// becomes "0.001333". Text that does not parse is returned as typed and passed on to
        /// SetSpeed.
        /// </summary>
        private static string RawSpeed(string text)
        {
            double parsed;
            if (!double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out parsed)) return text;
            return (parsed / 3000.0).ToString("0.######", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// All edits are first applied to the in-memory DefModel (armor cells, then speeds, then
        /// shield) and only then saved in one step.
        /// </summary>
        private void SaveTank()
        {
            if (_def == null) return;
            for (int i = 0; i < _cells.Count; i++)
                _def.SetArmorValue(_cells[i].Key, _cells[i].Index, _cells[i].Box.Text);
            _def.SetSpeed(_def.MaxSpeed, _max.Text);
            _def.SetSpeed(_def.NormalSpeed, _normal.Text);
            _def.SetSpeed(_def.SlowSpeed, _slow.Text);
            if (_def.TraceStep != null) _def.SetTraceStep(_track.Text);
            else _def.SetSpeed(_def.TrackSpeed, _track.Text);
            _def.SetSpeed(_def.FuelVolume, _fuelVolume.Text);
            _def.SetSpeed(_def.FuelRemain, _fuelRemain.Text);
            _def.SetSpeed(_def.FuelRate, _power.Text);
            // If the shown text still equals what SpeedValue produces, the original raw string is
            // written back, avoiding a lossy round trip. For example, "0.0012345678" shows as
            // "3.7037", and RawSpeed would turn that back into "0.001235".
            _def.SetSpeed(_def.TurretSpeed, _turretSpeed.Text == SpeedValue(_def.TurretSpeed)
                ? Value(_def.TurretSpeed) : RawSpeed(_turretSpeed.Text));
            _def.SetSpeed(_def.TurretLimitA, _turretA.Text);
            _def.SetSpeed(_def.TurretLimitB, _turretB.Text);
            _def.SetSpeed(_def.GunRotSpeed, _gunSpeed.Text == SpeedValue(_def.GunRotSpeed)
                ? Value(_def.GunRotSpeed) : RawSpeed(_gunSpeed.Text));
            _def.SetSpeed(_def.GunRotLimitA, _gunA.Text);
            _def.SetSpeed(_def.GunRotLimitB, _gunB.Text);
            _def.SetSpeed(_def.ShieldArgs, _shieldArgs.Text);
            _def.SetShield(_skirt.Checked);

            try
            {
                string bak;
                // The result chooses between the saved and no-change messages, and bak is passed
                // into the saved message.
                if (_def.Save(out bak))
                {
                    _ctx.Status(Loc.T("msg.propsSaved", bak));
                    // Reload so the editor shows canonical file state.
                    string keep = _defPath;
                    // The old text boxes and _cells still point at the previous DefModel, so the
                    // grid and fields are rebuilt from the reloaded one. If this Load throws, _def
                    // keeps the saved instance and the exception is reported below.
                    _def = DefModel.Load(keep);
                    _cells.Clear();
                    _labels.Clear();
                    ClearArmorGrid();
                    _armorGrid.RowStyles.Clear();
                    _armorGrid.RowCount = 0;
                    BuildArmor();
                    FillNumbers();
                }
                else
                {
                    _ctx.Status(Loc.T("msg.propsNoChange"));
                }
            }
            catch (Exception ex)
            {
                // Any exception from saving or reloading is shown with the file name and the
                // exception message, and the editor is left as it was at that point.
                MessageBox.Show(this, Loc.T("msg.fileSaveFailed", Path.GetFileName(_defPath), ex.Message),
                    Loc.T("app.title"), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Links one armor text box to its row key and value position in that row.
        /// </summary>
        private sealed class ArmorCell
        {
            public string Key = "";
            public int Index;
            public TextBox Box;
        }
    }
}
