/*
 * Shows one model definition file loaded through DefModel: a preview image, an editable armor
 * grid, speed and rotation values, paint variants and a save button. LoadModel first resets
 * everything through ClearModel, then loads the file. It builds the armor and rotation grids and
 * fills the speed boxes, then loads the preview and the paint list. Edits live only in text boxes
 * until SaveModel copies them back into _def, using the ArmorCell and LocoCell records and the
 * speed fields. It then calls Save and, when something changed, reloads the same file. The
 * _fillingPaint flag stops the paint combo and the paint list from echoing each other's selection
 * changes. Texts are reapplied on Loc.Changed, and context changes refresh the preview, clearing
 * the model first when the mod folder becomes empty.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using TortaNor.Core;

namespace TortaNor.UI
{
    // C ModelPanel: panel vlastností modelu (def) + náhled + editace paint
    // variant. Ukládá se přes DefModel.Save.
    internal sealed class ModelPanel : UserControl
    {
        /// <summary>
        /// Shared context: supplies the fallback mod folder, the Changed event and the status line
        /// output.
        /// </summary>
        private readonly MainContext _ctx;
        /// <summary>
        /// Path of the loaded def, empty when no model is loaded; its folder is searched for a
        /// preview and its file name without extension names the paint folder.
        /// </summary>
        private string _defPath = "";
        /// <summary>
        /// Mod folder given to LoadModel; when empty, the preview and the paint list fall back to
        /// _ctx.ModDir.
        /// </summary>
        private string _modDir = "";
        /// <summary>
        /// Null means no model is loaded; save, import and create return early in that state.
        /// </summary>
        private DefModel _def;
        private bool _fillingPaint;   // při plnění komb./seznamu nereagujem na změnu výběru

        // náhled modelu
        private PictureBox _preview;
        /// <summary>
        /// The picture box and the hint label both fill this host; LoadPreview makes exactly one of
        /// them visible.
        /// </summary>
        private Panel _previewHost;
        private Label _previewHint;

        private Label _title;
        private Label _noModel;

        // --- pancíře (dynamická mřížka: standardní + ostatní z def) ---
        private Panel _armorHost;
        private TableLayoutPanel _armorGrid;
        private CheckBox _skirt;
        /// <summary>
        /// One entry per editable armor box, rebuilt by BuildArmorGrid; SaveModel walks this list
        /// to write the values back.
        /// </summary>
        private readonly List<ArmorCell> _cells = new List<ArmorCell>();
        /// <summary>
        /// Row labels whose Tag holds the raw key, so ApplyTexts can restore the key text instead
        /// of translating it.
        /// </summary>
        private readonly List<Label> _armorLabels = new List<Label>();
        /// <summary>
        /// Exist only while an armor grid is built; ClearModel nulls them, which is why ApplyTexts
        /// checks each one.
        /// </summary>
        private Label _hdrFront, _hdrSide, _hdrRear, _hdrTop;
        /// <summary>
        /// Set only when the def has shield args; SaveModel and SetEnabledState touch it only when
        /// it is non-null.
        /// </summary>
        private TextBox _shieldArgs;
        private Label _shieldLabel;

        // --- záložky Rychlost / Otáčení / Nátěr ---
        private TabControl _tabs;
        private TabPage _tabSpeed, _tabRotate, _tabPaint;

        // Rychlost
        private TextBox _max, _normal, _slow, _track, _fuel, _power;
        /// <summary>
        /// Labels for the six speed boxes, placed in the same row order as the boxes.
        /// </summary>
        private Label _lblMax, _lblNormal, _lblSlow, _lblTrack, _lblFuel, _lblPower;

        // Otáčení
        private readonly List<LocoCell> _locos = new List<LocoCell>();
        /// <summary>
        /// Holds the single table that BuildRotateGrid generates for the loaded model.
        /// </summary>
        private Panel _rotateHost;

        // Nátěr
        private ComboBox _paint;
        private ListBox _paintList;
        private Label _lblPaint;
        private Label _paintHint;
        private Button _bPaintImport, _bPaintExport, _bPaintDelete, _bPaintOpen, _bPaintCreate;
        /// <summary>
        /// Kept index for index in step with _paintList.Items and _paint.Items; SelectedPaint and
        /// OnPaintListSelection index into it with the list's selected index.
        /// </summary>
        private List<PaintVariant> _variants = new List<PaintVariant>();
        /// <summary>
        /// Written as texmod on save; it starts from _def.Texmod and is changed by list selection,
        /// import, create and delete.
        /// </summary>
        private string _paintToken = "";   // token originálu (pro zachování výběru při reloadu def)

        private Button _bSave;

        /// <summary>
        /// Controls must exist before ApplyTexts writes into them, and both event subscriptions are
        /// undone in Dispose.
        /// </summary>
        public ModelPanel(MainContext ctx)
        {
            _ctx = ctx;
            BuildUi();
            ApplyTexts();
            Loc.Changed += OnLocChanged;
            _ctx.Changed += OnCtxChanged;
        }

        private void OnLocChanged(object sender, EventArgs e) { ApplyTexts(); }

        /// <summary>
        /// An empty mod folder drops the loaded model; the preview is reloaded either way, falling
        /// back to the context's mod folder when no model folder applies.
        /// </summary>
        private void OnCtxChanged(object sender, EventArgs e)
        {
            if (_ctx.ModDir.Length == 0) ClearModel();
            LoadPreview();
        }

        /// <summary>
        /// Unsubscribing keeps the localization and context events from calling into a disposed
        /// panel, and the preview bitmap held by the picture box is freed here.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                Loc.Changed -= OnLocChanged;
                _ctx.Changed -= OnCtxChanged;
                DisposePreview();
            }
            base.Dispose(disposing);
        }

        // -------------------------------------------------------------
        // UI
        // -------------------------------------------------------------

        private const int ArmorRowH = 22;

        /// <summary>
        /// Builds a single-column layout of six rows: a fixed 132 px preview, the auto-sized title,
        /// the armor area taking the remaining height, the skirt checkbox, 196 px of tabs and an
        /// auto-sized bottom bar.
        /// </summary>
        private void BuildUi()
        {
            SuspendLayout();
            Dock = DockStyle.Fill;
            Padding = new Padding(4, 2, 4, 4);

            TableLayoutPanel outer = new TableLayoutPanel();
            outer.Dock = DockStyle.Fill;
            outer.ColumnCount = 1;
            outer.RowCount = 6;
            outer.RowStyles.Add(new RowStyle(SizeType.Absolute, 132f));
            outer.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            outer.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
            outer.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            outer.RowStyles.Add(new RowStyle(SizeType.Absolute, 196f));
            outer.RowStyles.Add(new RowStyle(SizeType.AutoSize));

            _previewHost = new Panel();
            _previewHost.Dock = DockStyle.Fill;
            _previewHost.BorderStyle = BorderStyle.FixedSingle;
            _previewHost.BackColor = Color.FromArgb(28, 28, 28);
            // drag&drop nové ikony na náhled
            _previewHost.AllowDrop = true;
            // Drag handlers are attached to the host, the picture box and the hint alike, because
            // whichever child is visible covers the host; every drop ends in DropPreview.
            _previewHost.DragEnter += (s, e) => e.Effect = HasImageDrop(e) ? DragDropEffects.Copy : DragDropEffects.None;
            _previewHost.DragDrop += (s, e) => DropPreview(e);
            _preview = new PictureBox();
            _preview.Dock = DockStyle.Fill;
            _preview.SizeMode = PictureBoxSizeMode.Zoom;
            _preview.BackColor = Color.FromArgb(28, 28, 28);
            _preview.AllowDrop = true;
            _preview.DragEnter += (s, e) => e.Effect = HasImageDrop(e) ? DragDropEffects.Copy : DragDropEffects.None;
            _preview.DragDrop += (s, e) => DropPreview(e);
            _previewHint = new Label();
            _previewHint.Dock = DockStyle.Fill;
            _previewHint.TextAlign = ContentAlignment.MiddleCenter;
            _previewHint.ForeColor = Color.Gainsboro;
            _previewHint.AllowDrop = true;
            _previewHint.DragEnter += (s, e) => e.Effect = HasImageDrop(e) ? DragDropEffects.Copy : DragDropEffects.None;
            _previewHint.DragDrop += (s, e) => DropPreview(e);
            _previewHost.Controls.Add(_previewHint);
            _previewHost.Controls.Add(_preview);
            outer.Controls.Add(_previewHost, 0, 0);

            _title = UiKit.Label("");
            _title.AutoSize = false;
            _title.Dock = DockStyle.Fill;
            _title.Height = 20;
            _title.TextAlign = ContentAlignment.MiddleLeft;
            _title.Font = UiKit.TitleFont;
            outer.Controls.Add(_title, 0, 1);

            // --- scroll pane s mřížkou pancířů ---
            _armorHost = new Panel();
            _armorHost.Dock = DockStyle.Fill;
            _armorHost.AutoScroll = true;
            _armorHost.BorderStyle = BorderStyle.FixedSingle;

            // AutoSize with Dock Top lets the grid grow with its rows while the host scrolls; one
            // 64 px key column is followed by four 50 px value columns.
            _armorGrid = new TableLayoutPanel();
            _armorGrid.AutoSize = true;
            _armorGrid.Dock = DockStyle.Top;
            _armorGrid.ColumnCount = 5;
            _armorGrid.RowCount = 0;
            _armorGrid.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 64f));
            for (int c = 0; c < 4; c++)
                _armorGrid.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 50f));
            _armorHost.Controls.Add(_armorGrid);

            // Shares the scrolling host with the grid; ClearModel shows this label and hides the
            // grid, LoadModel does the reverse.
            _noModel = UiKit.Label("");
            _noModel.AutoSize = false;
            _noModel.Dock = DockStyle.Fill;
            _noModel.TextAlign = ContentAlignment.MiddleCenter;
            _noModel.ForeColor = Theme.Muted;
            _armorHost.Controls.Add(_noModel);
            outer.Controls.Add(_armorHost, 0, 2);

            _skirt = new CheckBox();
            _skirt.AutoSize = true;
            _skirt.Margin = new Padding(4, 2, 4, 2);
            // CheckedChanged se vědomě nepovažuje za změnu: jen při uložení (silent).
            _skirt.CheckedChanged += (s, e) => { };
            outer.Controls.Add(_skirt, 0, 3);

            // --- vlastnosti modelu (rychlost / otáčení / nátěr) ---
            _tabs = new ThemedTabControl();
            _tabs.Dock = DockStyle.Fill;
            _tabSpeed = new TabPage();
            _tabRotate = new TabPage();
            _tabPaint = new TabPage();
            BuildSpeedTab();
            BuildRotateTab();
            BuildPaintTab();
            _tabs.TabPages.Add(_tabSpeed);
            _tabs.TabPages.Add(_tabRotate);
            _tabs.TabPages.Add(_tabPaint);
            UiKit.StyleTabs(_tabs);
            outer.Controls.Add(_tabs, 0, 4);

            // --- spodní lišta: akce nad modelem ---
            FlowLayoutPanel bottom = new FlowLayoutPanel();
            bottom.Dock = DockStyle.Fill;
            bottom.AutoSize = true;
            bottom.WrapContents = true;
            _lblPaint = UiKit.Label("");
            _lblPaint.AutoSize = true;
            _lblPaint.Margin = new Padding(2, 7, 2, 2);
            _paint = new ThemedComboBox();
            _paint.DropDownStyle = ComboBoxStyle.DropDownList;
            _paint.Width = 110;
            _paint.Margin = new Padding(2, 3, 6, 2);
            // Mirrors a combo choice into the list, whose own handler then records the token; the
            // range check skips indices the list does not have.
            _paint.SelectedIndexChanged += delegate
            {
                // During fills or before the list exists, the combo change is ignored so the list
                // keeps the selection being set by code.
                if (_fillingPaint || _paintList == null) return;
                if (_paint.SelectedIndex >= 0 && _paint.SelectedIndex < _paintList.Items.Count)
                    _paintList.SelectedIndex = _paint.SelectedIndex;
            };
            _bSave = UiKit.Button("");
            _bSave.Click += delegate { SaveModel(); };
            bottom.Controls.Add(_lblPaint);
            bottom.Controls.Add(_paint);
            bottom.Controls.Add(_bSave);
            outer.Controls.Add(bottom, 0, 5);

            Controls.Add(outer);
            ResumeLayout();
        }

        // --- záložka Rychlost ---
        private void BuildSpeedTab()
        {
            // Six fixed rows of ArmorRowH give the speed rows the same height as the armor rows,
            // beside a 100 px label column.
            _tabSpeed.Padding = new Padding(4);
            TableLayoutPanel g = new TableLayoutPanel();
            g.Dock = DockStyle.Fill;
            g.ColumnCount = 2;
            g.RowCount = 6;
            g.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 100f));
            g.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
            // fixní 22 px jako mřížka pancířů
            for (int i = 0; i < 6; i++) g.RowStyles.Add(new RowStyle(SizeType.Absolute, ArmorRowH));
            _lblMax = SpeedLabel(); _max = SpeedBox();
            _lblNormal = SpeedLabel(); _normal = SpeedBox();
            _lblSlow = SpeedLabel(); _slow = SpeedBox();
            _lblTrack = SpeedLabel(); _track = SpeedBox();
            _lblFuel = SpeedLabel(); _fuel = SpeedBox();
            _lblPower = SpeedLabel(); _power = SpeedBox();
            g.Controls.Add(_lblMax, 0, 0); g.Controls.Add(_max, 1, 0);
            g.Controls.Add(_lblNormal, 0, 1); g.Controls.Add(_normal, 1, 1);
            g.Controls.Add(_lblSlow, 0, 2); g.Controls.Add(_slow, 1, 2);
            g.Controls.Add(_lblTrack, 0, 3); g.Controls.Add(_track, 1, 3);
            g.Controls.Add(_lblFuel, 0, 4); g.Controls.Add(_fuel, 1, 4);
            g.Controls.Add(_lblPower, 0, 5); g.Controls.Add(_power, 1, 5);
            _tabSpeed.Controls.Add(g);
        }

        /// <summary>
        /// Fills its grid cell with the text vertically centred so it lines up with the box beside
        /// it.
        /// </summary>
        private static Label SpeedLabel()
        {
            return new Label { AutoSize = false, Dock = DockStyle.Fill,
                TextAlign = ContentAlignment.MiddleLeft };
        }

        private TextBox SpeedBox()
        {
            return new TextBox { Dock = DockStyle.Fill,
                TextAlign = HorizontalAlignment.Right,
                Margin = new Padding(2, 1, 2, 1) };  // 22px řádek bez vymáčknutí textu
        }

        // --- záložka Otáčení ---
        private void BuildRotateTab()
        {
            // The tab stays empty until BuildRotateGrid adds a table for a loaded model.
            _tabRotate.Padding = new Padding(4);
            _rotateHost = new Panel();
            _rotateHost.Dock = DockStyle.Fill;
            _rotateHost.AutoScroll = true;
            _tabRotate.Controls.Add(_rotateHost);
        }

        // --- záložka Nátěr ---
        private void BuildPaintTab()
        {
            // The list fills the left column, the five action buttons sit in a 56 px column, and
            // the hint row spans both columns.
            _tabPaint.Padding = new Padding(4);
            TableLayoutPanel g = new TableLayoutPanel();
            g.Dock = DockStyle.Fill;
            g.ColumnCount = 2;
            g.RowCount = 2;
            g.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
            g.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 56f));
            g.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
            g.RowStyles.Add(new RowStyle(SizeType.AutoSize));

            _paintList = new ListBox();
            _paintList.Dock = DockStyle.Fill;
            _paintList.IntegralHeight = false;
            _paintList.SelectedIndexChanged += delegate { OnPaintListSelection(); };
            // A double-click does the same as the Open button.
            _paintList.DoubleClick += delegate { OpenPaint(); };
            g.Controls.Add(_paintList, 0, 0);

            FlowLayoutPanel rows = new FlowLayoutPanel();
            rows.Dock = DockStyle.Fill;
            rows.FlowDirection = FlowDirection.TopDown;
            rows.WrapContents = false;
            _bPaintImport = PaintButton(rows, delegate { ImportPaint(); });
            _bPaintExport = PaintButton(rows, delegate { ExportPaint(); });
            _bPaintDelete = PaintButton(rows, delegate { DeletePaint(); });
            _bPaintOpen = PaintButton(rows, delegate { OpenPaint(); });
            _bPaintCreate = PaintButton(rows, delegate { CreatePaint(); });
            g.Controls.Add(rows, 1, 0);

            _paintHint = UiKit.Label("");
            _paintHint.AutoSize = true;
            _paintHint.ForeColor = Theme.Muted;
            _paintHint.Margin = new Padding(2, 3, 2, 0);
            g.Controls.Add(_paintHint, 0, 1);
            g.SetColumnSpan(_paintHint, 2);

            _tabPaint.Controls.Add(g);
        }

        /// <summary>
        /// Buttons are added to the host in call order, so the top-down flow stacks them as Import,
        /// Export, Delete, Open, Create.
        /// </summary>
        private static Button PaintButton(FlowLayoutPanel host, EventHandler handler)
        {
            Button b = UiKit.Button("");
            b.Width = 48;
            b.Height = 23;
            b.Margin = new Padding(2, 1, 2, 1);
            b.Click += handler;
            host.Controls.Add(b);
            return b;
        }

        private void ApplyTexts()
        {
            // Shows the def file name when a model is loaded, otherwise the generic title.
            _title.Text = _def == null ? Loc.T("label.modelParams") : Path.GetFileName(_defPath);
            _noModel.Text = Loc.T("msg.noModel2");
            _skirt.Text = Loc.T("armor.skirt");
            if (_hdrFront != null) _hdrFront.Text = Loc.T("armor.front");
            if (_hdrSide != null) _hdrSide.Text = Loc.T("armor.side");
            if (_hdrRear != null) _hdrRear.Text = Loc.T("armor.rear");
            if (_hdrTop != null) _hdrTop.Text = Loc.T("armor.top");
            _lblMax.Text = Loc.T("speed.max"); _lblNormal.Text = Loc.T("speed.normal");
            _lblSlow.Text = Loc.T("speed.slow");
            // A TraceKind of "car_trace", compared case-insensitively, selects the wheel label;
            // any other value or no model selects the track label.
            _lblTrack.Text = Loc.T(_def != null && string.Equals(_def.TraceKind, "car_trace", StringComparison.OrdinalIgnoreCase)
                ? "speed.wheel" : "speed.track");
            _lblFuel.Text = Loc.T("speed.fuel"); _lblPower.Text = Loc.T("speed.power");
            _lblPaint.Text = Loc.T("speed.paint");
            _bSave.Text = Loc.T("btn.saveProps");
            _bPaintImport.Text = Loc.T("paint.bImport");
            _bPaintExport.Text = Loc.T("paint.bExport");
            _bPaintDelete.Text = Loc.T("paint.bDelete");
            _bPaintOpen.Text = Loc.T("paint.bOpen");
            _bPaintCreate.Text = Loc.T("paint.bCreate");
            _paintHint.Text = Loc.T("paint.hint");
            _tabSpeed.Text = Loc.T("subtab.speed");
            _tabRotate.Text = Loc.T("subtab.rotate");
            _tabPaint.Text = Loc.T("subtab.paint");
            _previewHint.Text = Loc.T("preview.unknown");
            // Armor row labels always show their raw key from Tag, so switching language leaves
            // them unchanged.
            foreach (Label lb in _armorLabels)
            {
                object tag = lb.Tag;
                if (tag != null) lb.Text = (string)tag;
            }
        }

        // -------------------------------------------------------------
        // Naplnění / load / save
        // -------------------------------------------------------------

        public void ClearModel()
        {
            // Returns the panel to its no-model state; LoadModel calls this first, so every load
            // starts from empty grids, lists and fields.
            _def = null;
            _defPath = "";
            _modDir = "";
            // Children are disposed before Controls.Clear, which removes them without disposing
            // them.
            DisposeChildren(_armorGrid);
            _armorGrid.Controls.Clear();
            _armorGrid.RowStyles.Clear();
            _armorGrid.RowCount = 0;
            _cells.Clear();
            _armorLabels.Clear();
            _hdrFront = _hdrSide = _hdrRear = _hdrTop = null;
            _shieldArgs = null;
            _shieldLabel = null;
            _armorGrid.Visible = false;
            _noModel.Visible = true;
            _title.Text = Loc.T("label.modelParams");
            _max.Text = ""; _normal.Text = ""; _slow.Text = "";
            _track.Text = ""; _fuel.Text = ""; _power.Text = "";
            // With false, every speed box, the skirt and the shield box end up disabled regardless
            // of _def.
            SetEnabledState(false);
            // otáčení + nátěr
            DisposeChildren(_rotateHost);
            _rotateHost.Controls.Clear();
            _locos.Clear();
            // Clearing items changes the selection, so the guard keeps the combo handler from
            // reacting.
            _fillingPaint = true;
            try { _paint.Items.Clear(); if (_paintList != null) _paintList.Items.Clear(); }
            finally { _fillingPaint = false; }
            _variants.Clear();
            _paintToken = "";
        }

        /// <summary>
        /// Counts down so the remaining indices stay valid if disposing a child removes it from the
        /// collection.
        /// </summary>
        private static void DisposeChildren(Control host)
        {
            for (int i = host.Controls.Count - 1; i >= 0; i--)
                host.Controls[i].Dispose();
        }

        /// <summary>
        /// A missing path or file leaves the panel empty and shows only the mod preview.
        /// </summary>
        public void LoadModel(string defPath, string modDir)
        {
            ClearModel();
            if (string.IsNullOrEmpty(defPath) || !File.Exists(defPath)) { LoadPreview(); return; }
            try
            {
                // _defPath and _modDir are set only after Load succeeds, so a failing file leaves
                // the cleared state intact apart from the preview.
                _def = DefModel.Load(defPath);
                _defPath = defPath;
                _modDir = modDir;
            }
            catch (Exception ex)
            {
                Logger.Error("load def failed: " + defPath, ex);
                LoadPreview();
                return;
            }

            // The armor grid is built before SetEnabledState, because enabling the shield box
            // needs the _shieldArgs that BuildArmorGrid creates.
            _title.Text = Path.GetFileName(defPath);
            _noModel.Visible = false;
            _armorGrid.Visible = true;
            BuildArmorGrid();
            BuildRotateGrid();
            FillSpeed();
            _skirt.Checked = _def.ShieldOn;
            _skirt.Enabled = _def.HasShield;
            SetEnabledState(true);
            _modDir = modDir;
            // Taken from the def before LoadPaintList so the list preselects the variant the file
            // already uses.
            _paintToken = _def.Texmod;
            // náhled se řeší podle vybraného modelu, ne jen podle stavu modu
            LoadPreview();
            LoadPaintList();
        }

        /// <summary>
        /// Each box is enabled only when on is true, a def is loaded and its parameter exists; the
        /// track box accepts either TraceStep or TrackSpeed.
        /// </summary>
        private void SetEnabledState(bool on)
        {
            _max.Enabled = on && _def != null && _def.MaxSpeed != null;
            _normal.Enabled = on && _def != null && _def.NormalSpeed != null;
            _slow.Enabled = on && _def != null && _def.SlowSpeed != null;
            _track.Enabled = on && _def != null && (_def.TraceStep != null || _def.TrackSpeed != null);
            _fuel.Enabled = on && _def != null && _def.FuelVolume != null;
            _power.Enabled = on && _def != null && _def.FuelRate != null;
            _skirt.Enabled = on && _def != null && _def.HasShield;
            if (_shieldArgs != null) _shieldArgs.Enabled = on && _def != null && _def.ShieldArgs != null;
        }

        // --- mřížka pancířů: 13 standardních řádků + další z def.model ---
        private void BuildArmorGrid()
        {
            // Row 0 holds the title and four direction headers. Then come standard keys present in
            // the def in standard order, non-standard def rows in def order, the shield row, and
            // missing standard keys as muted disabled rows. Example: a def with body, turret and
            // hull gives body, turret, hull, shield, then body2 to body5, armor to armor5,
            // mantlet, engine.
            _armorGrid.SuspendLayout();
            _armorGrid.Controls.Clear();
            _armorGrid.RowStyles.Clear();
            _armorGrid.RowCount = 0;
            _cells.Clear();
            _armorLabels.Clear();
            _shieldArgs = null;
            _shieldLabel = null;

            _armorGrid.ColumnCount = 5;
            _armorGrid.RowCount = 1;
            _armorGrid.RowStyles.Add(new RowStyle(SizeType.Absolute, 20f));
            Label h1 = new Label();
            h1.Text = Loc.T("armor.title");
            h1.TextAlign = ContentAlignment.MiddleLeft;
            h1.Dock = DockStyle.Fill;
            _armorGrid.Controls.Add(h1, 0, 0);
            _hdrFront = ArmorHeader(Loc.T("armor.front"));
            _hdrSide = ArmorHeader(Loc.T("armor.side"));
            _hdrRear = ArmorHeader(Loc.T("armor.rear"));
            _hdrTop = ArmorHeader(Loc.T("armor.top"));
            _armorGrid.Controls.Add(_hdrFront, 1, 0);
            _armorGrid.Controls.Add(_hdrSide, 2, 0);
            _armorGrid.Controls.Add(_hdrRear, 3, 0);
            _armorGrid.Controls.Add(_hdrTop, 4, 0);

            string[] keys = StandardArmorKeys;
            List<string> rowKeys = new List<string>();
            List<DefArmorRow> rowItems = new List<DefArmorRow>();
            List<string> missing = new List<string>();
            // existující standardní řádky (standardní pořadí), pak ostatní z def;
            // chybějící standardní až na konec
            foreach (string k in keys)
            {
                // A null result means the standard key is absent, so it is deferred to the muted
                // rows after the shield row.
                DefArmorRow found = _def.Find(k);
                if (found == null) { missing.Add(k); continue; }
                rowKeys.Add(k);
                rowItems.Add(found);
            }
            for (int i = 0; i < _def.Armor.Count; i++)
            {
                DefArmorRow row = _def.Armor[i];
                // Standard keys are skipped case-insensitively here, so a row already placed by
                // the first loop is not listed twice.
                if (IsStandardArmor(row.Key)) continue;
                rowKeys.Add(row.Key);
                rowItems.Add(row);
            }

            int r = 1;
            // With no armor rows, a hint row comes first and all 13 standard keys follow the
            // shield row as disabled rows.
            if (_def != null && _def.Armor.Count == 0)
                AddArmorHint(r++);
            for (int i = 0; i < rowItems.Count; i++)
                AddArmorRow(r++, rowKeys[i], rowItems[i]);
            // shield je konfigurační, ne pancíř: vlastní řádek
            AddShieldRow(r++);
            for (int i = 0; i < missing.Count; i++)
                AddArmorRow(r++, missing[i], null);

            _armorGrid.ResumeLayout();
        }

        /// <summary>
        /// The hint spans all five columns of its row.
        /// </summary>
        private void AddArmorHint(int gridRow)
        {
            _armorGrid.RowCount += 1;
            _armorGrid.RowStyles.Add(new RowStyle(SizeType.Absolute, ArmorRowH));
            Label hint = new Label();
            hint.Text = Loc.T("armor.none");
            hint.Dock = DockStyle.Fill;
            hint.ForeColor = Theme.Muted;
            hint.AutoEllipsis = true;
            hint.TextAlign = ContentAlignment.MiddleLeft;
            _armorGrid.Controls.Add(hint, 0, gridRow);
            _armorGrid.SetColumnSpan(hint, 5);
        }

        // klíč jako Label (vlevo) + až 4 políčka hodnot; chybějící = disabled prázdné
        private void AddArmorRow(int gridRow, string key, DefArmorRow row)
        {
            // Only boxes whose index is below row.Count become editable and get an ArmorCell; with
            // Count 2, front and side are editable while rear and top stay disabled and empty. A
            // null row gives four disabled boxes.
            _armorGrid.RowCount += 1;
            _armorGrid.RowStyles.Add(new RowStyle(SizeType.Absolute, ArmorRowH));
            Label lbl = new Label();
            lbl.Text = key;
            lbl.Dock = DockStyle.Fill;
            lbl.TextAlign = ContentAlignment.MiddleLeft;
            lbl.Tag = key;
            if (row == null) lbl.ForeColor = Theme.Muted;   // standardní hodnota chybí
            _armorGrid.Controls.Add(lbl, 0, gridRow);
            _armorLabels.Add(lbl);

            for (int c = 0; c < 4; c++)
            {
                TextBox tb = new TextBox();
                tb.TextAlign = HorizontalAlignment.Right;
                tb.Dock = DockStyle.Fill;
                tb.Margin = new Padding(1);
                tb.Font = UiKit.UiFont;
                if (row != null && c < row.Count)
                {
                    tb.Text = row.Values[c];
                    ArmorCell cell = new ArmorCell();
                    // The cell keeps the def's own row key and the value index, which SaveModel
                    // passes to SetArmorValue.
                    cell.Key = row.Key;
                    cell.Index = c;
                    cell.Box = tb;
                    _cells.Add(cell);
                }
                else
                {
                    tb.Text = "";
                    tb.Enabled = false;
                }
                _armorGrid.Controls.Add(tb, c + 1, gridRow);
            }
        }

        // řádek shield — konfigurační, ne pancíř: label „shield", 1. políčko
        // = args, zbylá tři disabled prázdná
        private void AddShieldRow(int gridRow)
        {
            // Only the first box is editable, and only when ShieldArgs exists; it becomes
            // _shieldArgs so SaveModel can write the args back.
            _armorGrid.RowCount += 1;
            _armorGrid.RowStyles.Add(new RowStyle(SizeType.Absolute, ArmorRowH));
            _shieldLabel = new Label();
            _shieldLabel.Text = "shield";
            _shieldLabel.Dock = DockStyle.Fill;
            _shieldLabel.TextAlign = ContentAlignment.MiddleLeft;
            _shieldLabel.Tag = "shield";
            // A muted label marks a def without shield args, matching how missing standard armor
            // rows look.
            if (_def.ShieldArgs == null) _shieldLabel.ForeColor = Theme.Muted;
            _armorGrid.Controls.Add(_shieldLabel, 0, gridRow);
            _armorLabels.Add(_shieldLabel);

            for (int c = 0; c < 4; c++)
            {
                TextBox tb = new TextBox();
                tb.TextAlign = HorizontalAlignment.Right;
                tb.Dock = DockStyle.Fill;
                tb.Margin = new Padding(1);
                tb.Font = UiKit.UiFont;
                if (c == 0 && _def.ShieldArgs != null)
                {
                    tb.Text = _def.ShieldArgs.Value;
                    _shieldArgs = tb;
                }
                else
                {
                    tb.Text = "";
                    tb.Enabled = false;
                }
                _armorGrid.Controls.Add(tb, c + 1, gridRow);
            }
        }

        /// <summary>
        /// Linear, case-insensitive match against the 13 standard keys.
        /// </summary>
        private static bool IsStandardArmor(string key)
        {
            string[] keys = StandardArmorKeys;
            for (int i = 0; i < keys.Length; i++)
                if (string.Equals(keys[i], key, StringComparison.OrdinalIgnoreCase))
                    return true;
            return false;
        }

        /// <summary>
        /// Static, so it is shared by every panel; it is recreated at 8 pt whenever the family of
        /// UiKit.UiFont no longer matches.
        /// </summary>
        private static Font _armorHeaderFont;

        private static Label ArmorHeader(string text)
        {
            if (_armorHeaderFont == null || !_armorHeaderFont.FontFamily.Equals(UiKit.UiFont.FontFamily))
                _armorHeaderFont = new Font(UiKit.UiFont.FontFamily, 8f);
            return new Label
            {
                Text = text,
                Dock = DockStyle.Fill,
                TextAlign = ContentAlignment.MiddleCenter,
                Font = _armorHeaderFont,
                ForeColor = Theme.Muted
            };
        }

        // --- mřížka lokomocí: klíč + hodnota ---
        private void BuildRotateGrid()
        {
            // Adds one 23 px row per Loco parameter, with the grid row index equal to the
            // parameter index; each LocoCell ties a box to its NumericParam for SaveModel.
            _rotateHost.Controls.Clear();
            _locos.Clear();
            // Without a def the tab stays empty.
            if (_def == null) return;
            TableLayoutPanel g = new TableLayoutPanel();
            g.AutoSize = true;
            g.Dock = DockStyle.Top;
            g.ColumnCount = 2;
            g.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 96f));
            g.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 80f));
            for (int i = 0, n = _def.Loco.Count; i < n; i++)
            {
                NumericParam np = _def.Loco[i];
                g.RowCount += 1;
                g.RowStyles.Add(new RowStyle(SizeType.Absolute, 23f));
                Label l = new Label();
                l.Text = np.Key;
                l.Dock = DockStyle.Fill;
                l.TextAlign = ContentAlignment.MiddleLeft;
                g.Controls.Add(l, 0, i);
                TextBox tb = new TextBox();
                tb.Text = np.Value;
                tb.TextAlign = HorizontalAlignment.Right;
                tb.Dock = DockStyle.Fill;
                tb.Margin = new Padding(1);
                g.Controls.Add(tb, 1, i);
                LocoCell cell = new LocoCell();
                cell.Param = np;
                cell.Box = tb;
                _locos.Add(cell);
            }
            _rotateHost.Controls.Add(g);
        }

        /// <summary>
        /// Absent parameters show as empty boxes; the track label is refreshed here because
        /// TraceKind is known only after a load.
        /// </summary>
        private void FillSpeed()
        {
            _max.Text = _def.MaxSpeed == null ? "" : _def.MaxSpeed.Value;
            _normal.Text = _def.NormalSpeed == null ? "" : _def.NormalSpeed.Value;
            _slow.Text = _def.SlowSpeed == null ? "" : _def.SlowSpeed.Value;
            // trace_step má přednost; jinak track_speed
            _track.Text = _def.TraceStep != null ? _def.TraceStep.Value
                : _def.TrackSpeed == null ? "" : _def.TrackSpeed.Value;
            if (_lblTrack != null)
                _lblTrack.Text = Loc.T(string.Equals(_def.TraceKind, "car_trace", StringComparison.OrdinalIgnoreCase)
                    ? "speed.wheel" : "speed.track");
            // Fuel volume and fuel rate fill the fuel and power boxes respectively.
            _fuel.Text = _def.FuelVolume == null ? "" : _def.FuelVolume.Value;
            _power.Text = _def.FuelRate == null ? "" : _def.FuelRate.Value;
        }

        // -------------------------------------------------------------
        // Náhled modelu
        // -------------------------------------------------------------

        // náhled ze složky vybraného modelu; jinak náhled modu
        private void LoadPreview()
        {
            // First looks for a preview in the def's folder through ModelArt.FindPreviewAt. Next
            // it tries the mod preview from ModEditor.LoadPreview, using _modDir or else
            // _ctx.ModDir. With neither, the hint label is shown; lookup or decoding errors count
            // as no image.
            DisposePreview();
            string path = "";
            if (_defPath.Length > 0)
                try { path = ModelArt.FindPreviewAt(Path.GetDirectoryName(_defPath)); }
                catch { path = ""; }
            Image img = null;
            if (path.Length > 0)
                // kopie – soubor zůstane uvolněný
                try
                {
                    // Image.FromStream needs its stream for the image's lifetime, so a separate
                    // Bitmap is made before the stream is disposed.
                    byte[] bytes = File.ReadAllBytes(path);
                    using (MemoryStream ms = new MemoryStream(bytes))
                    using (Image src = Image.FromStream(ms, true, true))
                        img = new Bitmap(src);
                }
                catch { img = null; }
            if (img == null)
            {
                string modDir = _modDir.Length > 0 ? _modDir : _ctx.ModDir;
                img = modDir.Length > 0 ? ModEditor.LoadPreview(modDir) : null;
            }
            if (img == null)
            {
                _preview.Visible = false;
                _previewHint.Visible = true;
            }
            else
            {
                // The previous image was already disposed by DisposePreview at the top of this
                // method.
                _preview.Image = img;
                _preview.Visible = true;
                _previewHint.Visible = false;
            }
        }

        private void DisposePreview()
        {
            // Returns when the picture box was never created.
            if (_preview == null) return;
            Image old = _preview.Image;
            // The image is detached before disposal so the box never paints a disposed image.
            _preview.Image = null;
            if (old != null) { try { old.Dispose(); } catch { } }
        }

        // -------------------------------------------------------------
        // Nátěr: seznam variant + akční tlačítka
        // -------------------------------------------------------------

        private void LoadPaintList()
        {
            // Variants come from PaintTools.List for the mod folder and the def name without
            // extension; for a def named t34.def the folder argument is t34. The selection goes to
            // the last variant whose token matches _paintToken case-insensitively, otherwise index
            // 0. The variant with an empty token is labelled in the current language.
            if (_paintList == null || _paint == null) return;
            _fillingPaint = true;
            _paintList.BeginUpdate();
            _paint.BeginUpdate();
            int sel = 0;
            try
            {
                _paintList.Items.Clear();
                _paint.Items.Clear();
                // A new empty list is set even when nothing can be listed, so _variants stays
                // aligned with the cleared controls.
                _variants = new List<PaintVariant>();
                string modDir = _modDir.Length > 0 ? _modDir : _ctx.ModDir;
                string folder = _def == null ? "" : Path.GetFileNameWithoutExtension(_defPath);
                if (modDir.Length > 0 && folder.Length > 0)
                {
                    _variants = PaintTools.List(modDir, folder);
                    for (int i = 0; i < _variants.Count; i++)
                    {
                        PaintVariant v = _variants[i];
                        if (v.Token.Length == 0) v.Label = Loc.T("paint.variantDefault");   // jazyková teď
                        if (string.Equals(v.Token, _paintToken, StringComparison.OrdinalIgnoreCase)) sel = i;
                        _paintList.Items.Add(v);
                        _paint.Items.Add(v.Label);
                    }
                }
                // Both controls are set explicitly here, because the guard silences their handlers
                // during the fill.
                if (_paintList.Items.Count > 0)
                {
                    _paintList.SelectedIndex = sel;
                    _paint.SelectedIndex = sel;
                }
            }
            finally
            {
                _paint.EndUpdate();
                _paintList.EndUpdate();
                _fillingPaint = false;
            }
        }

        /// <summary>
        /// Ignored during fills; otherwise copies the index to the combo under the guard, so the
        /// combo handler does not bounce it back, then records the token for the next save.
        /// </summary>
        private void OnPaintListSelection()
        {
            if (_fillingPaint || _paint == null || _paintList == null) return;
            int i = _paintList.SelectedIndex;
            if (i < 0 || i >= _variants.Count) return;
            _fillingPaint = true;
            try { _paint.SelectedIndex = i; }
            finally { _fillingPaint = false; }
            _paintToken = _variants[i].Token;
        }

        /// <summary>
        /// Null when nothing is selected or the index falls outside _variants.
        /// </summary>
        private PaintVariant SelectedPaint
        {
            get
            {
                int i = _paintList == null ? -1 : _paintList.SelectedIndex;
                return (i < 0 || i >= _variants.Count) ? null : _variants[i];
            }
        }

        /// <summary>
        /// The same name LoadPaintList uses as the folder, so every paint action works on the
        /// listed variants.
        /// </summary>
        private string PaintModelName
        {
            get { return _def != null ? Path.GetFileNameWithoutExtension(_defPath) : ""; }
        }

        /// <summary>
        /// Import returns the number of files taken; zero shows a message and changes nothing.
        /// Otherwise the returned token becomes current and the reload shows it selected.
        /// </summary>
        private void ImportPaint()
        {
            if (_def == null) return;
            using (FolderBrowserDialog d = new FolderBrowserDialog())
            {
                d.Description = Loc.T("paint.importTitle");
                d.ShowNewFolderButton = false;
                if (d.ShowDialog(this) != DialogResult.OK) return;
                string token, short83;
                int n = PaintTools.Import(_modDir, PaintModelName, d.SelectedPath, out token, out short83);
                if (n == 0)
                {
                    MessageBox.Show(this, Loc.T("paint.noFiles"), Loc.T("app.title"),
                        MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }
                _paintToken = token;
                LoadPaintList();
                _ctx.Status(Loc.T("paint.imported", token, n));
            }
        }

        /// <summary>
        /// A positive count reports the output folder in the status line; zero shows the no-files
        /// message.
        /// </summary>
        private void ExportPaint()
        {
            PaintVariant v = SelectedPaint;
            if (v == null) { MessageBox.Show(this, Loc.T("paint.selectVariant"), Loc.T("app.title")); return; }
            string outDir;
            int n = PaintTools.Export(_modDir, PaintModelName, v.Token, out outDir);
            if (n > 0) _ctx.Status(Loc.T("paint.exported", n, outDir));
            else MessageBox.Show(this, Loc.T("paint.noFiles"), Loc.T("app.title"));
        }

        /// <summary>
        /// The variant with an empty token cannot be deleted, and the confirmation defaults to No.
        /// </summary>
        private void DeletePaint()
        {
            PaintVariant v = SelectedPaint;
            if (v == null) { MessageBox.Show(this, Loc.T("paint.selectVariant"), Loc.T("app.title")); return; }
            if (v.Token.Length == 0) { MessageBox.Show(this, Loc.T("paint.deleteDefault"), Loc.T("app.title"),
                MessageBoxButtons.OK, MessageBoxIcon.Information); return; }
            if (MessageBox.Show(this, Loc.T("paint.deleteConfirmVariant", v.Token), Loc.T("app.title"),
                MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2) != DialogResult.Yes) return;
            int n = PaintTools.Delete(_modDir, PaintModelName, v.Token);
            // Clearing the token makes the reload select the empty-token variant if one is listed,
            // otherwise the first.
            if (string.Equals(_paintToken, v.Token, StringComparison.OrdinalIgnoreCase)) _paintToken = "";
            LoadPaintList();
            _ctx.Status(Loc.T("paint.deleted", v.Token, n));
        }

        /// <summary>
        /// Does nothing when no variant is selected.
        /// </summary>
        private void OpenPaint()
        {
            PaintVariant v = SelectedPaint;
            if (v == null) return;
            PaintTools.OpenFolder(_modDir, PaintModelName, v.Token);
        }

        /// <summary>
        /// Proposes the next free token from PaintTools. A cancelled prompt, or a token that
        /// cleaning reduces to nothing, ends the action. A zero count from Create shows the no-base
        /// message; otherwise the new token becomes current and is selected after the reload.
        /// </summary>
        private void CreatePaint()
        {
            if (_def == null) return;
            string suggested = PaintTools.NextToken(_modDir, PaintModelName);
            string token = UiKit.Prompt(this, Loc.T("paint.createTitle"), Loc.T("paint.createPrompt"), suggested);
            if (string.IsNullOrEmpty(token)) return;
            token = PaintTools.CleanToken(token);
            if (token.Length == 0) return;
            string short83;
            int n = PaintTools.Create(_modDir, PaintModelName, token, out short83);
            if (n == 0)
            {
                MessageBox.Show(this, Loc.T("paint.noBase"), Loc.T("app.title"),
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            _paintToken = token;
            LoadPaintList();
            _ctx.Status(Loc.T("paint.created", token, n));
        }

        // -------------------------------------------------------------
        // Drag&drop nové ikony na náhled
        // -------------------------------------------------------------

        // soubor puštěný na náhled: jpg/jpeg/png/bmp/gif
        private static bool HasImageDrop(DragEventArgs e)
        {
            // Only the first dropped file is checked, by its lower-cased extension; any other
            // files are ignored.
            if (e == null || e.Data == null ||
                !e.Data.GetDataPresent(DataFormats.FileDrop)) return false;
            string[] files = e.Data.GetData(DataFormats.FileDrop) as string[];
            if (files == null || files.Length == 0) return false;
            string ext = Path.GetExtension(files[0]).ToLowerInvariant();
            return ext == ".jpg" || ext == ".jpeg" || ext == ".png"
                || ext == ".bmp" || ext == ".gif";
        }

        // puštěná ikona nahradí náhled modu
        private void DropPreview(DragEventArgs e)
        {
            // Needs a mod folder, its own or the context's. Because LoadPreview prefers a preview
            // in the def's folder, the dropped image shows only when the model folder has none.
            if (!HasImageDrop(e)) return;
            string[] files = e.Data.GetData(DataFormats.FileDrop) as string[];
            string modDir = _modDir.Length > 0 ? _modDir : _ctx.ModDir;
            if (modDir.Length == 0) return;
            try
            {
                ModEditor.SetPreview(modDir, files[0]);
                LoadPreview();
                _ctx.Status(Loc.T("paint.previewDropped", Path.GetFileName(files[0])));
            }
            catch (Exception ex)
            {
                Logger.Error("preview drop failed: " + files[0], ex);
                MessageBox.Show(this, Loc.T("paint.previewFailed", ex.Message), Loc.T("app.title"),
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        // -------------------------------------------------------------
        // Uložení
        // -------------------------------------------------------------

        private void SaveModel()
        {
            // Copies every box into _def in this order: armor cells, speeds, rotation values,
            // shield args, skirt, texmod. It then saves and, when Save reports a change, reloads
            // the file so the panel shows what was written.
            if (_def == null) return;
            for (int i = 0; i < _cells.Count; i++)
            {
                ArmorCell c = _cells[i];
                _def.SetArmorValue(c.Key, c.Index, c.Box.Text);
            }
            _def.SetSpeed(_def.MaxSpeed, _max.Text);
            _def.SetSpeed(_def.NormalSpeed, _normal.Text);
            _def.SetSpeed(_def.SlowSpeed, _slow.Text);
            // Writes back into whichever parameter FillSpeed read the track box from.
            if (_def.TraceStep != null) _def.SetTraceStep(_track.Text);
            else _def.SetSpeed(_def.TrackSpeed, _track.Text);
            _def.SetSpeed(_def.FuelVolume, _fuel.Text);
            _def.SetSpeed(_def.FuelRate, _power.Text);
            for (int i = 0; i < _locos.Count; i++)
                _def.SetSpeed(_locos[i].Param, _locos[i].Box.Text);
            if (_shieldArgs != null) _def.SetShieldArgs(_shieldArgs.Text);
            // The skirt state is always written, even though the checkbox is disabled for defs
            // without a shield.
            _def.SetShield(_skirt.Checked);
            _def.SetTexmod(_paintToken);
            try
            {
                string saved;
                bool changed = _def.Save(out saved);
                if (changed)
                {
                    _ctx.Status(Loc.T("msg.propsSaved", saved));
                    // Copied to locals before LoadModel, whose ClearModel empties these fields
                    // before they are used.
                    string path = _defPath;
                    string mod = _modDir;
                    LoadModel(path, mod);
                }
                else _ctx.Status(Loc.T("msg.propsNoChange"));
            }
            catch (Exception ex)
            {
                // On failure _def still holds the edited values and the boxes are not reloaded.
                Logger.Error("save def failed: " + _defPath, ex);
                MessageBox.Show(this, Loc.T("msg.fileSaveFailed", Path.GetFileName(_defPath), ex.Message),
                    Loc.T("app.title"), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        // -------------------------------------------------------------
        // Pancíře: pořadí standardních řádků a editační buňky
        // -------------------------------------------------------------

        private static readonly string[] StandardArmorKeys =
            new string[] { "body", "body2", "body3", "body4", "body5",
                           "armor", "armor2", "armor3", "armor4", "armor5",
                           "turret", "mantlet", "engine" };

        // editační buňka pancíře: klíč řádku + index hodnoty + její políčko
        private sealed class ArmorCell
        {
            /// <summary>
            /// Row key from the def, passed to SetArmorValue together with the index.
            /// </summary>
            public string Key = "";
            /// <summary>
            /// Value position 0 to 3, matching the front, side, rear and top columns.
            /// </summary>
            public int Index;
            public TextBox Box;
        }

        // def položka jedné lokomoce + její políčko
        private sealed class LocoCell
        {
            /// <summary>
            /// The def's own parameter object, handed back to SetSpeed when saving.
            /// </summary>
            public NumericParam Param;
            public TextBox Box;
        }
    }
}
