/*
 * Shows and edits the properties of one tank definition loaded through DefModel, next to its
 * preview picture and its paint variants. LoadModel is the entry point. It resets the panel, loads
 * the definition, then fills the armour grid, the turning grid, the speed boxes, the skirt
 * checkbox, the preview and the paint list. SaveModel copies every editor back into the same
 * DefModel, saves it, and reloads through LoadModel when the file changed. The armour grid keeps
 * its rows from one model to the next and rebuilds them only when the row count changes;
 * ClearModel drops them entirely. Loc.Changed and the MainContext's Changed event drive text
 * refresh and preview reload until Dispose unhooks them.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using TortaNor.Core;

namespace TortaNor.UI
{
    // 右侧：选中模型的属性。装甲表 + 护腿 + 速度/转向/涂装。
    // 没选模型时整块留空,不弹框打扰。
    internal sealed class ModelPanel : UserControl
    {
        /// <summary>
        /// Links one editable armour box to the armour key and value column it came from, so
        /// SaveModel can write the box text back through SetArmorValue. One is made only for a
        /// column the definition actually holds.
        /// </summary>
        private sealed class ArmorCell
        {
            public string Key = "";
            public int Index;
            public TextBox Box;
        }

        /// <summary>
        /// Pairs one turning parameter from the definition's Loco list with the box that edits it.
        /// SaveModel passes Param and the box text to SetSpeed.
        /// </summary>
        private sealed class LocoCell
        {
            public NumericParam Param;
            public TextBox Box;
        }

        /// <summary>
        /// Floor on the number of extra armour rows below the shield row. A tank with, say, 3
        /// non-standard keys still gets 8 slots, and later tanks with up to 8 extras reuse the same
        /// rows without a rebuild.
        /// </summary>
        private const int MinExtraSlots = 8;

        /// <summary>
        /// Supplies the fallback mod directory, the Changed event and the status line.
        /// </summary>
        private readonly MainContext _ctx;
        /// <summary>
        /// Null whenever no model is loaded; most actions check it and do nothing while it is null.
        /// </summary>
        private DefModel _def;
        /// <summary>
        /// _defPath and _modDir are set by LoadModel and reset to empty by ResetState. An empty
        /// _modDir makes the preview, paint list and drop handling fall back to _ctx.ModDir.
        /// </summary>
        private string _defPath = "";
        private string _modDir = "";
        // 装甲表属性格(不含标题/无模型提示/shield 那行)。
        private readonly List<ArmorCell> _cells = new List<ArmorCell>();
        // 装甲表当前渲染出来的数据行(label + 4 个框),按布局顺序。
        private readonly List<Label> _armorRowLabels = new List<Label>();
        /// <summary>
        /// Parallel to _armorRowLabels: entry i holds the four value boxes of grid row i + 2,
        /// because rows 0 and 1 are the header and the no-armour hint.
        /// </summary>
        private readonly List<TextBox[]> _armorRowBoxes = new List<TextBox[]>();
        /// <summary>
        /// Row count and extra-slot count of the structure now in the grid. BuildArmorGrid compares
        /// against them to decide whether to rebuild, and zero (after ClearModel) forces a full
        /// rebuild.
        /// </summary>
        private int _armorRowCount = 0;
        private int _armorExtraSlots = 0;
        /// <summary>
        /// Set when the structure is built and nulled by ClearModel, so ApplyTexts only touches it
        /// while it exists.
        /// </summary>
        private Label _armorHintLabel = null;
        /// <summary>
        /// Rebuilt on every load by BuildRotateGrid and read by SaveModel.
        /// </summary>
        private readonly List<LocoCell> _locos = new List<LocoCell>();
        /// <summary>
        /// Every armour row label; ApplyTexts resets each one's Text from the key stored in its
        /// Tag.
        /// </summary>
        private readonly List<Label> _armorLabels = new List<Label>();

        // 模型预览图。没有就显示提示,可以拖图片进来。
        private PictureBox _preview;
        /// <summary>
        /// The host, the picture box and the hint all accept dropped images. LoadPreview makes
        /// exactly one of the picture and the hint visible.
        /// </summary>
        private Panel _previewHost;
        private Label _previewHint;

        private Label _title;
        private Label _noModel;
        private Panel _armorHost;
        private TableLayoutPanel _armorGrid;
        // 表头单元格。
        private Label _hdrFront, _hdrSide, _hdrRear, _hdrTop;
        /// <summary>
        /// Mirrors the definition's shield switch; its checked state is read only when saving.
        /// </summary>
        private CheckBox _skirt;

        private TabControl _tabs;
        private TabPage _tabSpeed;
        private TabPage _tabRotate;
        private TabPage _tabPaint;
        /// <summary>
        /// Speed tab boxes. Each is enabled only when the definition has the matching value, see
        /// SetEnabledState.
        /// </summary>
        private TextBox _max, _normal, _slow, _track, _fuel, _power;
        private Label _lblMax, _lblNormal, _lblSlow, _lblTrack, _lblFuel, _lblPower;
        // shield 那一行的参数框。
        private TextBox _shieldArgs;
        /// <summary>
        /// _shieldLabel and _shieldArgs point into the shield row of the armour grid. _shieldArgs
        /// is null whenever the definition has no shield arguments, and SaveModel and
        /// SetEnabledState rely on that.
        /// </summary>
        private Label _shieldLabel;
        private Panel _rotateHost;

        private Label _lblPaint;                  // “当前”标签
        private ComboBox _paint;                  // 当前涂装(下拉)
        private ListBox _paintList;               // 涂装列表
        private Label _paintHint;
        private Button _bPaintImport, _bPaintExport, _bPaintDelete, _bPaintOpen, _bPaintCreate;
        private Button _bSave;
        // 防止我们自己填充框时也触发同步导致选择错乱。
        private bool _fillingPaint = false;
        /// <summary>
        /// Kept index-aligned with the items of _paintList and _paint: index i in either control is
        /// _variants[i], which is how a selection is turned back into a variant.
        /// </summary>
        private List<PaintVariant> _variants = new List<PaintVariant>();
        /// <summary>
        /// Token of the chosen paint variant, empty for the default one. It starts from the
        /// definition's texmod, follows list selection and import, create or delete, and SaveModel
        /// writes it back with SetTexmod.
        /// </summary>
        private string _paintToken = "";

        /// <summary>
        /// Builds the controls before ApplyTexts because ApplyTexts writes into them; the two
        /// subscriptions are removed again in Dispose.
        /// </summary>
        public ModelPanel(MainContext ctx)
        {
            _ctx = ctx;
            BuildUi();
            ApplyTexts();
            Loc.Changed += OnLocChanged;
            _ctx.Changed += OnCtxChanged;
        }

        private void OnLocChanged(object sender, EventArgs e)
        {
            ApplyTexts();
        }

        /// <summary>
        /// An empty mod directory clears the model. The preview is reloaded either way, because its
        /// fallback picture comes from the context's mod directory.
        /// </summary>
        private void OnCtxChanged(object sender, EventArgs e)
        {
            if (_ctx.ModDir.Length == 0) ClearModel();
            LoadPreview();
        }

        /// <summary>
        /// Unhooks the localisation and context events so the disposed panel stops receiving them,
        /// and releases the bitmap held by the preview.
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

        /// <summary>
        /// Lays out six stacked rows: preview (fixed 132 px), title, armour grid (takes the
        /// remaining height), skirt checkbox, property tabs (fixed 196 px), and the bottom strip
        /// with the paint combo and save button.
        /// </summary>
        private void BuildUi()
        {
            SuspendLayout();
            Dock = DockStyle.Fill;
            Padding = new Padding(4, 2, 4, 4);

            TableLayoutPanel root = new TableLayoutPanel();
            root.Dock = DockStyle.Fill;
            root.ColumnCount = 1;
            root.RowCount = 6;
            root.RowStyles.Add(new RowStyle(SizeType.Absolute, 132)); // 预览图
            root.RowStyles.Add(new RowStyle(SizeType.AutoSize));      // 标题
            root.RowStyles.Add(new RowStyle(SizeType.Percent, 100));  // 装甲表
            root.RowStyles.Add(new RowStyle(SizeType.AutoSize));      // 护腿
            root.RowStyles.Add(new RowStyle(SizeType.Absolute, 196));   // 标签页：坦克属性
            root.RowStyles.Add(new RowStyle(SizeType.AutoSize));      // 保存按钮
            Control preview = BuildPreviewCell();
            root.Controls.Add(preview, 0, 0);

            _title = UiKit.Label("");
            _title.AutoSize = false;
            _title.Dock = DockStyle.Fill;
            _title.Height = 20;
            _title.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            _title.Font = UiKit.TitleFont;
            root.Controls.Add(_title, 0, 1);

            _armorHost = new Panel();
            _armorHost.Dock = DockStyle.Fill;
            _armorHost.AutoScroll = true;
            _armorHost.BorderStyle = BorderStyle.FixedSingle;

            // The grid docks to the top and sizes itself to its rows, so the scrolling host panel
            // shows a scrollbar when many armour rows are visible.
            _armorGrid = new TableLayoutPanel();
            _armorGrid.AutoSize = true;
            _armorGrid.Dock = DockStyle.Top;
            // 5 列:第 0 列是 label,后 4 列是属性格。
            _armorGrid.ColumnCount = 5;
            // Rows are added later by RebuildArmorStructure once a model is loaded.
            _armorGrid.RowCount = 0;
            _armorGrid.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 56));
            for (int i = 0; i < 4; i++) _armorGrid.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 47));
            _armorHost.Controls.Add(_armorGrid);

            _noModel = UiKit.Label("");
            _noModel.AutoSize = false;
            _noModel.Dock = DockStyle.Fill;
            _noModel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            _noModel.ForeColor = Theme.Muted;
            // The armour grid and _noModel share the host; LoadModel, ClearModel and
            // FillArmorValues toggle which one is visible.
            _armorHost.Controls.Add(_noModel);
            root.Controls.Add(_armorHost, 0, 2);

            _skirt = new CheckBox();
            _skirt.AutoSize = true;
            _skirt.Margin = new Padding(4, 2, 4, 2);
            _skirt.CheckedChanged += delegate { };
            root.Controls.Add(_skirt, 0, 3);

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
            root.Controls.Add(_tabs, 0, 4);

            FlowLayoutPanel bottom = new FlowLayoutPanel();
            bottom.Dock = DockStyle.Fill;
            bottom.AutoSize = true;
            // The strip wraps, so the save button moves below the combo when the panel is narrow.
            bottom.WrapContents = true;
            _lblPaint = UiKit.Label("");
            _lblPaint.AutoSize = true;
            _lblPaint.Margin = new Padding(2, 7, 2, 2);
            _paint = new ThemedComboBox();
            _paint.DropDownStyle = ComboBoxStyle.DropDownList;
            _paint.Width = 96;
            _paint.Margin = new Padding(2, 3, 6, 2);
            _paint.SelectedIndexChanged += delegate
            {
                // Changing the combo only moves the list selection; the list's own handler then
                // updates _paintToken. The guard stops this while either control is being filled,
                // and while OnPaintListSelection is itself setting the combo.
                if (_fillingPaint || _paintList == null) return;
                if (_paint.SelectedIndex >= 0 && _paint.SelectedIndex < _paintList.Items.Count)
                    _paintList.SelectedIndex = _paint.SelectedIndex;
            };
            _bSave = UiKit.Button("");
            // Values typed into the editors reach the definition only through this button.
            _bSave.Click += delegate { SaveModel(); };
            bottom.Controls.Add(_lblPaint);
            bottom.Controls.Add(_paint);
            bottom.Controls.Add(_bSave);
            root.Controls.Add(bottom, 0, 5);

            Controls.Add(root);
            ResumeLayout();
        }

        // 预览图格子：整块都能拖图片进来换预览。
        private Control BuildPreviewCell()
        {
            // Registers drop handling on all three controls, because a drag is delivered to
            // whichever control is under the cursor, and the picture or hint covers the host.
            _previewHost = new Panel();
            _previewHost.Dock = DockStyle.Fill;
            _previewHost.BorderStyle = BorderStyle.FixedSingle;
            _previewHost.BackColor = Color.FromArgb(28, 28, 28);
            HookPreviewDrop(_previewHost);

            _preview = new PictureBox();
            _preview.Dock = DockStyle.Fill;
            _preview.SizeMode = PictureBoxSizeMode.Zoom;
            _preview.BackColor = Color.FromArgb(28, 28, 28);
            HookPreviewDrop(_preview);

            _previewHint = new Label();
            _previewHint.Dock = DockStyle.Fill;
            _previewHint.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            _previewHint.ForeColor = Color.Gainsboro;
            HookPreviewDrop(_previewHint);

            // Both children fill the host; LoadPreview hides one of them so only the picture or
            // the hint shows.
            _previewHost.Controls.Add(_previewHint);
            _previewHost.Controls.Add(_preview);
            return _previewHost;
        }

        private void HookPreviewDrop(Control target)
        {
            target.AllowDrop = true;
            target.DragEnter += delegate(object s, DragEventArgs e)
            {
                // The copy cursor appears only for a file drop whose first file has a picture
                // extension.
                e.Effect = HasImageDrop(e) ? DragDropEffects.Copy : DragDropEffects.None;
            };
            target.DragDrop += delegate(object s, DragEventArgs e) { DropPreview(e); };
        }

        private void BuildSpeedTab()
        {
            // Six fixed 22 px rows, with the label in a 96 px column and the box filling the rest.
            _tabSpeed.Padding = new Padding(4);
            TableLayoutPanel g = new TableLayoutPanel();
            g.Dock = DockStyle.Fill;
            g.ColumnCount = 2;
            g.RowCount = 6;
            g.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 96));
            g.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            for (int i = 0; i < 6; i++) g.RowStyles.Add(new RowStyle(SizeType.Absolute, 22));
            _lblMax = SpeedLabel();    _max = SpeedBox();
            _lblNormal = SpeedLabel(); _normal = SpeedBox();
            _lblSlow = SpeedLabel();   _slow = SpeedBox();
            _lblTrack = SpeedLabel();  _track = SpeedBox();
            _lblFuel = SpeedLabel();   _fuel = SpeedBox();
            _lblPower = SpeedLabel();  _power = SpeedBox();
            g.Controls.Add(_lblMax, 0, 0);    g.Controls.Add(_max, 1, 0);
            g.Controls.Add(_lblNormal, 0, 1); g.Controls.Add(_normal, 1, 1);
            g.Controls.Add(_lblSlow, 0, 2);   g.Controls.Add(_slow, 1, 2);
            g.Controls.Add(_lblTrack, 0, 3);  g.Controls.Add(_track, 1, 3);
            g.Controls.Add(_lblFuel, 0, 4);   g.Controls.Add(_fuel, 1, 4);
            g.Controls.Add(_lblPower, 0, 5);  g.Controls.Add(_power, 1, 5);
            _tabSpeed.Controls.Add(g);
        }

        private static Label SpeedLabel()
        {
            return new Label { AutoSize = false, Dock = DockStyle.Fill, TextAlign = System.Drawing.ContentAlignment.MiddleLeft };
        }

        private TextBox SpeedBox()
        {
            return new TextBox { Dock = DockStyle.Fill, TextAlign = HorizontalAlignment.Right, Margin = new Padding(2, 1, 2, 1) };
        }

        /// <summary>
        /// The turning tab holds only a scrolling host. Its grid is created per model by
        /// BuildRotateGrid because the number of turning parameters varies.
        /// </summary>
        private void BuildRotateTab()
        {
            _tabRotate.Padding = new Padding(4);
            _rotateHost = new Panel();
            _rotateHost.Dock = DockStyle.Fill;
            _rotateHost.AutoScroll = true;
            _tabRotate.Controls.Add(_rotateHost);
        }

        /// <summary>
        /// Variant list on the left, a column of five buttons on the right, and a hint line
        /// spanning both columns underneath.
        /// </summary>
        private void BuildPaintTab()
        {
            _tabPaint.Padding = new Padding(4);
            TableLayoutPanel g = new TableLayoutPanel();
            g.Dock = DockStyle.Fill;
            g.ColumnCount = 2;
            g.RowCount = 2;
            g.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            g.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 56));
            g.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
            g.RowStyles.Add(new RowStyle(SizeType.AutoSize));

            // 涂装列表。
            _paintList = new ListBox();
            _paintList.Dock = DockStyle.Fill;
            _paintList.IntegralHeight = false;
            // Selecting a list entry is what changes _paintToken.
            _paintList.SelectedIndexChanged += delegate { OnPaintListSelection(); };
            // 双击打开该涂装的目录。
            _paintList.DoubleClick += delegate { OpenPaint(); };
            g.Controls.Add(_paintList, 0, 0);

            FlowLayoutPanel btns = new FlowLayoutPanel();
            btns.Dock = DockStyle.Fill;
            btns.FlowDirection = FlowDirection.TopDown;
            btns.WrapContents = false;
            // Buttons are stacked top-down in call order: import, export, delete, open, create.
            _bPaintImport = PaintButton(btns, delegate { ImportPaint(); });
            _bPaintExport = PaintButton(btns, delegate { ExportPaint(); });
            _bPaintDelete = PaintButton(btns, delegate { DeletePaint(); });
            _bPaintOpen = PaintButton(btns, delegate { OpenPaint(); });
            _bPaintCreate = PaintButton(btns, delegate { CreatePaint(); });
            g.Controls.Add(btns, 1, 0);

            _paintHint = UiKit.Label("");
            _paintHint.AutoSize = true;
            _paintHint.ForeColor = Theme.Muted;
            _paintHint.Margin = new Padding(2, 3, 2, 0);
            g.Controls.Add(_paintHint, 0, 1);
            g.SetColumnSpan(_paintHint, 2);
            _tabPaint.Controls.Add(g);
        }

        /// <summary>
        /// Creates a fixed 48 by 23 button, wires its click handler and appends it to the given
        /// column.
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
            // The title shows the definition's file name while a model is loaded, otherwise the
            // generic caption.
            _title.Text = _def == null ? Loc.T("label.modelParams") : Path.GetFileName(_defPath);
            _noModel.Text = Loc.T("msg.noModel2");
            _skirt.Text = Loc.T("armor.skirt");
            // Header labels exist only after the armour structure has been built once, hence the
            // null checks.
            if (_hdrFront != null) _hdrFront.Text = Loc.T("armor.front");
            if (_hdrSide != null) _hdrSide.Text = Loc.T("armor.side");
            if (_hdrRear != null) _hdrRear.Text = Loc.T("armor.rear");
            if (_hdrTop != null) _hdrTop.Text = Loc.T("armor.top");
            _lblMax.Text = Loc.T("speed.max");
            _lblNormal.Text = Loc.T("speed.normal");
            _lblSlow.Text = Loc.T("speed.slow");
            _lblTrack.Text = Loc.T(_def != null && string.Equals(_def.TraceKind, "car_trace", StringComparison.OrdinalIgnoreCase)
                ? "speed.wheel" : "speed.track");
            _lblFuel.Text = Loc.T("speed.fuel");
            _lblPower.Text = Loc.T("speed.power");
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
            // Each armour label with a fixed key gets back the key it was created with. The Tag
            // holds that key because the label text itself is changed per model.
            foreach (Label l in _armorLabels)
            {
                object k = l.Tag;
                if (k != null && ((string)k).Length > 0) l.Text = (string)k;
            }
            Control armorTitle = _armorGrid.GetControlFromPosition(0, 0);
            if (armorTitle != null) armorTitle.Text = Loc.T("armor.title");
            if (_armorHintLabel != null)
                _armorHintLabel.Text = Loc.T("armor.none");
        }

        /// <summary>
        /// Unlike LoadModel, this also throws away the armour grid's rows and controls. Zeroing
        /// _armorRowCount makes the next BuildArmorGrid rebuild from scratch.
        /// </summary>
        public void ClearModel()
        {
            ResetState();
            // 抹掉旧结构：清 Controls 和 RowStyles，下次选模型时走全量重建。
            _armorRowCount = 0;
            _armorExtraSlots = 0;
            _armorRowLabels.Clear();
            _armorRowBoxes.Clear();
            _armorHintLabel = null;
            while (_armorGrid.Controls.Count > 0) _armorGrid.Controls[0].Dispose();
            _armorGrid.Controls.Clear();
            _armorGrid.RowStyles.Clear();
            _armorGrid.RowCount = 0;
            _cells.Clear();
            _armorLabels.Clear();
            // These pointed at controls just removed from the grid.
            _hdrFront = null; _hdrSide = null; _hdrRear = null; _hdrTop = null;
            _shieldArgs = null; _shieldLabel = null;
            _armorGrid.Visible = false;
            _noModel.Visible = true;
        }

        // 只把右侧状态归零,留给调用方。
        private void ResetState()
        {
            // Clears the loaded definition, paths, speed boxes, turning grid and paint data, and
            // disables the editors. The armour grid structure is left in place for reuse.
            _def = null;
            _defPath = "";
            _modDir = "";
            _title.Text = Loc.T("label.modelParams");
            _max.Text = "";
            _normal.Text = "";
            _slow.Text = "";
            _track.Text = "";
            _fuel.Text = "";
            _power.Text = "";
            SetEnabledState(false);
            while (_rotateHost.Controls.Count > 0) _rotateHost.Controls[0].Dispose();
            _rotateHost.Controls.Clear();
            _locos.Clear();
            // Clearing items can raise selection events; the flag makes both paint handlers return
            // early so _paintToken is not touched.
            _fillingPaint = true;
            try
            {
                _paint.Items.Clear();
                if (_paintList != null) _paintList.Items.Clear();
            }
            finally { _fillingPaint = false; }
            _variants.Clear();
            _paintToken = "";
        }

        // 换另一台坦克：状态归零 + 重建结构(装甲行数可能变),写在一起避免漏任何一步。
        public void LoadModel(string defPath, string modDir)
        {
            // Starts from a reset panel so nothing from the previous tank survives. A missing or
            // empty path then shows the no-model message and only reloads the mod-level preview.
            ResetState();
            if (string.IsNullOrEmpty(defPath) || !File.Exists(defPath))
            {
                _cells.Clear();
                _noModel.Visible = true;
                _armorGrid.Visible = false;
                LoadPreview();
                return;
            }

            try
            {
                // If loading throws, the error is logged and the panel stays in the reset state
                // with _def null, so the save and paint actions do nothing.
                _def = DefModel.Load(defPath);
                _defPath = defPath;
                _modDir = modDir;
            }
            catch (Exception ex)
            {
                Logger.Error("load def failed: " + defPath, ex);
                _cells.Clear();
                _noModel.Visible = true;
                _armorGrid.Visible = false;
                LoadPreview();
                return;
            }

            _title.Text = Path.GetFileName(defPath);
            _noModel.Visible = false;
            _armorGrid.Visible = true;

            {
                UiWatch.Handle watch = UiWatch.Start("右侧面板：护甲表");
                // Order matters: the armour grid is filled before SetEnabledState runs, because
                // FillShieldRow sets _shieldArgs, which SetEnabledState reads.
                BuildArmorGrid();
                watch.Stop();
            }
            {
                UiWatch.Handle watch = UiWatch.Start("右侧面板：转向表");
                BuildRotateGrid();
                watch.Stop();
            }
            FillSpeed();
            // The skirt reflects the definition's current shield switch and is editable only when
            // the definition has a shield entry.
            _skirt.Checked = _def.ShieldOn;
            _skirt.Enabled = _def.HasShield;
            SetEnabledState(true);

            _modDir = modDir;
            // The texmod token is set before LoadPaintList so the list preselects the variant the
            // definition currently uses.
            _paintToken = _def.Texmod;
            {
                UiWatch.Handle watch = UiWatch.Start("右侧面板：预览图 + 涂装列表");
                LoadPreview();
                LoadPaintList();
                watch.Stop();
            }
        }

        /// <summary>
        /// Each speed box is enabled only while a model is loaded and the definition holds that
        /// value; the track box accepts either a trace step or a track speed. Calling with false
        /// disables them all.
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

        private void BuildArmorGrid()
        {
            // Collects the armour rows whose keys are not standard; these go into the extra slots
            // below the shield row, in definition order.
            List<DefArmorRow> extras = new List<DefArmorRow>();
            if (_def != null)
                for (int i = 0; i < _def.Armor.Count; i++)
                {
                    DefArmorRow r = _def.Armor[i];
                    if (!IsStandardArmor(r.Key)) extras.Add(r);
                }
            // The slot count is the largest of the extras count, the slots already built and
            // MinExtraSlots. It never shrinks between models; only ClearModel resets it.
            int count = (extras.Count > _armorExtraSlots) ? extras.Count : _armorExtraSlots;
            if (count < MinExtraSlots) count = MinExtraSlots;

            // Two top rows (header and no-armour hint), one row per standard key, one shield row,
            // then the extra slots. With 3 extras and 8 slots already built this gives 2 + 13 + 1
            // + 8 = 24, matching the existing structure, so only the values are refilled. With 10
            // extras it gives 26 and forces a rebuild.
            int rows = 2 + StandardArmorKeys.Length + 1 + count;

            // 行结构只在行数变了时才重建,否则只更新已有控件的文本。
            if (_armorRowCount != rows)
            {
                // The new sizes are recorded only after the rebuild, so FillArmorValues walks
                // exactly the slots that now exist.
                RebuildArmorStructure(rows, count);
                _armorRowCount = rows;
                _armorExtraSlots = count;
            }

            FillArmorValues(extras);
        }

        // 只在装甲行数变了时走这里:全量 Clear + Add 控件。
        private void RebuildArmorStructure(int totalRows, int extraSlots)
        {
            // Row 0 is the 20 px header and every other row starts at 22 px; FillArmorValues later
            // collapses the unused ones to zero height.
            UiWatch.Handle watch = UiWatch.Start("护甲表：建控件（只在结构变化时）");
            _armorGrid.SuspendLayout();
            while (_armorGrid.Controls.Count > 0) _armorGrid.Controls[0].Dispose();
            _armorGrid.Controls.Clear();
            _armorGrid.RowStyles.Clear();
            _armorGrid.ColumnCount = 5;
            _armorGrid.RowCount = totalRows;
            for (int i = 0; i < totalRows; i++)
                _armorGrid.RowStyles.Add(new RowStyle(SizeType.Absolute, i == 0 ? 20f : 22f));
            _cells.Clear();
            _armorLabels.Clear();
            _armorRowLabels.Clear();
            _armorRowBoxes.Clear();
            // The old row controls are gone, so the shield pointers stay empty until FillShieldRow
            // assigns them again.
            _shieldArgs = null;
            _shieldLabel = null;
            Label header = new Label();
            header.Text = Loc.T("armor.title");
            header.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            header.Dock = DockStyle.Fill;
            _armorGrid.Controls.Add(header, 0, 0);
            _hdrFront = ArmorHeader(Loc.T("armor.front"));
            _hdrSide = ArmorHeader(Loc.T("armor.side"));
            _hdrRear = ArmorHeader(Loc.T("armor.rear"));
            _hdrTop = ArmorHeader(Loc.T("armor.top"));
            _armorGrid.Controls.Add(_hdrFront, 1, 0);
            _armorGrid.Controls.Add(_hdrSide, 2, 0);
            _armorGrid.Controls.Add(_hdrRear, 3, 0);
            _armorGrid.Controls.Add(_hdrTop, 4, 0);
            // Row 1 holds the no-armour hint across all five columns; FillArmorValues sets its
            // height.
            _armorHintLabel = new Label();
            _armorHintLabel.Text = Loc.T("armor.none");
            _armorHintLabel.Dock = DockStyle.Fill;
            _armorHintLabel.ForeColor = Theme.Muted;
            _armorHintLabel.AutoEllipsis = true;
            _armorHintLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            _armorGrid.Controls.Add(_armorHintLabel, 0, 1);
            _armorGrid.SetColumnSpan(_armorHintLabel, 5);
            // Rows are created in grid order starting at row 2, so index i of _armorRowLabels and
            // _armorRowBoxes is always grid row i + 2.
            for (int i = 0; i < StandardArmorKeys.Length; i++)
                MakeArmorRow(2 + i, StandardArmorKeys[i]);
            int shieldRow = 2 + StandardArmorKeys.Length;
            MakeArmorRow(shieldRow, "shield");
            for (int i = 0; i < extraSlots; i++)
                MakeArmorRow(shieldRow + 1 + i, "");
            _armorGrid.ResumeLayout();
            watch.Stop();
        }

        // 创建一行可复用的 label + 4 个 TextBox 并接到 grid;之后只改文本/启用状态,不再 Clear。
        private void MakeArmorRow(int gridRow, string key)
        {
            // Adds one data row at the given grid row and appends its label and boxes to the row
            // lists. Callers must add rows in ascending grid order to keep the index mapping.
            Label lbl = new Label();
            lbl.Text = key;
            lbl.Dock = DockStyle.Fill;
            lbl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // The Tag keeps the key the row was created with (empty for an extra slot); ApplyTexts
            // restores the label text from it.
            lbl.Tag = key;
            lbl.ForeColor = Theme.Muted;
            _armorGrid.Controls.Add(lbl, 0, gridRow);
            _armorLabels.Add(lbl);
            _armorRowLabels.Add(lbl);

            TextBox[] boxes = new TextBox[4];
            for (int c = 0; c < 4; c++)
            {
                TextBox b = new TextBox();
                b.TextAlign = HorizontalAlignment.Right;
                b.Dock = DockStyle.Fill;
                b.Margin = new Padding(1);
                b.Font = UiKit.UiFont;
                b.AutoSize = false;
                _armorGrid.Controls.Add(b, c + 1, gridRow);
                boxes[c] = b;
            }
            _armorRowBoxes.Add(boxes);
        }

        // 行结构已建好,只把当前坦克的数据填进去:改文本 + 显示/隐藏/收起额外行,永不 Clear。
        private void FillArmorValues(System.Collections.Generic.List<DefArmorRow> extras)
        {
            // _cells is rebuilt from scratch here, so it holds only the boxes of the current
            // definition.
            UiWatch.Handle watch = UiWatch.Start("护甲表：只更新值");
            _armorGrid.SuspendLayout();
            _cells.Clear();
            _noModel.Visible = false;
            _armorGrid.Visible = true;

            // The hint row is shown at 22 px only when the definition has no armour rows at all;
            // otherwise it is collapsed to zero height.
            bool noArmor = (_def == null || _def.Armor.Count == 0);
            if (_armorGrid.RowStyles.Count > 1)
                _armorGrid.RowStyles[1].Height = noArmor ? 22f : 0f;   // 无装甲提示行
            if (_armorHintLabel != null) _armorHintLabel.Text = Loc.T("armor.none");

            // 把"已知 key"的行内容填上。结构会按当前 _armorExtraSlots 留足够多的空行槽位。
            for (int i = 0; i < StandardArmorKeys.Length; i++)
                FillArmorRow(2 + i, StandardArmorKeys[i]);
            // The shield row sits directly after the standard keys, at grid row 2 + 13 = 15.
            FillShieldRow(2 + StandardArmorKeys.Length);

            int shieldRow = 2 + StandardArmorKeys.Length;
            // Walks every built extra slot. Slot s shows extras[s] if one exists; otherwise the
            // row is emptied, disabled and collapsed to zero height. BuildArmorGrid keeps the slot
            // count at least extras.Count, so every extra has a row.
            for (int s = 0; s < _armorExtraSlots; s++)
            {
                int gridRow = shieldRow + 1 + s;
                bool filled = s < extras.Count;
                if (filled) FillArmorRow(gridRow, extras[s].Key);
                SetRowHeight(gridRow, filled ? 22f : 0f);
                if (!filled)
                {
                    // Same grid-row to list-index mapping as FillArmorRow.
                    int dataIdx = gridRow - 2;
                    if (dataIdx >= 0 && dataIdx < _armorRowLabels.Count)
                    {
                        _armorRowLabels[dataIdx].Text = "";
                        TextBox[] bs = _armorRowBoxes[dataIdx];
                        for (int c = 0; c < bs.Length; c++) { bs[c].Text = ""; bs[c].Enabled = false; }
                    }
                }
            }
            _armorGrid.ResumeLayout(false);
            watch.Stop();
        }

        /// <summary>
        /// Grid rows outside the current row styles are ignored.
        /// </summary>
        private void SetRowHeight(int gridRow, float height)
        {
            if (gridRow >= 0 && gridRow < _armorGrid.RowStyles.Count)
                _armorGrid.RowStyles[gridRow].Height = height;
        }

        private void FillArmorRow(int gridRow, string key)
        {
            // Maps the grid row to its list entry and returns early when no such row was built.
            // The label takes the normal text colour only when the definition has the key.
            int dataIdx = gridRow - 2;
            if (dataIdx < 0 || dataIdx >= _armorRowLabels.Count) return;
            DefArmorRow row = (_def == null) ? null : _def.Find(key);
            Label lbl = _armorRowLabels[dataIdx];
            lbl.Text = key;
            lbl.ForeColor = (row == null) ? Theme.Muted : Theme.Text;
            TextBox[] boxes = _armorRowBoxes[dataIdx];
            // Columns the definition row lacks stay empty and disabled. For example, a row with
            // Count 2 gets editable front and side boxes with an ArmorCell each, while rear and
            // top stay disabled and are never saved.
            for (int c = 0; c < 4; c++)
            {
                if (row != null && c < row.Count)
                {
                    boxes[c].Text = row.Values[c];
                    boxes[c].Enabled = true;
                    ArmorCell cell = new ArmorCell { Key = row.Key, Index = c, Box = boxes[c] };
                    _cells.Add(cell);
                }
                else
                {
                    boxes[c].Text = "";
                    boxes[c].Enabled = false;
                }
            }
        }

        /// <summary>
        /// The shield row uses only its first box, for the definition's shield argument string; the
        /// other three are always emptied and disabled.
        /// </summary>
        private void FillShieldRow(int gridRow)
        {
            int dataIdx = gridRow - 2;
            if (dataIdx < 0 || dataIdx >= _armorRowLabels.Count) return;
            _shieldLabel = _armorRowLabels[dataIdx];
            _shieldLabel.Text = "shield";
            _shieldLabel.ForeColor = (_def != null && _def.ShieldArgs != null) ? Theme.Text : Theme.Muted;
            TextBox[] boxes = _armorRowBoxes[dataIdx];
            if (_def != null && _def.ShieldArgs != null)
            {
                boxes[0].Text = _def.ShieldArgs.Value;
                boxes[0].Enabled = true;
                // SaveModel writes this box back through _shieldArgs; the field is null when the
                // definition has no shield arguments.
                _shieldArgs = boxes[0];
            }
            else
            {
                boxes[0].Text = "";
                boxes[0].Enabled = false;
                _shieldArgs = null;
            }
            for (int c = 1; c < 4; c++) { boxes[c].Text = ""; boxes[c].Enabled = false; }
        }

        /// <summary>
        /// Case-insensitive, so a key such as "Body" counts as standard and is not shown again
        /// among the extras.
        /// </summary>
        private static bool IsStandardArmor(string key)
        {
            for (int i = 0; i < StandardArmorKeys.Length; i++)
                if (string.Equals(StandardArmorKeys[i], key, StringComparison.OrdinalIgnoreCase))
                    return true;
            return false;
        }

        /// <summary>
        /// Column header for one of the four armour directions, centred in an 8 pt version of the
        /// UI font.
        /// </summary>
        private static Label ArmorHeader(string text)
        {
            return new Label
            {
                Text = text,
                Dock = DockStyle.Fill,
                TextAlign = System.Drawing.ContentAlignment.MiddleCenter,
                Font = new Font(UiKit.UiFont.FontFamily, 8),
                ForeColor = Theme.Muted
            };
        }

        /// <summary>
        /// Rebuilt on every load, unlike the armour grid. There is one 23 px row per turning
        /// parameter in the definition's Loco order, each with a LocoCell so SaveModel can write
        /// the box back to the same parameter object. With no model the tab stays empty.
        /// </summary>
        private void BuildRotateGrid()
        {
            while (_rotateHost.Controls.Count > 0) _rotateHost.Controls[0].Dispose();
            _rotateHost.Controls.Clear();
            _locos.Clear();
            if (_def == null) return;

            TableLayoutPanel g = new TableLayoutPanel();
            g.AutoSize = true;
            g.Dock = DockStyle.Top;
            g.ColumnCount = 2;
            g.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 96));
            g.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 80));
            int count = _def.Loco.Count;
            for (int i = 0; i < count; i++)
            {
                NumericParam p = _def.Loco[i];
                g.RowCount++;
                g.RowStyles.Add(new RowStyle(SizeType.Absolute, 23));
                Label lbl = new Label { Text = p.Key, Dock = DockStyle.Fill, TextAlign = System.Drawing.ContentAlignment.MiddleLeft };
                g.Controls.Add(lbl, 0, i);
                TextBox box = new TextBox { Text = p.Value, TextAlign = HorizontalAlignment.Right, Dock = DockStyle.Fill, Margin = new Padding(1) };
                g.Controls.Add(box, 1, i);
                _locos.Add(new LocoCell { Param = p, Box = box });
            }
            _rotateHost.Controls.Add(g);
        }

        private void FillSpeed()
        {
            // Requires a loaded definition; a missing value shows as an empty box.
            _max.Text = _def.MaxSpeed == null ? "" : _def.MaxSpeed.Value;
            _normal.Text = _def.NormalSpeed == null ? "" : _def.NormalSpeed.Value;
            _slow.Text = _def.SlowSpeed == null ? "" : _def.SlowSpeed.Value;
            // The track box prefers the trace step over the track speed, the same choice SaveModel
            // makes when writing it back.
            _track.Text = _def.TraceStep != null ? _def.TraceStep.Value
                : (_def.TrackSpeed == null ? "" : _def.TrackSpeed.Value);
            // The label reads as the wheel value for a car_trace definition, otherwise as the
            // track value.
            if (_lblTrack != null)
                _lblTrack.Text = Loc.T(string.Equals(_def.TraceKind, "car_trace", StringComparison.OrdinalIgnoreCase)
                    ? "speed.wheel" : "speed.track");
            _fuel.Text = _def.FuelVolume == null ? "" : _def.FuelVolume.Value;
            _power.Text = _def.FuelRate == null ? "" : _def.FuelRate.Value;
        }

        /// <summary>
        /// 预览图优先用模型目录里的图,没有再用 mod 的预览图。
        /// </summary>
        private void LoadPreview()
        {
            // The previous bitmap is released first, so every path below either sets a fresh image
            // or leaves the picture box empty.
            DisposePreview();
            string prev = "";
            if (_defPath.Length > 0)
            {
                // Any error while searching the model directory just moves on to the mod-level
                // fallback.
                try { prev = ModelArt.FindPreviewAt(Path.GetDirectoryName(_defPath)); }
                catch { prev = ""; }
            }
            Image img = null;
            if (prev.Length > 0)
            {
                // 读字节再复制出一份,关掉文件流(Image.FromFile 会一直占着文件)。
                try
                {
                    // Image.FromStream needs its stream for as long as the image lives, so the
                    // decoded image is copied into a new Bitmap, and the stream and the original
                    // are then disposed.
                    byte[] bytes = File.ReadAllBytes(prev);
                    using (MemoryStream ms = new MemoryStream(bytes))
                    using (Image raw = Image.FromStream(ms, true, true))
                        img = new Bitmap(raw);
                }
                catch { img = null; }
            }
            if (img == null)
            {
                // The fallback is the mod's own preview, taken from the model's mod directory or
                // else the context's.
                string dir = _modDir.Length > 0 ? _modDir : _ctx.ModDir;
                img = dir.Length > 0 ? ModEditor.LoadPreview(dir) : null;
            }
            if (img == null)
            {
                // No picture was found: the picture box is hidden and the hint is shown instead.
                _preview.Visible = false;
                _previewHint.Visible = true;
                return;
            }
            _preview.Image = img;
            _preview.Visible = true;
            _previewHint.Visible = false;
        }

        /// <summary>
        /// Detaches the image from the picture box before disposing it, so the control never paints
        /// a disposed bitmap; errors during disposal are ignored.
        /// </summary>
        private void DisposePreview()
        {
            if (_preview == null) return;
            Image old = _preview.Image;
            _preview.Image = null;
            if (old != null) { try { old.Dispose(); } catch { } }
        }

        private void LoadPaintList()
        {
            // Refills both paint controls from PaintTools.List for the current mod directory and
            // model name, keeping _variants, the list items and the combo items in the same order.
            // The entry whose token matches _paintToken is preselected, falling back to index 0
            // when none matches. Because the guard flag is set, this preselection does not change
            // _paintToken.
            if (_paintList == null || _paint == null) return;
            _fillingPaint = true;
            _paintList.BeginUpdate();
            _paint.BeginUpdate();
            int pick = 0;
            try
            {
                _paintList.Items.Clear();
                _paint.Items.Clear();
                _variants = new List<PaintVariant>();
                string dir = _modDir.Length > 0 ? _modDir : _ctx.ModDir;
                string name = _def == null ? "" : Path.GetFileNameWithoutExtension(_defPath);
                if (dir.Length > 0 && name.Length > 0)
                {
                    _variants = PaintTools.List(dir, name);
                    for (int i = 0; i < _variants.Count; i++)
                    {
                        PaintVariant v = _variants[i];
                        // The default variant has an empty token and is given the localized
                        // default label.
                        if (v.Token.Length == 0) v.Label = Loc.T("paint.variantDefault");
                        if (string.Equals(v.Token, _paintToken, StringComparison.OrdinalIgnoreCase)) pick = i;
                        _paintList.Items.Add(v);
                        _paint.Items.Add(v.Label);
                    }
                }
                if (_paintList.Items.Count > 0)
                {
                    _paintList.SelectedIndex = pick;
                    _paint.SelectedIndex = pick;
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
        /// 涂装列表选了一个 → 当前涂装切过去(下拉同步，防止“选错涂装”)。
        /// </summary>
        private void OnPaintListSelection()
        {
            // Ignores events raised while the controls are being filled, and any selection outside
            // _variants.
            if (_fillingPaint || _paint == null || _paintList == null) return;
            int i = _paintList.SelectedIndex;
            if (i < 0 || i >= _variants.Count) return;
            // The flag keeps the combo's own handler from feeding the selection back into the
            // list.
            _fillingPaint = true;
            try { _paint.SelectedIndex = i; }
            finally { _fillingPaint = false; }
            // Only the token changes here; it reaches the file when SaveModel writes it as the
            // texmod.
            _paintToken = _variants[i].Token;
        }

        private PaintVariant SelectedPaint
        {
            get
            {
                // Null when nothing is selected or the index is outside _variants.
                int i = _paintList == null ? -1 : _paintList.SelectedIndex;
                return (i < 0 || i >= _variants.Count) ? null : _variants[i];
            }
        }

        private string PaintModelName
        {
            // Model name passed to PaintTools: the definition file name without its extension,
            // e.g. "tank" for "tank.def", or empty when no model is loaded.
            get { return _def != null ? Path.GetFileNameWithoutExtension(_defPath) : ""; }
        }

        private void ImportPaint()
        {
            // Needs a loaded model. A returned count of zero shows the no-files message and
            // changes nothing. Otherwise the returned token becomes current, and the reloaded list
            // selects it.
            if (_def == null) return;
            using (FolderBrowserDialog dlg = new FolderBrowserDialog())
            {
                dlg.Description = Loc.T("paint.importTitle");
                dlg.ShowNewFolderButton = false;
                if (dlg.ShowDialog(this) != DialogResult.OK) return;
                string token, madeDir;
                int n = PaintTools.Import(_modDir, PaintModelName, dlg.SelectedPath, out token, out madeDir);
                if (n == 0)
                {
                    MessageBox.Show(this, Loc.T("paint.noFiles"), Loc.T("app.title"), MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }
                _paintToken = token;
                LoadPaintList();
                _ctx.Status(Loc.T("paint.imported", new object[] { token, n.ToString() }));
            }
        }

        private void ExportPaint()
        {
            // Works on the selected variant. A positive count is reported in the status line
            // together with the sample value PaintTools returns; zero shows the no-files message.
            PaintVariant pick = SelectedPaint;
            if (pick == null)
            {
                MessageBox.Show(this, Loc.T("paint.selectVariant"), Loc.T("app.title"));
                return;
            }
            string sample;
            int n = PaintTools.Export(_modDir, PaintModelName, pick.Token, out sample);
            if (n > 0)
                _ctx.Status(Loc.T("paint.exported", new object[] { n.ToString(), sample }));
            else
                MessageBox.Show(this, Loc.T("paint.noFiles"), Loc.T("app.title"));
        }

        private void DeletePaint()
        {
            PaintVariant pick = SelectedPaint;
            if (pick == null)
            {
                MessageBox.Show(this, Loc.T("paint.selectVariant"), Loc.T("app.title"));
                return;
            }
            // The default variant (empty token) cannot be deleted from here.
            if (pick.Token.Length == 0)
            {
                MessageBox.Show(this, Loc.T("paint.deleteDefault"), Loc.T("app.title"), MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            // The confirmation defaults to No, so pressing Enter cancels.
            DialogResult ok = MessageBox.Show(this,
                Loc.T("paint.deleteConfirmVariant", new object[] { pick.Token }),
                Loc.T("app.title"), MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2);
            if (ok != DialogResult.Yes) return;
            int n = PaintTools.Delete(_modDir, PaintModelName, pick.Token);
            // If the current variant was deleted, the token falls back to the default so the
            // reloaded list and a later save do not refer to it.
            if (string.Equals(_paintToken, pick.Token, StringComparison.OrdinalIgnoreCase))
                _paintToken = "";
            LoadPaintList();
            _ctx.Status(Loc.T("paint.deleted", new object[] { pick.Token, n.ToString() }));
        }

        private void OpenPaint()
        {
            // Does nothing when no variant is selected; double-clicking the list also reaches
            // this.
            PaintVariant pick = SelectedPaint;
            if (pick == null) return;
            PaintTools.OpenFolder(_modDir, PaintModelName, pick.Token);
        }

        private void CreatePaint()
        {
            // Offers the token suggested by PaintTools, cleans what the user typed, and stops on
            // an empty answer or one that cleans down to nothing. A zero count from Create shows
            // the no-base message; otherwise the new token becomes current and is selected in the
            // reloaded list.
            if (_def == null) return;
            string suggest = PaintTools.NextToken(_modDir, PaintModelName);
            string word = UiKit.Prompt(this, Loc.T("paint.createTitle"), Loc.T("paint.createPrompt"), suggest);
            if (string.IsNullOrEmpty(word)) return;
            word = PaintTools.CleanToken(word);
            if (word.Length == 0) return;
            string madeDir;
            int n = PaintTools.Create(_modDir, PaintModelName, word, out madeDir);
            if (n == 0)
            {
                MessageBox.Show(this, Loc.T("paint.noBase"), Loc.T("app.title"), MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            _paintToken = word;
            LoadPaintList();
            _ctx.Status(Loc.T("paint.created", new object[] { word, n.ToString() }));
        }

        private static bool HasImageDrop(DragEventArgs e)
        {
            // Accepts only a file drop, and judges it by the first file's extension compared in
            // lower case: jpg, jpeg, png, bmp or gif.
            if (e == null || e.Data == null || !e.Data.GetDataPresent(DataFormats.FileDrop)) return false;
            string[] files = e.Data.GetData(DataFormats.FileDrop) as string[];
            if (files == null || files.Length == 0) return false;
            string ext = Path.GetExtension(files[0]).ToLowerInvariant();
            return ext == ".jpg" || ext == ".jpeg" || ext == ".png" || ext == ".bmp" || ext == ".gif";
        }

        private void DropPreview(DragEventArgs e)
        {
            // Checked again on drop. Only the first dropped file is used, and the drop is ignored
            // when no mod directory is known.
            if (!HasImageDrop(e)) return;
            string[] files = e.Data.GetData(DataFormats.FileDrop) as string[];
            string dir = _modDir.Length > 0 ? _modDir : _ctx.ModDir;
            if (dir.Length == 0) return;
            try
            {
                // SetPreview receives the mod directory and the dropped file, then the preview is
                // reloaded; any error is logged and shown as a warning.
                ModEditor.SetPreview(dir, files[0]);
                LoadPreview();
                _ctx.Status(Loc.T("paint.previewDropped", new object[] { Path.GetFileName(files[0]) }));
            }
            catch (Exception ex)
            {
                Logger.Error("preview drop failed: " + files[0], ex);
                MessageBox.Show(this, Loc.T("paint.previewFailed", new object[] { ex.Message }),
                    Loc.T("app.title"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        private void SaveModel()
        {
            // Copies every editor back into the loaded DefModel before saving: armour cells, speed
            // boxes, turning boxes, shield arguments, skirt and paint token.
            if (_def == null) return;
            for (int i = 0; i < _cells.Count; i++)
            {
                ArmorCell cell = _cells[i];
                _def.SetArmorValue(cell.Key, cell.Index, cell.Box.Text);
            }
            _def.SetSpeed(_def.MaxSpeed, _max.Text);
            _def.SetSpeed(_def.NormalSpeed, _normal.Text);
            _def.SetSpeed(_def.SlowSpeed, _slow.Text);
            // The track box goes to the trace step when the definition has one, matching how
            // FillSpeed filled it.
            if (_def.TraceStep != null) _def.SetTraceStep(_track.Text);
            else _def.SetSpeed(_def.TrackSpeed, _track.Text);
            _def.SetSpeed(_def.FuelVolume, _fuel.Text);
            _def.SetSpeed(_def.FuelRate, _power.Text);
            for (int i = 0; i < _locos.Count; i++) _def.SetSpeed(_locos[i].Param, _locos[i].Box.Text);
            if (_shieldArgs != null) _def.SetShieldArgs(_shieldArgs.Text);
            _def.SetShield(_skirt.Checked);
            _def.SetTexmod(_paintToken);

            try
            {
                string saveName;
                // Save reports whether the content changed and which name it wrote; an unchanged
                // file only gets a status message.
                bool changed = _def.Save(out saveName);
                if (changed)
                {
                    _ctx.Status(Loc.T("msg.propsSaved", new object[] { saveName }));
                    // 内容变了 → 必须作废缓存,重新读一遍。
                    string path = _defPath;
                    // Path and directory are copied to locals first because LoadModel begins with
                    // ResetState, which empties _defPath and _modDir.
                    string dir = _modDir;
                    DefModel.Invalidate(path);
                    // Reloading rebuilds every editor from the saved file and preselects the saved
                    // paint token.
                    LoadModel(path, dir);
                }
                else
                    _ctx.Status(Loc.T("msg.propsNoChange"));
            }
            catch (Exception ex)
            {
                Logger.Error("save def failed: " + _defPath, ex);
                MessageBox.Show(this, Loc.T("msg.fileSaveFailed", new object[] { Path.GetFileName(_defPath), ex.Message }), Loc.T("app.title"), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        // 13 个标准装甲键的固定行,其余键放到 shield 之后的额外行。
        private static readonly string[] StandardArmorKeys =
            { "body", "body2", "body3", "body4", "body5", "armor", "armor2", "armor3", "armor4", "armor5", "turret", "mantlet", "engine" };
    }
}
