/*
 * Lists the models found under the mod's resource\entity folder, or under one group subfolder of
 * it, and passes the selected model to seven category tabs below the list. RefreshView runs
 * SyncGroupBox, which fills the group box from a cached folder list, then ReloadModels, which
 * rescans only when the "ModDir|group" key changes or a refresh is forced, then FillList, which
 * filters by name, sorts and sizes the virtual list. Rows are built lazily in OnRetrieveItem from
 * _visible, so list row i is always _visible[i]. A selection change runs UpdateButtons and
 * LoadTabs and raises SelectionChanged. The _fillingGroups and _syncingTabs flags stop
 * programmatic control changes from re-entering the same paths.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using TortaNor.Core;

namespace TortaNor.UI
{
    /// <summary>模型页：上方模型列表，下方各分类子页签</summary>
    internal sealed class ModelPage : UserControl
    {
        /// <summary>
        /// Shared context that supplies ModDir, GameDir, Settings and Status; its Changed event is
        /// subscribed in the constructor and removed in Dispose.
        /// </summary>
        private readonly MainContext _ctx;

        private TableLayoutPanel _root;
        private SplitContainer _split;
        private Panel _listHost;

        #region 页头

        /// <summary>
        /// Editable combo whose trimmed text names the group subfolder; GroupValue ignores it while
        /// _allGroups is checked.
        /// </summary>
        private ComboBox _groupBox;
        /// <summary>
        /// When checked, GroupValue is "" and the whole resource\entity folder is listed.
        /// </summary>
        private CheckBox _allGroups;
        private Label _lblRoot;
        private Label _countLabel;

        private Button _bQuestion;
        private Button _bSaveRoot;
        private Button _bNewDir;
        private Button _bRefresh;

        #endregion

        #region 列表与图标

        /// <summary>
        /// Virtual-mode ListView: it keeps no Items of its own and asks OnRetrieveItem for each row
        /// by index into _visible.
        /// </summary>
        private ListView _list;
        /// <summary>
        /// Slot 0 always holds a blank bitmap, so image index 0 means "no icon" to IconIndexFor and
        /// SetShowIcons.
        /// </summary>
        private ImageList _icons;
        /// <summary>
        /// Decides whether SmallImageList is attached and whether rows get an ImageIndex; it
        /// changes only through SetShowIcons.
        /// </summary>
        private bool _iconsOn;

        #endregion

        #region 右键菜单与按钮条

        private ContextMenuStrip _menu;
        /// <summary>
        /// UpdateButtons sets Enabled on these menu items and copies that state to the strip button
        /// that runs the same action; the list's F2 and Delete keys also check _mRename and
        /// _mDelete.
        /// </summary>
        private ToolStripMenuItem _mEditDef, _mEditMdl, _mLocate, _mRoot, _mCopyName, _mRename,
            _mPack, _mPackAll, _mInstall, _mReinforce, _mRedefine, _mDelete, _mRefresh, _mCompat,
            _mSettings, _mPsd, _mShowHide, _mTestA, _mTestB;
        /// <summary>
        /// Strip buttons created by ActionButton; their order in the strip is the order of the
        /// ActionButton calls in BuildUi.
        /// </summary>
        private Button _bEditDef, _bEditMdl, _bLocate, _bRoot, _bCopyName, _bRename, _bPack, _bPackAll, _bInstall,
            _bRedefine, _bReinforce, _bCompat, _bDelete, _bSettings;

        private ToolTip _tips;

        #endregion

        #region 列表排序状态

        /// <summary>
        /// Index into the list columns (2 = modified); BuildUi replaces this default with the saved
        /// ModelSortCol and ModelSortAsc.
        /// </summary>
        private int _sortCol = 2;      // 初始按修改时间
        private bool _sortAsc = false; // 最新修改的在最上面
        /// <summary>
        /// FillList sorts _visible only while this is true; nothing in the class sets it false, so
        /// every rebuild sorts.
        /// </summary>
        private bool _userSorted = true;

        /// <summary>
        /// Full scan result for the current ModDir and group; _visible is the filtered and sorted
        /// subset that the list shows.
        /// </summary>
        private List<ModelEntry> _models = new List<ModelEntry>();
        private List<ModelEntry> _visible = new List<ModelEntry>();
        /// <summary>
        /// "ModDir|group" of the last scan, compared ignoring case; a matching key lets
        /// ReloadModels skip the scan unless forced.
        /// </summary>
        private string _modelsKey = "";
        /// <summary>
        /// Icon file path to ImageList index; a path whose bitmap failed to load is stored as 0, so
        /// it is not loaded again.
        /// </summary>
        private readonly Dictionary<string, int> _iconIndex = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Icon path resolved per entry, "" when ModelArt.FindIcon finds none; cleared on every
        /// FillList and on SetShowIcons.
        /// </summary>
        private readonly Dictionary<ModelEntry, string> _iconPaths = new Dictionary<ModelEntry, string>();
        /// <summary>
        /// Row cache per entry, so scrolling back does not rebuild rows; FillList and SetShowIcons
        /// clear it.
        /// </summary>
        private readonly Dictionary<ModelEntry, ListViewItem> _items = new Dictionary<ModelEntry, ListViewItem>();

        #endregion

        // 分组缓存：模型根目录下的「\子目录」名单只随 ModDir 变化，不必每次重扫。
        private List<string> _groups = new List<string>();
        /// <summary>
        /// ModDir that _groups was built for; setting it to "" makes the next SyncGroupBox rescan
        /// the group folders.
        /// </summary>
        private string _groupsKey = "";

        #region 子页签容器

        /// <summary>
        /// Seven pages in fixed order: 0 mounts, 1 inventory, 2 gun, 3 related ammo, 4 tank, 5 INC,
        /// 6 texture; EnsureSub, FeedSub, ApplyTexts and OnSubTabChanged all rely on these indices.
        /// </summary>
        private TabControl _cats;
        /// <summary>
        /// Each tab control stays null until EnsureSub first builds its page, so every use is
        /// null-checked; only _mounts is built during BuildUi.
        /// </summary>
        private MountsTabControl _mounts;
        private InventoryTabControl _inventory;
        private GunTabControl _gun;
        private RelatedAmmoTabControl _related;
        private TankTabControl _tank;
        private IncTabControl _inc;
        private TextureTabControl _texture;

        #endregion

        #region 列表搜索

        private TextBox _searchBox;
        private Button _bSearch;
        /// <summary>
        /// Filter actually applied by FillList; it changes only in ApplySearch, not while the user
        /// types.
        /// </summary>
        private string _search = "";

        #endregion

        /// <summary>
        /// Set while code itself changes the group combo or checkbox, so their handlers skip
        /// SaveRoot and cannot start a nested refresh.
        /// </summary>
        private bool _fillingGroups;
        /// <summary>
        /// Set during LoadTabs so a tab that triggers a reload while being fed does not re-enter
        /// LoadTabs.
        /// </summary>
        private bool _syncingTabs;

        /// <summary>选中模型或分组改变时触发（供契约面板加载定义）</summary>
        public event EventHandler SelectionChanged;

        // 最近一次交给子页签的模型，供延迟建好的子页签补填
        private TortaNor.Core.ModelEntry _tabModel;

        /// <summary>初次启动建子页签控件所用毫秒，单独计入启动日志。</summary>
        private int _dbgMountMs;

        public ModelPage(MainContext ctx)
        {
            // _ctx must be assigned before BuildUi, which reads its settings and passes it to the
            // tab controls.
            _ctx = ctx;
            // Build and text times are measured with TickCount and logged together with
            // _dbgMountMs, which BuildUi fills in.
            int t0 = Environment.TickCount;
            BuildUi();
            int t1 = Environment.TickCount;
            ApplyTexts();
            Logger.Info("startup: 模型页 建控件 " + (t1 - t0) + "ms（挂载表 " + _dbgMountMs + "ms）, 文案 "
                + (Environment.TickCount - t1) + "ms");

            // 语言变化与上下文变化时刷新本页
            TortaNor.Core.Loc.Changed += OnLocChanged;
            // Loc.Changed is a static event and would keep this control reachable, so Dispose
            // removes both handlers.
            _ctx.Changed += OnCtxChanged;
        }

        private void OnLocChanged(object sender, EventArgs e)
        {
            // Relabels, then refreshes without forcing; the key in ReloadModels normally matches,
            // so no rescan takes place.
            ApplyTexts();
            RefreshView(false);
        }

        private void OnCtxChanged(object sender, EventArgs e)
        {
            // Refills the group box before the refresh; ReloadModels rescans only if ModDir or the
            // group changed.
            SyncGroupBox();
            RefreshView(false);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Runs only on explicit disposal, matching the two subscriptions made in the
                // constructor.
                TortaNor.Core.Loc.Changed -= OnLocChanged;
                _ctx.Changed -= OnCtxChanged;
            }
            base.Dispose(disposing);
        }

        #region 输入器访问器

        /// <summary>页头输入器框类型为 ComboBox，但允许任意输入</summary>
        private string GroupValue
        {
            // Spaces are trimmed first, then backslashes, so a typed "  \armor\ " becomes "armor";
            // an unchecked box with empty text also gives "".
            get { return _allGroups != null && _allGroups.Checked ? "" : (_groupBox == null ? "" : _groupBox.Text.Trim().Trim('\\')); }
        }

        /// <summary>当前列表在查看的目录</summary>
        public string BaseDirectory
        {
            get
            {
                // With no mod directory the result is "", which OpenRoot and RedefineDef treat as
                // having no folder.
                string dir = _ctx.ModDir; if (dir.Length == 0) return "";
                string group = GroupValue;
                // With group "armor" this gives <mod>\resource\entity\armor; with no group it
                // stops at resource\entity.
                string root = Path.Combine(dir, "resource\\entity");
                return group.Length == 0 ? root : Path.Combine(root, group);
            }
        }

        /// <summary>当前选中的模型（已排序视图中的那一条）</summary>
        public ModelEntry SelectedModel
        {
            get
            {
                // MultiSelect is off, so the first selected index is the only one; it is
                // range-checked against _visible so a stale index returns null instead of
                // throwing.
                if (_list == null || _list.SelectedIndices.Count == 0) return null;
                int index = _list.SelectedIndices[0];
                return index < 0 || index >= _visible.Count ? null : _visible[index];
            }
        }

        /// <summary>当前可见模型名（按列表顺序，去重）。</summary>
        public System.Collections.Generic.List<string> VisibleModelNames()
        {
            // Names keep display order; null entries and empty names are skipped, and a name
            // shared by several folders appears once, at its first row (List.Contains compares
            // case-sensitively).
            System.Collections.Generic.List<string> r = new System.Collections.Generic.List<string>();
            for (int i = 0; i < _visible.Count; i++)
            {
                ModelEntry m = _visible[i];
                if (m == null || m.Name.Length == 0) continue;
                if (!r.Contains(m.Name)) r.Add(m.Name);
            }
            return r;
        }

        /// <summary>当前分组。「全部分组」复选框勾中时是空串，不反映框里旧值。</summary>
        public string CurrentGroup
        {
            // Same value as GroupValue, so the "" returned while all groups are checked does not
            // show the box's old text.
            get { return GroupValue; }
        }

        /// <summary>切到指定子页签（截图用）</summary>
        public void SelectSubTabForSnapshot(int index)
        {
            // Out-of-range indices are ignored; setting SelectedIndex fires the tab handler, which
            // builds the page and may collapse the list.
            if (_cats == null || index < 0 || index >= _cats.TabPages.Count) return;
            _cats.SelectedIndex = index;
        }

        /// <summary>按名称选中列表中的模型（截图用）</summary>
        public void SelectModelForSnapshot(string name)
        {
            // Matches names ignoring case within the current filtered view only; the first match
            // wins, and a name not shown leaves the selection unchanged.
            if (_list == null || string.IsNullOrEmpty(name)) return;
            for (int i = 0; i < _visible.Count; i++)
            {
                ModelEntry m = _visible[i];
                if (m != null && string.Equals(m.Name, name, StringComparison.OrdinalIgnoreCase))
                {
                    // Clearing and adding the index raises SelectedIndexChanged, so
                    // OnListSelection fills the tabs just as a click would.
                    _list.SelectedIndices.Clear();
                    _list.SelectedIndices.Add(i);
                    _list.EnsureVisible(i);
                    return;
                }
            }
        }

        #endregion

        #region 构建界面

        private void BuildUi()
        {
            // Layout is suspended while about forty controls are created and is resumed once after
            // the last is added.
            this.SuspendLayout();
            this.Dock = DockStyle.Fill;
            this.Padding = new Padding(4, 2, 4, 4);

            // Row 0 auto-sizes to the header flow panel; row 1 takes the rest of the height for
            // the split.
            _root = new TableLayoutPanel();
            _root.Dock = DockStyle.Fill;
            _root.ColumnCount = 1;
            _root.RowCount = 2;
            _root.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            _root.RowStyles.Add(new RowStyle(SizeType.Percent, 100));

            _tips = new ToolTip();
            _tips.AutoPopDelay = 12000;
            _tips.InitialDelay = 420;
            _tips.ReshowDelay = 120;

            // ---- 1. 页头输入器 ----
            FlowLayoutPanel top = new FlowLayoutPanel();
            // WrapContents lets the header controls move to a second line on narrow windows
            // instead of being clipped.
            top.Dock = DockStyle.Fill;
            top.AutoSize = true;
            top.WrapContents = true;

            // Most header and strip texts start empty and are filled by ApplyTexts, which also
            // runs again on every language change.
            _lblRoot = UiKit.Label("");

            _groupBox = new ThemedComboBox();
            // DropDown style lets the user type a group that is not in the list; pressing Enter or
            // picking an item saves it through OnGroupChanged.
            _groupBox.DropDownStyle = ComboBoxStyle.DropDown;
            _groupBox.Width = 130;
            _groupBox.SelectedIndexChanged += delegate { OnGroupChanged(); };
            _groupBox.KeyDown += delegate(object s, KeyEventArgs e) { if (e.KeyCode == Keys.Return) OnGroupChanged(); };

            _allGroups = new System.Windows.Forms.CheckBox();
            _allGroups.AutoSize = true;
            _allGroups.Margin = new Padding(4, 6, 2, 2);
            _allGroups.CheckedChanged += delegate { OnAllGroupsChanged(); };

            _bQuestion = CompactButton(UiKit.Button("?"));
            _bQuestion.Width = 24;
            _bQuestion.Click += delegate
            {
                System.Windows.Forms.MessageBox.Show(this, Loc.T("hint.modelRoot"), Loc.T("app.title"),
                    System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
            };

            _bSaveRoot = CompactButton(UiKit.Button(""));
            _bSaveRoot.Click += delegate { SaveRoot(); };

            _bNewDir = CompactButton(UiKit.Button(""));
            _bNewDir.Click += delegate { NewGroup(); };

            _bRefresh = CompactButton(UiKit.Button(""));
            // Clearing _groupsKey makes SyncGroupBox rescan the group folders, and RefreshView()
            // forces the model rescan as well.
            _bRefresh.Click += delegate { _groupsKey = ""; RefreshView(); };

            _countLabel = UiKit.Label("");
            _countLabel.AutoSize = true;
            _countLabel.Margin = new Padding(6, 6, 2, 2);

            top.Controls.Add(_lblRoot);
            top.Controls.Add(_groupBox);
            top.Controls.Add(_allGroups);
            top.Controls.Add(_bQuestion);
            top.Controls.Add(_bSaveRoot);
            top.Controls.Add(_bNewDir);
            _root.Controls.Add(top, 0, 0);

            // ---- 2. 上方：列表 + 按钮条 ----
            _listHost = new TableLayoutPanel();
            // _listHost is typed as Panel but built as a TableLayoutPanel: row 0 holds the list at
            // 100%, row 1 the auto-sized button strip.
            _listHost.Dock = DockStyle.Fill;
            var host = (TableLayoutPanel)_listHost;
            host.ColumnCount = 1;
            host.RowCount = 2;
            host.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
            host.RowStyles.Add(new RowStyle(SizeType.AutoSize));

            // The search box and its button go into the header flow panel after the group
            // controls, followed by refresh and the count label.
            _searchBox = UiKit.TextBox("", false);
            _searchBox.Width = 110;
            _searchBox.KeyDown += delegate(object s, KeyEventArgs e) { if (e.KeyCode == Keys.Return) ApplySearch(); };
            _bSearch = CompactButton(UiKit.Button(""));
            _bSearch.Click += delegate { ApplySearch(); };
            _bSearch.Margin = new Padding(6, 3, 1, 3);
            // 搜索按钮左侧留 6px 与输入框隔开
            _bRefresh.Margin = new Padding(3, 3, 3, 3);
            top.Controls.Add(_searchBox);
            top.Controls.Add(_bSearch);
            top.Controls.Add(_bRefresh);
            top.Controls.Add(_countLabel);

            _list = new ListView();
            _list.Dock = DockStyle.Fill;
            _list.View = View.Details;
            _list.FullRowSelect = true;
            _list.HideSelection = false;
            _list.MultiSelect = false;
            _list.GridLines = true;
            // In virtual mode the list needs RetrieveVirtualItem and VirtualListSize; FillList
            // sets the size once _visible is final.
            _list.VirtualMode = true;
            _list.RetrieveVirtualItem += OnRetrieveItem;
            _list.SelectedIndexChanged += delegate { OnListSelection(); };
            _list.DoubleClick += delegate { OnListDoubleClick(); };
            _list.KeyDown += delegate(object s, KeyEventArgs e)
            {
                // Enter follows the double-click path; F2 and Delete check the menu items'
                // Enabled, so keys obey the same rules as the menu, and every handled key sets
                // Handled.
                if (e.KeyCode == Keys.Return) { OnListDoubleClick(); e.Handled = true; }
                else if (e.KeyCode == Keys.F2) { if (_mRename.Enabled) RenameOrCopy(false); e.Handled = true; }
                else if (e.KeyCode == Keys.Delete) { if (_mDelete.Enabled) DeleteModel(); e.Handled = true; }
            };
            _list.MouseDown += delegate(object s, MouseEventArgs e)
            {
                // A right-click selects and focuses the row under the pointer, so the context menu
                // acts on that row.
                if (e.Button != MouseButtons.Right) return;
                ListViewItem it = _list.GetItemAt(e.X, e.Y);
                if (it != null) { it.Selected = true; it.Focused = true; }
            };
            _list.ColumnClick += delegate(object s, ColumnClickEventArgs e) { OnColumnClick(e.Column); };

            // Column indices matter: OnRetrieveItem adds sub-items in this order, and
            // OnColumnClick and the comparer use 2, 3, 4 and 7; columns 0, 5 and 6 have width 0.
            _list.Columns.Add("", 0);    // 图标
            _list.Columns.Add("", 236);  // 模型
            _list.Columns.Add("", 124);  // 最近修改
            _list.Columns.Add("", 176);  // 目录
            _list.Columns.Add("", 124);  // 创建
            _list.Columns.Add("", 0);    // 分组（隐藏，供搜索）
            _list.Columns.Add("", 0);    // type 列：占住列号，宽度恒为 0
            _list.Columns.Add("", 74);   // 大小
            // DisplayIndex moves only the on-screen position; size remains column 7 for sub-items
            // and sorting.
            _list.Columns[7].DisplayIndex = 3;  // 大小移到「目录」之后
            _icons = new ImageList();
            _icons.ImageSize = new Size(40, 40);
            _icons.ColorDepth = ColorDepth.Depth32Bit;
            // The placeholder means an entry without an icon can still use a valid ImageIndex of
            // 0.
            _icons.Images.Add(new Bitmap(40, 40)); // 0 号是空白占位
            // The icon setting is read once here; later changes come through OpenSettings, which
            // calls SetShowIcons.
            _iconsOn = _ctx != null && _ctx.Settings != null && _ctx.Settings.ShowModelIcons;
            if (_ctx != null && _ctx.Settings != null)
            {
                _sortCol = _ctx.Settings.ModelSortCol;
                _sortAsc = _ctx.Settings.ModelSortAsc;
            }
            if (_iconsOn) _list.SmallImageList = _icons;
            // DoubleBuffered is a protected Control property, so it is set through reflection; if
            // that fails, the list just stays unbuffered.
            EnableDoubleBuffer(_list);
            UiKit.StyleList(_list);
            _menu = BuildMenu();
            _list.ContextMenuStrip = _menu;
            host.Controls.Add(_list, 0, 0);

            FlowLayoutPanel ops = new FlowLayoutPanel();
            ops.Dock = DockStyle.Fill;
            ops.AutoSize = true;
            ops.WrapContents = true;
            ops.Padding = new Padding(0, 2, 0, 0);

            _bEditDef = ActionButton(ops, delegate { EditDef(); });
            _bEditMdl = ActionButton(ops, delegate { EditMdl(); });
            _bLocate = ActionButton(ops, delegate { Locate(); });
            _bRoot = ActionButton(ops, delegate { OpenRoot(); });
            _bCopyName = ActionButton(ops, delegate { RenameOrCopy(true); });
            _bRename = ActionButton(ops, delegate { RenameOrCopy(false); });
            _bPack = ActionButton(ops, delegate { PackMod(); });
            _bPackAll = ActionButton(ops, delegate { PackAllModels(); });
            _bInstall = ActionButton(ops, delegate { InstallPackage(); });
            _bRedefine = ActionButton(ops, delegate { RedefineDef(); });
            _bReinforce = ActionButton(ops, delegate { ReinforceModel(); });
            _bCompat = ActionButton(ops, delegate { CheckCompat(); });
            _bDelete = ActionButton(ops, delegate { DeleteModel(); });
            _bSettings = ActionButton(ops, delegate { OpenSettings(); });
            host.Controls.Add(ops, 0, 1);

            _split = new SplitContainer();
            _split.Dock = DockStyle.Fill;
            _split.Orientation = Orientation.Horizontal;
            _split.SplitterWidth = 6;
            _split.Panel1MinSize = 40;
            _split.Panel2MinSize = 40;
            // 较大的最小尺寸等首次拿到真实高度时再设，避免构造时就把分隔条锁死；此后拉窗自由。
            _split.SizeChanged += delegate
            {
                // Runs once the split is at least 320 pixels high; the "sized" Tag stops later
                // resizes from resetting the user's splitter. At height 600: bottom = 600-120-6 =
                // 474 and 55% = 330, so the distance is 330.
                if (_split.Height < 320 || _split.Tag != null) return;
                _split.Tag = "sized";
                try
                {
                    _split.Panel1MinSize = 120;
                    _split.Panel2MinSize = 120;
                    int bottom = _split.Height - _split.Panel2MinSize - _split.SplitterWidth;
                    _split.SplitterDistance = Math.Max(120, Math.Min((int)(_split.Height * 0.55), bottom));
                }
                catch { }
            };
            host.Dock = DockStyle.Fill;
            _split.Panel1.Controls.Add(host);
            _root.Controls.Add(_split, 0, 1);

            // ---- 3. 下方：分类子页签 ----
            _cats = new ThemedTabControl();
            // Multiline wraps the seven tab headers onto extra rows instead of adding scroll
            // arrows.
            _cats.Dock = DockStyle.Fill;
            _cats.Multiline = true;

            // ---- 子页签挂载 ----
            // 先建空壳、首次点到才装控件，减少初启时同时挂载多个子页签的时间。
            AddEmptyTab(); // 0 挂载映射
            // Pages are added empty and filled by EnsureSub on first selection; the order here
            // fixes the indices used everywhere else.
            AddEmptyTab(); // 1 库存
            AddEmptyTab(); // 2 枪
            AddEmptyTab(); // 3 子弹
            AddEmptyTab(); // 4 坦克
            AddEmptyTab(); // 5 INC
            AddEmptyTab(); // 6 贴图
            int s0 = Environment.TickCount;
            // Only the mounts page is built now, and its build time is recorded in _dbgMountMs for
            // the startup log.
            EnsureSub(0); // 挂载是默认首屏页，需要立即可用
            // EnsureSub runs first, so the page exists before OnSubTabChanged decides whether to
            // collapse the list.
            _cats.SelectedIndexChanged += delegate { EnsureSub(_cats.SelectedIndex); OnSubTabChanged(); };
            UiKit.StyleTabs(_cats);
            _split.Panel2.Controls.Add(_cats);
            _dbgMountMs = Environment.TickCount - s0;

            this.Controls.Add(_root);
            this.ResumeLayout();
            // At startup nothing is selected, so every action that needs a model begins disabled.
            UpdateButtons();
        }

        private void AddEmptyTab()
        {
            TabPage tp = new TabPage();
            tp.Padding = new Padding(2);
            tp.BackColor = Theme.Bg;
            _cats.TabPages.Add(tp);
        }

        private void EnsureSub(int index)
        {
            // Each case returns early when its control already exists, so the method is cheap to
            // call on every tab switch.
            if (index < 0 || index >= _cats.TabPages.Count) return;
            TabPage tp = _cats.TabPages[index];
            Control c = null;
            switch (index)
            {
            case 0: if (_mounts != null) return;
                _mounts = new MountsTabControl(_ctx);
                // A mount choice on the mounts page re-feeds the gun and ammo pages with the
                // current model and the new mount.
                _mounts.MountChanged += delegate { SyncMountTabs(); };
                c = _mounts; break;
            case 1: if (_inventory != null) return;
                _inventory = new InventoryTabControl(_ctx); c = _inventory; break;
            case 2: if (_gun != null) return;
                _gun = new GunTabControl(_ctx); c = _gun; break;
            case 3: if (_related != null) return;
                _related = new RelatedAmmoTabControl(_ctx); c = _related; break;
            case 4: if (_tank != null) return;
                _tank = new TankTabControl(_ctx); c = _tank; break;
            case 5: if (_inc != null) return;
                _inc = new IncTabControl(_ctx); c = _inc; break;
            case 6: if (_texture != null) return;
                _texture = new TextureTabControl(_ctx); c = _texture; break;
            }
            // c stays null only for an index with no case.
            if (c == null) return;
            c.Dock = DockStyle.Fill;
            // The new control fills its page; gun and ammo then take (model, mount) through
            // SyncMountTabs, and the others get the last model from _tabModel, so a page built
            // late catches up.
            tp.Controls.Add(c);
            // 枪 / 子弹页跟随挂载页当前选中的挂点
            if (index == 2 || index == 3) SyncMountTabs();
            // 其他子页签补填最近一次的模型
            else if (_tabModel != null) FeedSub(index, _tabModel);
        }

        private void FeedSub(int index, TortaNor.Core.ModelEntry m)
        {
            // Indices 2 and 3 have no case because those pages take a mount through SyncMountTabs;
            // pages not built yet are skipped.
            switch (index)
            {
            case 0: if (_mounts != null) _mounts.SetModel(m); break;
            case 1: if (_inventory != null) _inventory.SetModel(m); break;
            case 4: if (_tank != null) _tank.SetModel(m); break;
            case 5: if (_inc != null) _inc.SetModel(m); break;
            case 6: if (_texture != null) _texture.SetModel(m); break;
            }
        }

        // ---- 右键菜单 ----
        private ContextMenuStrip BuildMenu()
        {
            // Item texts come from ApplyTexts; the field order and separators here set the menu
            // layout.
            ContextMenuStrip m = new ContextMenuStrip();
            m.ShowImageMargin = false;

            _mEditDef = MenuItem(m, delegate { EditDef(); });
            _mEditMdl = MenuItem(m, delegate { EditMdl(); });
            m.Items.Add(new ToolStripSeparator());

            _mLocate = MenuItem(m, delegate { Locate(); });
            _mRoot = MenuItem(m, delegate { OpenRoot(); });
            m.Items.Add(new ToolStripSeparator());

            _mCopyName = MenuItem(m, delegate { RenameOrCopy(true); });
            _mRename = MenuItem(m, delegate { RenameOrCopy(false); });
            m.Items.Add(new ToolStripSeparator());

            _mReinforce = MenuItem(m, delegate { ReinforceModel(); });
            _mCompat = MenuItem(m, delegate { CheckCompat(); });
            _mRedefine = MenuItem(m, delegate { RedefineDef(); });

            _mPsd = MenuItem(m, delegate { GenerateIconPsd(); });
            _mTestA = MenuItem(m, delegate { InsertTestMission(false); });
            _mTestB = MenuItem(m, delegate { InsertTestMission(true); });
            m.Items.Add(new ToolStripSeparator());

            _mPack = MenuItem(m, delegate { PackMod(); });
            _mPackAll = MenuItem(m, delegate { PackAllModels(); });
            _mInstall = MenuItem(m, delegate { InstallPackage(); });
            _mDelete = MenuItem(m, delegate { DeleteModel(); });
            m.Items.Add(new ToolStripSeparator());

            _mRefresh = MenuItem(m, delegate { _groupsKey = ""; RefreshView(); });
            _mSettings = MenuItem(m, delegate { OpenSettings(); });
            // ToggleSidePanel may be null, in which case the item does nothing, although
            // UpdateButtons always leaves it enabled.
            _mShowHide = MenuItem(m, delegate { if (_ctx.ToggleSidePanel != null) _ctx.ToggleSidePanel(); });
            return m;
        }

        private static ToolStripMenuItem MenuItem(ContextMenuStrip m, EventHandler handler)
        {
            ToolStripMenuItem it = new ToolStripMenuItem();
            // Each item gets one click handler and is appended in call order, so the order of
            // MenuItem calls sets the menu order.
            it.Click += handler;
            m.Items.Add(it);
            return it;
        }

        private static Button CompactButton(Button b)
        {
            // Tighter padding than UiKit's default, so the header row stays one line at normal
            // widths.
            b.Padding = new Padding(5, 2, 5, 2);
            b.Margin = new Padding(1, 3, 1, 3);
            return b;
        }

        private static Button ActionButton(FlowLayoutPanel host, EventHandler handler)
        {
            // The button is added to the strip on creation, so strip order follows the order of
            // the calls.
            Button b = UiKit.Button("");
            b.Padding = new Padding(4, 2, 4, 2);
            b.Margin = new Padding(1, 3, 1, 3);
            b.Click += handler;
            host.Controls.Add(b);
            return b;
        }

        /// <summary>按钮显示短名，完整说明进 tooltip 与无障碍名。</summary>
        private void SetCompact(Button b, string shortKey, string fullKey)
        {
            // Null buttons are ignored; every "&" is removed from the full text so a mnemonic
            // marker does not show in the tooltip or accessible name.
            if (b == null) return;
            b.Text = Loc.T(shortKey);
            string full = Loc.T(fullKey).Replace("&", "");
            b.AccessibleName = full;
            if (_tips != null) _tips.SetToolTip(b, full);
        }

        private static string FormatSize(long bytes)
        {
            // Zero or negative sizes show blank; 1536 bytes shows "1.5 KB" and 5242880 shows "5
            // MB", since "0.#" drops a trailing zero. The decimal separator follows the current
            // culture.
            if (bytes <= 0) return "";
            if (bytes < 1024) return bytes.ToString() + " B";
            if (bytes < 1048576) return (bytes / 1024.0).ToString("0.#") + " KB";
            return (bytes / 1048576.0).ToString("0.#") + " MB";
        }

        private static void EnableDoubleBuffer(Control c)
        {
            try
            {
                var p = typeof(Control).GetProperty("DoubleBuffered", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
                if (p != null) p.SetValue(c, true, null);
            }
            catch { /* 取不到了就罢了 */ }
        }

        /// <summary>点选列头排序。大小是估算串，按字符串点会像 "999 KB" 排到最前，所以单独按字节数排。</summary>
        private void OnColumnClick(int column)
        {
            // Clicking the same column flips direction and a new column starts ascending; the
            // choice is saved to settings at once.
            if (column == 0 || column == 5 || column == 6) return;   // 图标列、分组列、type 列（恒为 0）
            if (_sortCol == column) _sortAsc = !_sortAsc;
            else { _sortCol = column; _sortAsc = true; }
            _userSorted = true;
            if (_ctx != null && _ctx.Settings != null)
            {
                _ctx.Settings.ModelSortCol = _sortCol;
                _ctx.Settings.ModelSortAsc = _sortAsc;
                _ctx.Settings.Save();
            }
            UiWatch.Handle watch = UiWatch.Start("点列头排序（" + _visible.Count + " 行）");
            // The selection is recorded by relative path before the sort, because sorting moves
            // entries to new indices.
            string keep = SelectedModel == null ? "" : SelectedModel.Relative;
            _visible.Sort(new ModelEntryComparer(_sortCol, _sortAsc));
            // Rows in _items are cached per entry, not per index, so after the sort a repaint is
            // enough and the rows stay correct.
            _list.Invalidate();
            // If the kept path is gone, Reselect falls back to the first row.
            Reselect(keep);
            watch.Stop();
        }

        // 选中第 4 页（坦克）时收起上方列表，给子页签更多空间；切到其他页再展开。
        private void OnSubTabChanged()
        {
            // Only the tank page (index 4) collapses the list; the flag is set only when it
            // differs, so the layout is not redone needlessly.
            if (_split == null || _cats == null) return;
            bool wantCollapse = _cats.SelectedIndex == 4;
            if (_split.Panel1Collapsed != wantCollapse) _split.Panel1Collapsed = wantCollapse;
        }

        #endregion

        #region 文案（切换语言时调用）

        private void ApplyTexts()
        {
            // The full label text goes into the tooltip and the combo's Tag, while the label
            // itself shows the short "c." form.
            string rootText = Loc.T("label.modelRoot");
            _lblRoot.Text = Loc.T("label.c.modelRoot");
            _groupBox.Tag = rootText;
            if (_tips != null) _tips.SetToolTip(_lblRoot, rootText);

            _bQuestion.Text = "?";
            _bSaveRoot.Text = Loc.T("btn.save");
            _bNewDir.Text = Loc.T("btn.newDir");
            _bRefresh.Text = Loc.T("btn.refresh");
            _bRefresh.AccessibleName = Loc.T("btn.refresh");

            _list.Columns[0].Text = "";
            _list.Columns[1].Text = Loc.T("col.model");
            _list.Columns[2].Text = Loc.T("col.modified");
            _list.Columns[3].Text = Loc.T("col.directory");
            _list.Columns[4].Text = Loc.T("col.created");
            _list.Columns[5].Text = Loc.T("col.group");
            _list.Columns[6].Text = Loc.T("col.type");
            _list.Columns[7].Text = Loc.T("col.size");
            // Rebuilt here too because the count is part of a localized template.
            if (_countLabel != null) _countLabel.Text = Loc.T("model.total", _visible.Count.ToString());
            _allGroups.Text = Loc.T("chk.c.allGroups");
            _allGroups.AccessibleName = Loc.T("chk.allGroups");
            if (_tips != null) _tips.SetToolTip(_allGroups, Loc.T("chk.allGroups"));

            _mEditDef.Text = Loc.T("btn.editDef");
            _mEditMdl.Text = Loc.T("btn.editMdl");
            _mLocate.Text = Loc.T("btn.locate");
            _mRoot.Text = Loc.T("btn.rootDir");
            _mCopyName.Text = Loc.T("btn.copyName");
            _mRename.Text = Loc.T("btn.rename");
            _mPack.Text = Loc.T("btn.pack");
            _mPackAll.Text = Loc.T("btn.packAll");
            _mInstall.Text = Loc.T("btn.install");
            _mDelete.Text = Loc.T("btn.deleteModel");
            _mReinforce.Text = Loc.T("btn.reinforce");
            _mCompat.Text = Loc.T("btn.compatCheck");
            _mRedefine.Text = Loc.T("btn.redefineDef");
            _mRefresh.Text = Loc.T("btn.refresh");

            SetCompact(_bEditDef, "btn.c.editDef", "btn.editDef");
            SetCompact(_bEditMdl, "btn.c.editMdl", "btn.editMdl");
            SetCompact(_bLocate, "btn.c.locate", "btn.locate");
            SetCompact(_bRoot, "btn.c.rootDir", "btn.rootDir");
            SetCompact(_bCopyName, "btn.c.copyName", "btn.copyName");
            SetCompact(_bRename, "btn.c.rename", "btn.rename");
            SetCompact(_bPack, "btn.c.pack", "btn.pack");
            SetCompact(_bPackAll, "btn.c.packAll", "btn.packAll");
            SetCompact(_bInstall, "btn.c.install", "btn.install");
            SetCompact(_bRedefine, "btn.c.redefineDef", "btn.redefineDef");
            SetCompact(_bReinforce, "btn.c.reinforce", "btn.reinforce");
            SetCompact(_bCompat, "btn.c.compatCheck", "btn.compatCheck");
            SetCompact(_bDelete, "btn.c.deleteModel", "btn.deleteModel");
            SetCompact(_bSettings, "btn.c.settings", "btn.settings");
            _mSettings.Text = Loc.T("btn.settings");
            _mPsd.Text = Loc.T("menu.psd");
            _mTestA.Text = Loc.T("menu.testMissionA");
            _mTestB.Text = Loc.T("menu.testMissionB");
            _mShowHide.Text = Loc.T("menu.showHide");
            // These strings only display the shortcut; the keys themselves are handled in the
            // list's KeyDown.
            _mEditDef.ShortcutKeyDisplayString = "Enter";
            _mRename.ShortcutKeyDisplayString = "F2";
            _mDelete.ShortcutKeyDisplayString = "Del";
            _bSearch.Text = Loc.T("btn.search");
            _searchBox.Tag = Loc.T("btn.search");

            // Tab texts are set only when all seven pages exist, matching the fixed order built in
            // BuildUi.
            if (_cats != null && _cats.TabPages.Count == 7)
            {
                _cats.TabPages[0].Text = Loc.T("subtab.weapon");
                _cats.TabPages[1].Text = Loc.T("subtab.ammo");
                _cats.TabPages[2].Text = Loc.T("subtab.gun");
                _cats.TabPages[3].Text = Loc.T("subtab.shell");
                _cats.TabPages[4].Text = Loc.T("subtab.tank");
                _cats.TabPages[5].Text = Loc.T("subtab.inc");
                _cats.TabPages[6].Text = Loc.T("subtab.texture");
            }
        }

        #endregion

        #region 数据

        private void SyncGroupBox()
        {
            if (_groupBox == null) return;
            // Every control change below runs with _fillingGroups set, so OnGroupChanged and
            // OnAllGroupsChanged do not save and refresh again.
            _fillingGroups = true;
            try
            {
                // An empty saved subdir means "all groups", the same meaning SaveRoot gives an
                // empty GroupValue.
                string saved = _ctx.Settings == null ? "" : _ctx.Settings.ModelSubdir;
                bool all = saved.Length == 0;
                _groupBox.Items.Clear();
                // 分组名单只随 ModDir 变；日常的刷新（切语言、窗口重激活）不再每次重扫整个目录树。
                if (!string.Equals(_ctx.ModDir, _groupsKey, StringComparison.OrdinalIgnoreCase))
                {
                    // The group list is rebuilt only when ModDir differs from _groupsKey, ignoring
                    // case; with an empty ModDir it is empty.
                    _groupsKey = _ctx.ModDir;
                    _groups = _ctx.ModDir.Length == 0 ? new List<string>()
                        : ModelTools.ListGroups(_ctx.ModDir);
                }
                List<string> groups = _groups;
                for (int i = 0; i < groups.Count; i++) _groupBox.Items.Add(groups[i]);
                // "All groups" disables the combo, so GroupValue's "" and the greyed box agree.
                _allGroups.Checked = all;
                _groupBox.Enabled = !all;
                if (all)
                {
                    _groupBox.SelectedIndex = -1;
                    _groupBox.Text = "";
                }
                else if (groups.Count > 0)
                {
                    // A saved name matches ignoring case; with no match the first listed group is
                    // selected, and settings are not rewritten here.
                    int hit = groups.FindIndex(delegate(string s) { return string.Equals(s, saved, StringComparison.OrdinalIgnoreCase); });
                    _groupBox.SelectedIndex = hit >= 0 ? hit : 0;
                }
                else
                {
                    // With no group folders, the saved name goes back into the editable text so
                    // GroupValue still returns it.
                    _groupBox.Text = saved;
                }
            }
            finally { _fillingGroups = false; }
        }

        private void OnGroupChanged()
        {
            // Only user-driven changes reach SaveRoot.
            if (_fillingGroups) return;
            SaveRoot();
        }

        private void OnAllGroupsChanged()
        {
            if (_fillingGroups) return;
            _groupBox.Enabled = !_allGroups.Checked;
            // Unchecking with empty text picks the first group, otherwise GroupValue would still
            // be "" and keep listing every group.
            if (!_allGroups.Checked && _groupBox.Text.Trim().Length == 0 && _groupBox.Items.Count > 0)
                _groupBox.SelectedIndex = 0;
            SaveRoot();
        }

        private void ApplySearch()
        {
            // Reading the box here means the filter changes only on Enter or the search button.
            _search = _searchBox.Text.Trim();
            // The scan key is unchanged, so this normally keeps _models; FillList then filters
            // with the new text and keeps the current selection.
            ReloadModels(false); // 只改过滤条件，数据没变
            FillList(SelectedModel == null ? "" : SelectedModel.Relative);
        }

        private void SaveRoot()
        {
            if (_ctx.Settings != null)
            {
                // Stores "" for all groups, which SyncGroupBox reads back as a checked box.
                _ctx.Settings.ModelSubdir = GroupValue;
                _ctx.Settings.Save();
            }
            _ctx.Status(Loc.T("msg.rootSaved"));
            // An unforced refresh still rescans when the new group changes the key in
            // ReloadModels.
            RefreshView(false);
        }

        private void NewGroup()
        {
            // Nothing happens without a mod directory, and a blank name or one made only of
            // backslashes is dropped.
            if (_ctx.ModDir.Length == 0) return;
            string name = UiKit.Prompt(this, Loc.T("btn.newDir"), Loc.T("msg.newDirName"), "");
            if (string.IsNullOrEmpty(name)) return;
            name = name.Trim().Trim('\\');
            if (name.Length == 0) return;
            // The new folder goes directly under resource\entity, the same root BaseDirectory
            // uses.
            string path = Path.Combine(Path.Combine(_ctx.ModDir, "resource\\entity"), name);
            try
            {
                Directory.CreateDirectory(path);
                // The group cache is cleared so the next SyncGroupBox scan includes the new
                // folder.
                _groupsKey = "";
                // The controls are set with _fillingGroups raised so their handlers do not save;
                // settings are written directly below.
                _fillingGroups = true;
                _allGroups.Checked = false;
                _groupBox.Enabled = true;
                _groupBox.Text = name;
                _fillingGroups = false;
                if (_ctx.Settings != null)
                {
                    _ctx.Settings.ModelSubdir = name;
                    _ctx.Settings.Save();
                }
                _ctx.Status(Loc.T("msg.newDirDone", name));
                // The forced refresh rereads the saved subdir and selects the new folder once the
                // group scan returns it.
                RefreshView();
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(this, ex.Message, Loc.T("app.title"),
                    System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
            }
        }

        /// <summary>目录扫描可能跑几百 ms：显式的刷新要带上 force</summary>
        public void RefreshView() { RefreshView(true); }

        public void RefreshView(bool force)
        {
            // The selection is kept by relative path so it survives a rescan that rebuilds every
            // entry.
            string keep = SelectedModel == null ? "" : SelectedModel.Relative;
            // The group box must be synced first, because GroupValue is part of the key
            // ReloadModels checks.
            SyncGroupBox();
            ReloadModels(force);
            FillList(keep);
        }

        /// <summary>扫 mod 的模型目录，可能上千文件。
        /// 凡是不改 mod 目录的动作（仅重筛选、切语言、窗口重激活）都不该重扫。</summary>
        private void ReloadModels(bool force)
        {
            // All groups gives a key ending in "|", so switching between one group and all groups
            // always rescans.
            string key = _ctx.ModDir + "|" + GroupValue;
            if (!force && _models != null && string.Equals(key, _modelsKey, StringComparison.OrdinalIgnoreCase)) return;
            _modelsKey = key;
            _models = _ctx.ModDir.Length == 0
                ? new List<ModelEntry>()
                : ModelTools.ListModels(_ctx.ModDir, GroupValue, "");
            // A null scan result becomes an empty list, so FillList can always read _models.Count.
            if (_models == null) _models = new List<ModelEntry>();
        }

        private void FillList(string keep)
        {
            UiWatch.Handle watch = UiWatch.Start("模型列表重建（" + _models.Count + " 台）");
            _list.BeginUpdate();
            try
            {
                // 整列表按需取行；内容只保存「当前页的搜索结果 + 排序索引」
                _items.Clear();
                // Both caches are per entry; they are cleared because a rescan creates new entries
                // and the old ones would never be hit again.
                _iconPaths.Clear();
                _visible = new List<ModelEntry>(_models.Count);
                string search = _search;
                for (int i = 0; i < _models.Count; i++)
                {
                    ModelEntry m = _models[i];
                    if (m == null) continue;
                    // Only the name is searched, as a substring ignoring case: "t34" keeps
                    // "T34_85"; empty search keeps every non-null entry.
                    if (search.Length > 0 && m.Name.IndexOf(search, StringComparison.OrdinalIgnoreCase) < 0) continue;
                    _visible.Add(m);
                }
                if (_userSorted) _visible.Sort(new ModelEntryComparer(_sortCol, _sortAsc));
                // Set after _visible is final so the indices OnRetrieveItem receives line up with
                // it.
                _list.VirtualListSize = _visible.Count;
            }
            finally
            {
                _list.EndUpdate();
                watch.Stop();
            }
            // Reselect runs after EndUpdate; when it selects a row, SelectedIndexChanged runs
            // OnListSelection and fills the tabs.
            Reselect(keep);

            if (_countLabel != null) _countLabel.Text = Loc.T("model.total", _visible.Count.ToString());
            UpdateButtons();
            // 列表里没有选中项时 SelectedIndexChanged 不会触发，子页签要在这里清空一次；
            // 有选中项时 Reselect 已经触发 OnListSelection 填过，不再重复读取。
            if (_list.SelectedIndices.Count == 0) LoadTabs(null);
            // Raised on every rebuild, on top of any raise from OnListSelection, so a listener can
            // see the same selection twice.
            RaiseSelection();
        }

        private void Reselect(string keep)
        {
            int index = -1;
            // Searches by relative path ignoring case; when nothing matches, the first row is
            // selected, and an empty list ends with no selection.
            if (!string.IsNullOrEmpty(keep))
                for (int i = 0; i < _visible.Count; i++)
                    if (string.Equals(_visible[i].Relative, keep, StringComparison.OrdinalIgnoreCase)) { index = i; break; }
            if (index < 0 && _visible.Count > 0) index = 0;

            _list.SelectedIndices.Clear();
            if (index >= 0)
            {
                _list.SelectedIndices.Add(index);
                // Scrolls the kept row into view, so the selection remains visible after
                // re-sorting or filtering.
                _list.EnsureVisible(index);
            }
        }

        private void OnRetrieveItem(object sender, RetrieveVirtualItemEventArgs e)
        {
            // An index outside _visible gets an empty item, since the list needs a non-null item
            // for every requested index.
            ModelEntry m = e.ItemIndex >= 0 && e.ItemIndex < _visible.Count ? _visible[e.ItemIndex] : null;
            if (m == null)
            {
                e.Item = new ListViewItem("");
                return;
            }
            ListViewItem cached;
            if (_items.TryGetValue(m, out cached) && cached != null)
            {
                e.Item = cached;
                return;
            }
            // The item text is SortKey in the zero-width column 0; the sub-items follow the column
            // order set in BuildUi.
            ListViewItem item = new ListViewItem(m.SortKey.ToString());
            item.SubItems.Add(m.Name);
            item.SubItems.Add(m.Modified.ToString("yyyy-MM-dd HH:mm:ss"));
            // A category gets a trailing backslash, so "tank" shows as "tank\"; an empty category
            // stays blank.
            item.SubItems.Add(m.Category.Length == 0 ? "" : m.Category + "\\");
            item.SubItems.Add(m.Created.ToString("yyyy-MM-dd HH:mm:ss"));
            item.SubItems.Add(m.Group);
            item.SubItems.Add("");   // 占位：type 列恒为空，但不能省，否则后面的大小列会错位一格。
            item.SubItems.Add(FormatSize(m.Size));
            item.Tag = m;
            // Name holds the relative path, the same key Reselect uses to find a row.
            item.Name = m.Relative;
            // Icons load only when a row is first requested, so only rows scrolled into view cost
            // a file read.
            if (_iconsOn) item.ImageIndex = IconIndexFor(m);
            _items[m] = item;
            e.Item = item;
        }

        /// <summary>查图标（有就返回图像列表里的序号）。图标路径和序号都缓存，同一张图只加载一次。</summary>
        private int IconIndexFor(ModelEntry m)
        {
            // The first cache skips repeat FindIcon lookups; an empty path means no icon and
            // returns placeholder 0.
            string path;
            if (!_iconPaths.TryGetValue(m, out path)) { path = ModelArt.FindIcon(m); _iconPaths[m] = path ?? ""; }
            if (path.Length == 0) return 0;
            int index;
            if (_iconIndex.TryGetValue(path, out index)) return index;
            // A failed load is stored as 0 so the same file is not tried again.
            Bitmap bmp = ModelArt.LoadIcon(path);
            if (bmp == null) { _iconIndex[path] = 0; return 0; }
            // The path is the image key, and the new image is last, so its index is Count - 1.
            _icons.Images.Add(path, bmp);
            index = _icons.Images.Count - 1;
            _iconIndex[path] = index;
            return index;
        }

        public void SetShowIcons(bool on)
        {
            // A repeat call with the same value changes nothing, so OpenSettings can call it after
            // every dialog.
            if (_icons == null || _iconsOn == on) return;
            _iconsOn = on;
            _iconIndex.Clear();
            _iconPaths.Clear();
            _items.Clear();
            // All caches and ModelArt's cache are cleared, and every image except placeholder 0 is
            // removed, so rows rebuild with or without icons.
            ModelArt.ClearCache();
            while (_icons.Images.Count > 1) _icons.Images.RemoveAt(_icons.Images.Count - 1);
            _list.SmallImageList = on ? _icons : null;
            // Setting the size to 0 and back makes the list request every row again instead of
            // reusing cached rows.
            int count = _list.VirtualListSize;
            _list.VirtualListSize = 0;
            _list.VirtualListSize = count;
            _list.Invalidate();
        }

        private void OnListSelection()
        {
            // Tab errors are logged with the model's path and not shown; SelectionChanged is still
            // raised afterwards.
            UiWatch.Handle watch = UiWatch.Start("选中一台模型 → 填全部子页签");
            try
            {
                UpdateButtons();
                try { LoadTabs(SelectedModel); }
                catch (Exception ex)
                {
                    var m = SelectedModel;
                    Logger.Error("填子页签失败: " + (m == null ? "(no model)" : m.Relative), ex);
                }
                RaiseSelection();
            }
            finally { watch.Stop(); }
        }

        /// <summary>审计用：与用户点选走同一条链，把原本只有点击触发的串联收成一个可调用的入口。
        /// <paramref name="sidePanelFeed"/> 非空时，连侧部面板的喂值也一起填。</summary>
        public void AuditSelect(TortaNor.Core.ModelEntry m,
                                System.Action<TortaNor.Core.ModelEntry> sidePanelFeed)
        {
            // Runs the tab part of a selection without changing the list selection or raising
            // SelectionChanged; the side panel is fed only when a callback is given.
            UpdateButtons();
            LoadTabs(m);
            if (sidePanelFeed != null) sidePanelFeed(m);
        }

        /// <summary>把当前模型交给各子页签</summary>
        private void LoadTabs(TortaNor.Core.ModelEntry m)
        {
            // 防止嵌套重入
            if (_syncingTabs) return;
            // Keeping _tabModel lets pages built later receive the same model; a null model clears
            // the pages that are built.
            _syncingTabs = true;
            try
            {
                // ---- 子页签填值 ----
                _tabModel = m;
                FeedSub(0, m);                          // 挂载映射
                FeedSub(1, m);                          // 库存
                FeedSub(4, m);                          // 坦克
                FeedSub(5, m);                          // INC
                FeedSub(6, m);                          // 贴图
                // Runs after the mounts page has the new model, so it reads that page's current
                // SelectedMount.
                SyncMountTabs();                        // 枪 / 子弹
            }
            finally { _syncingTabs = false; }
        }

        /// <summary>枪 / 子弹页按当前模型与所选挂载点重读。</summary>
        private void SyncMountTabs()
        {
            // Uses _tabModel, not the list selection, so an AuditSelect model also reaches the gun
            // and ammo pages.
            TortaNor.Core.ModelEntry m = _tabModel;
            TortaNor.Core.WeaponMount mount = _mounts == null ? null : _mounts.SelectedMount;
            if (_gun != null) _gun.SetMount(m, mount);
            if (_related != null) _related.SetMount(m, mount);
        }

        private void RaiseSelection()
        {
            // Exceptions thrown by listeners are logged with the selected model's path, so a
            // failing listener cannot break the refresh that raised the event.
            if (SelectionChanged == null) return;
            try { SelectionChanged(this, EventArgs.Empty); }
            catch (Exception ex)
            {
                var m = SelectedModel;
                Logger.Error("读取模型失败: " + (m == null ? "(no model)" : m.Relative), ex);
            }
        }

        private void UpdateButtons()
        {
            // "has" means a mod folder is set and "sel" means a row is selected; each menu item
            // below combines them with game and dev-mode flags.
            bool has = _ctx.ModDir.Length > 0;
            ModelEntry m = SelectedModel;
            bool sel = m != null;
            _bSaveRoot.Enabled = has;
            _bNewDir.Enabled = has;
            _mEditDef.Enabled = sel;
            // Here the MDL path only needs to be non-empty; EditMdl checks again that the file
            // exists.
            _mEditMdl.Enabled = sel && m.MdlPath.Length > 0;
            _mLocate.Enabled = sel;
            _mRoot.Enabled = sel;
            _mCopyName.Enabled = sel;
            _mRename.Enabled = sel;
            _mPack.Enabled = has && sel;
            // Packing all needs at least one visible row, not a selection.
            _mPackAll.Enabled = has && _visible != null && _visible.Count > 0;
            _mInstall.Enabled = _ctx.HasGame;
            _mDelete.Enabled = has && sel;
            _mReinforce.Enabled = has && sel;
            _mCompat.Enabled = sel && _ctx.HasGame;
            // Redefine works on BaseDirectory, so it needs dev mode and a mod folder but no
            // selected model.
            _mRedefine.Enabled = has && _ctx.DevMode;
            _mPsd.Enabled = has && sel;
            _mTestA.Enabled = has && sel;
            _mTestB.Enabled = has && sel;
            _mRefresh.Enabled = has;
            _bRefresh.Enabled = has;
            // Each strip button copies its menu item, so the two always agree.
            _bEditDef.Enabled = _mEditDef.Enabled;
            _bEditMdl.Enabled = _mEditMdl.Enabled;
            _bLocate.Enabled = _mLocate.Enabled;
            _bRoot.Enabled = _mRoot.Enabled;
            _bCopyName.Enabled = _mCopyName.Enabled;
            _bRename.Enabled = _mRename.Enabled;
            _bPack.Enabled = _mPack.Enabled;
            _bPackAll.Enabled = _mPackAll.Enabled;
            _bInstall.Enabled = _mInstall.Enabled;
            _bRedefine.Enabled = _mRedefine.Enabled;
            _bReinforce.Enabled = _mReinforce.Enabled;
            _bCompat.Enabled = _mCompat.Enabled;
            _bDelete.Enabled = _mDelete.Enabled;
            _bSettings.Enabled = true;
            _mSettings.Enabled = true;
            _mShowHide.Enabled = true;
        }

        private void OnListDoubleClick()
        {
            ModelEntry m = SelectedModel;
            if (m == null) return;
            // Outside copy mode, double-click and Enter open the definition file.
            if (!_ctx.CopyMode) { EditDef(); return; }
            bool wrote = EditorHandoff.Write(m.Name, m.Folder);
            // Launch is tried only if the handoff was written; on failure the status shows the
            // path that was expected.
            bool launched = wrote && EditorHandoff.Launch();
            _ctx.Status(launched ? Loc.T("msg.handoffDone", m.Name) : Loc.T("msg.handoffMissing", EditorHandoff.PlayerPath()));
        }

        private void GenerateIconPsd()
        {
            ModelEntry m = SelectedModel;
            if (m == null || _ctx.ModDir.Length == 0) return;
            // The measure cache is cleared before each dialog, and the dialog gets a list holding
            // only the selected name.
            IconTemplate.ClearMeasureCache();
            List<string> names = new List<string>();
            names.Add(m.Name);
            string engine = GameProfile.For(_ctx.Game).Engine;
            using (IconPsdForm dialog = new IconPsdForm(_ctx.ModDir, _ctx.GameDir, engine, names))
            {
                dialog.ShowDialog(this);
            }
        }

        #endregion

        #region 模型文件动作

        private void EditDef()
        {
            ModelEntry m = SelectedModel;
            if (m == null) return;
            TextEditorForm.Edit(this, m.DefPath);
            // A forced rescan follows the editor call, since the edit may change what the scan
            // reports.
            RefreshView();
        }

        private void EditMdl()
        {
            ModelEntry m = SelectedModel;
            if (m == null) return;
            // A missing or empty MDL path shows a notice; otherwise the file opens outside the
            // program when .mdl is not a text extension or the content looks binary.
            if (m.MdlPath.Length == 0 || !File.Exists(m.MdlPath))
            {
                System.Windows.Forms.MessageBox.Show(this, Loc.T("msg.mdlMissing"), Loc.T("app.title"),
                    System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
                return;
            }
            // 文本格式就内嵌编辑，二进制文件交给外部程序打开。
            if (!ModEditor.IsTextExt(".mdl") || ModEditor.LooksBinary(m.MdlPath)) GameLauncher.OpenFile(m.MdlPath);
            else TextEditorForm.Edit(this, m.MdlPath);
        }

        private void Locate()
        {
            ModelEntry m = SelectedModel;
            if (m != null) UiKit.Reveal(m.DefPath);
        }

        private void OpenRoot()
        {
            ModelEntry m = SelectedModel;
            // With nothing selected this opens the listed directory, which is "" when no mod
            // folder is set.
            string folder = m != null ? m.Folder : BaseDirectory;
            if (!GameLauncher.OpenFolder(folder))
                System.Windows.Forms.MessageBox.Show(this, Loc.T("msg.gameDirNotFound", folder), Loc.T("app.title"),
                    System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
        }

        private void RenameOrCopy(bool copy)
        {
            ModelEntry m = SelectedModel;
            if (m == null) return;
            string title = copy ? Loc.T("msg.copyNameTitle") : Loc.T("msg.renameTitle");
            // The prompt starts with the current name; cancel or an empty answer stops here.
            string input = UiKit.Prompt(this, title, Loc.T("msg.newBaseName"), m.Name);
            if (string.IsNullOrEmpty(input)) return;
            input = input.Trim();
            string reason;
            if (!ModelRename.ValidateName(input, out reason))
            {
                // The "variant" reason has its own message; every other failure gets the generic
                // bad-name text.
                Warn(Loc.T(reason == "variant" ? "msg.renameVariant" : "msg.renameBadName"));
                return;
            }
            // A new name equal to the old one ignoring case is refused before any plan is built.
            if (string.Equals(input, m.Name, StringComparison.OrdinalIgnoreCase))
            {
                Warn(Loc.T("msg.renameSame"));
                return;
            }
            string err;
            // A null plan reports its reason through ReasonText; when the name also exists in the
            // game's official packs, that warning replaces the usual summary question.
            ModelRename.RenamePlan plan = ModelRename.Build(_ctx.ModDir, m.Folder, m.Name, input, copy, out err);
            if (plan == null) { Warn(ReasonText(err)); return; }
            // 与官方包里的名字重名时单独警告
            if (_ctx.HasGame && ModelRename.ExistsInOfficialPaks(_ctx.GameDir, input))
            {
                DialogResult go = System.Windows.Forms.MessageBox.Show(this,
                    Loc.T("msg.renameOfficial", input), Loc.T("app.title"),
                    System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Warning);
                if (go != DialogResult.Yes) return;
            }
            else
            {
                string verb = Loc.T(copy ? "btn.c.copyName" : "btn.c.rename");
                DialogResult go = System.Windows.Forms.MessageBox.Show(this,
                    Loc.T("msg.renameSummary", verb,
                        (plan.Directories + plan.Files).ToString(), plan.TextFiles.Count.ToString()),
                    Loc.T("app.title"), System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question);
                if (go != DialogResult.Yes) return;
            }
            try
            {
                // Apply errors are shown as raw messages; on success a forced refresh shows the
                // renamed or copied model.
                ModelRename.Apply(plan);
                _ctx.Status(copy ? Loc.T("msg.copyNameDone", input) : Loc.T("msg.renameDone", input));
                RefreshView();
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(this, ex.Message, Loc.T("app.title"),
                    System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
            }
        }

        private void Warn(string text)
        {
            System.Windows.Forms.MessageBox.Show(this, text, Loc.T("app.title"),
                System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
        }

        private string ReasonText(string err)
        {
            // Empty and "same" both map to the same-name message.
            if (string.IsNullOrEmpty(err)) return Loc.T("msg.renameSame");
            if (err == "same") return Loc.T("msg.renameSame");
            // "exists:" is seven characters, so "exists:abc" reports "abc".
            if (err.StartsWith("exists:", StringComparison.Ordinal)) return Loc.T("msg.renameExists", err.Substring(7));
            return err;  // IO 原因（只读 / 被占用）本就分不出语言
        }

        private void PackMod()
        {
            if (_ctx.ModDir.Length == 0) return;
            ModelEntry m = SelectedModel;
            if (m == null)
            {
                System.Windows.Forms.MessageBox.Show(this, Loc.T("msg.packNoSelection"), Loc.T("app.title"),
                    System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
                return;
            }
            string desktop = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
            // The default name is the model name plus the package extension, on the desktop.
            string defaultPath = Path.Combine(desktop, m.Name + ".mow_quanolia");
            using (SaveFileDialog dlg = new SaveFileDialog())
            {
                dlg.Title = Loc.T("msg.packModelTitle");
                dlg.Filter = Loc.T("pack.modelFilter");
                dlg.FileName = Path.GetFileName(defaultPath);
                dlg.InitialDirectory = desktop;
                dlg.OverwritePrompt = true;
                if (dlg.ShowDialog(this) != DialogResult.OK) return;

                // The saved preference picks the default button: Yes when compression was last
                // chosen, No otherwise.
                bool savedAnswer = _ctx.Settings != null && _ctx.Settings.CompressOnPack;
                DialogResult ask = System.Windows.Forms.MessageBox.Show(this, Loc.T("ask.packCompress"), Loc.T("msg.packModelTitle"),
                    System.Windows.Forms.MessageBoxButtons.YesNoCancel, System.Windows.Forms.MessageBoxIcon.Question,
                    savedAnswer ? System.Windows.Forms.MessageBoxDefaultButton.Button1 : System.Windows.Forms.MessageBoxDefaultButton.Button2);
                if (ask == DialogResult.Cancel) return; // 取消发生在真正打包之前，返回时也不会生成任何文件
                bool compress = ask == DialogResult.Yes;
                // Settings are written only when the answer differs from the saved choice.
                if (_ctx.Settings != null && compress != savedAnswer)
                {
                    _ctx.Settings.CompressOnPack = compress;
                    _ctx.Settings.Save();
                }
                string outPath = dlg.FileName;
                ModelPackResult result;
                try
                {
                    result = ProgressDialog.Run(this, Loc.T("busy.packing", m.Name), false,
                        delegate(ProgressDialog p)
                        {
                            // The packager reports progress as a text key and a name, which are
                            // localized into the dialog message.
                            return ModelPackager.Save(_ctx.ModDir, m, _ctx.GameDir, outPath, m.Name, compress,
                                delegate(string key, string name) { p.Message = Loc.T(key, name); });
                        });
                }
                catch (Exception ex)
                {
                    // Failures are logged with the model name and shown, and the summary below is
                    // skipped.
                    Logger.Error("pack model failed: " + m.Name, ex);
                    System.Windows.Forms.MessageBox.Show(this, Loc.T("msg.packModelFailed", ex.Message), Loc.T("app.title"),
                        System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                    return;
                }
                _ctx.Status(Loc.T("msg.packModelSummary",
                    result.Guns.ToString(), result.Shells.ToString(), result.AmmoFiles.ToString(),
                    result.Sounds.ToString(), result.TrailerFiles.ToString()));
                // The same counts go to the status bar and the success dialog, in the same order.
                string msg = Loc.T("msg.packSuccessBody", result.ModelName, result.OutputPath) + "\r\n"
                    + Loc.T("msg.packModelSummary", result.Guns.ToString(), result.Shells.ToString(),
                        result.AmmoFiles.ToString(), result.Sounds.ToString(), result.TrailerFiles.ToString());
                System.Windows.Forms.MessageBox.Show(this, msg,
                    Loc.T("msg.packSuccess"), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
            }
        }

        private void PackAllModels()
        {
            if (_ctx.ModDir.Length == 0) return;
            // Takes the current filtered and sorted view, so an active search limits what gets
            // packed.
            List<ModelEntry> models = VisibleModels();
            if (models.Count == 0)
            {
                System.Windows.Forms.MessageBox.Show(this, Loc.T("msg.packBatchNone"), Loc.T("app.title"),
                    System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
                return;
            }
            // 导出目录只选一次，而不是每个模型各弹一次「另存为」。
            string folder;
            using (FolderBrowserDialog dlg = new FolderBrowserDialog())
            {
                dlg.Description = Loc.T("pack.batchHint", models.Count.ToString());
                dlg.ShowNewFolderButton = true;
                // The browser starts at the saved export folder only when that folder still
                // exists.
                if (_ctx.Settings != null && _ctx.Settings.ExportDirectory.Length > 0 && Directory.Exists(_ctx.Settings.ExportDirectory))
                    dlg.SelectedPath = _ctx.Settings.ExportDirectory;
                if (dlg.ShowDialog(this) != DialogResult.OK) return;
                folder = dlg.SelectedPath;
            }

            string modDir = _ctx.ModDir;
            // GameDir may be null and is passed on as "". The batch uses the saved compression
            // choice and does not ask.
            string gameDir = _ctx.GameDir ?? "";
            // 批量不再逐个询问，沿用设置里的压缩选择。
            bool compress = _ctx.Settings != null && _ctx.Settings.CompressOnPack;

            ModelPackBatch.Report report = ProgressDialog.Run(this, Loc.T("btn.packAll"), true,
                delegate(ProgressDialog p)
                {
                    // The cancel callback polls the progress dialog, so a cancel stops the batch
                    // between models.
                    return ModelPackBatch.Run(modDir, models, folder, compress, gameDir,
                        () => p.CancelRequested,
                        delegate(string name, int done, int total)
                        {
                            // For example the third of ten models shows "... (3/10)".
                            p.Message = Loc.T("busy.packing", name) + "  (" + done + "/" + total + ")";
                        });
                });

            // Items holds only the models attempted, so after a cancel it can be fewer than
            // report.Total.
            int attempted = report.Items.Count;
            StringBuilder detail = new StringBuilder();
            detail.Append(Loc.T("msg.packBatchDone", report.Succeeded.ToString(), report.Failed.ToString(), report.Folder));
            if (report.Cancelled) detail.Append("\r\n").Append(Loc.T("msg.packBatchCancelled", attempted.ToString(), report.Total.ToString()));
            for (int i = 0; i < report.Items.Count; i++)
            {
                TortaNor.Core.ModelPackBatch.Item it = report.Items[i];
                // Each failed model adds its own line with its error.
                if (!it.Ok) detail.Append("\r\n  ! ").Append(it.Model).Append(" — ").Append(it.Error);
            }

            // Explorer opens the export folder only when at least one package was written, and
            // launch errors are ignored.
            _ctx.Status(Loc.T("msg.packBatchDoneShort", report.Succeeded.ToString(), report.Failed.ToString()));
            System.Windows.Forms.MessageBox.Show(this, detail.ToString(), Loc.T("btn.packAll"),
                System.Windows.Forms.MessageBoxButtons.OK,
                report.Failed > 0 ? System.Windows.Forms.MessageBoxIcon.Warning : System.Windows.Forms.MessageBoxIcon.Information);

            // 有成功导出的才打开导出目录
            if (report.Succeeded > 0)
                try { Process.Start("explorer.exe", "/select,\"" + report.Folder + "\""); } catch { /* 打不开就算了 */ }
        }

        /// <summary>把当前模型写入测试任务文件（A 槽 0.mi / B 槽 99.mi），原文件会先备份。</summary>
        private void InsertTestMission(bool slotB)
        {
            // Slot A writes 0.mi and slot B writes 99.mi; the menu title key is built from the
            // same A or B suffix.
            if (_ctx.ModDir.Length == 0) return;
            ModelEntry m = SelectedModel;
            if (m == null) return;
            string mi = slotB ? "99.mi" : "0.mi";
            try
            {
                bool backedUp;
                string path = TestMission.Write(_ctx.ModDir, mi, m.Name, 1, out backedUp);
                string msg = Loc.T("msg.testMissionDone", m.Name, path);
                // When the old file was backed up, the message adds the ".bak" path.
                if (backedUp) msg = msg + "\r\n" + Loc.T("msg.testMissionBackedUp", path + ".bak");
                _ctx.Status(Loc.T("msg.testMissionShort", m.Name, mi));
                System.Windows.Forms.MessageBox.Show(this, msg, Loc.T("menu.testMission" + (slotB ? "B" : "A")),
                    System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
            }
            catch (Exception ex)
            {
                Logger.Error("test mission insert failed: " + m.Name, ex);
                System.Windows.Forms.MessageBox.Show(this, ex.Message, Loc.T("app.title"),
                    System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
            }
        }

        public List<ModelEntry> VisibleModels()
        {
            // Returns a new list without null entries, so a later FillList that replaces _visible
            // does not change what the caller holds.
            List<ModelEntry> result = new List<ModelEntry>();
            if (_visible == null) return result;
            for (int i = 0; i < _visible.Count; i++) if (_visible[i] != null) result.Add(_visible[i]);
            return result;
        }

        private void OpenSettings()
        {
            using (SettingsForm dialog = new SettingsForm(_ctx.Settings))
            {
                dialog.ShowDialog(this);
            }
            // Applies the icon setting after the dialog closes; SetShowIcons returns at once when
            // it is unchanged.
            SetShowIcons(_ctx.Settings.ShowModelIcons);
        }

        private void InstallPackage()
        {
            if (!_ctx.HasGame) return;
            using (InstallForm dialog = new InstallForm(_ctx.Settings, _ctx.Game, _ctx.GameDir))
            {
                // The install dialog starts with the group this page is showing.
                dialog.PresetGroup(GroupValue);
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    _ctx.Status(Loc.T("msg.installSuccess"));
                    // A successful install only notifies the context; this list is not refreshed
                    // here.
                    _ctx.NotifyModListChanged();
                }
            }
        }

        private void DeleteModel()
        {
            ModelEntry m = SelectedModel;
            if (m == null || _ctx.ModDir.Length == 0) return;
            // The preview lines are appended to the confirmation, and No is the default button.
            List<string> preview = ModelDeleter.Preview(_ctx.ModDir, m);
            string text = Loc.T("msg.deleteModelConfirm", m.Name);
            if (preview.Count > 0) text = text + "\r\n\r\n" + string.Join("\r\n", preview.ToArray());
            DialogResult go = System.Windows.Forms.MessageBox.Show(this, text, Loc.T("app.title"),
                System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Warning,
                System.Windows.Forms.MessageBoxDefaultButton.Button2);
            if (go != DialogResult.Yes) return;
            DeleteModelReport report;
            string err;
            if (!ModelDeleter.Delete(_ctx.ModDir, _ctx.GameDir, m, out report, out err))
            {
                System.Windows.Forms.MessageBox.Show(this, Loc.T("msg.deleteModelFailed", err), Loc.T("app.title"),
                    System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                return;
            }
            // The status reports how many items were removed, then a forced refresh drops the
            // model from the list.
            _ctx.Status(Loc.T("msg.deleteModelDone", m.Name, report.Removed.Count));
            RefreshView();
        }

        private void ReinforceModel()
        {
            ModelEntry m = SelectedModel;
            if (m == null || _ctx.ModDir.Length == 0) return;
            GameProfile profile = GameProfile.For(_ctx.Game);
            // The game profile decides which of the two reinforcement dialogs opens; both report
            // status through _ctx.Status.
            if (profile.UsesConquestReinforcement)
            {
                using (GohReinforceForm dialog = new GohReinforceForm(_ctx.ModDir, _ctx.GameDir,
                    m.Name, m.Relative, m.Type, m.Name))
                {
                    dialog.StatusSink = _ctx.Status;
                    dialog.ShowDialog(this);
                }
            }
            else
            {
                using (ReinforceForm dialog = new ReinforceForm(_ctx.ModDir, _ctx.GameDir,
                    m.Name, m.Relative, m.Type, m.Type, m.Name))
                {
                    dialog.StatusSink = _ctx.Status;
                    dialog.ShowDialog(this);
                }
            }
            // Buttons are re-evaluated after the dialog closes.
            UpdateButtons();
        }

        private void CheckCompat()
        {
            ModelEntry m = SelectedModel;
            if (m == null || !_ctx.HasGame) return;
            // The wait cursor covers only the analysis; finally restores the default even when
            // Analyze throws.
            this.Cursor = Cursors.WaitCursor;
            CompatReport report;
            try { report = VersionCompat.Analyze(_ctx.ModDir, _ctx.GameDir,
                GameProfile.For(_ctx.Game).Engine, m.DefPath); }
            finally { this.Cursor = Cursors.Default; }
            // The status reports the number of changes found before the report dialog opens.
            _ctx.Status(Loc.T("compat.checkDone", m.Name, report.Changes.Count));
            using (CompatReportForm dialog = new CompatReportForm(report)) dialog.ShowDialog(this);
        }

        private void RedefineDef()
        {
            string folder = BaseDirectory;
            // Returns without a message when the folder is missing, and when listing it fails.
            if (folder.Length == 0 || !Directory.Exists(folder)) return;
            string[] mdls;
            try { mdls = Directory.GetFiles(folder, "*.mdl", SearchOption.AllDirectories); }
            catch { return; }
            List<string> missing = new List<string>();
            // A .mdl counts as missing its definition when no .def with the same base name sits
            // beside it.
            for (int i = 0; i < mdls.Length; i++)
            {
                string def = Path.ChangeExtension(mdls[i], ".def");
                if (!File.Exists(def)) missing.Add(mdls[i]);
            }
            if (missing.Count == 0)
            {
                System.Windows.Forms.MessageBox.Show(this, Loc.T("msg.redefineNone"), Loc.T("app.title"),
                    System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
                return;
            }
            // Only the first missing file gets a definition; the status reports how many were
            // missing in total.
            string path = missing[0];
            string defPath = Path.ChangeExtension(path, ".def");
            try
            {
                // For "hull.mdl" this writes hull.def with a game_entity block whose Extension is
                // "hull.mdl", in ByteUtil.Ansi encoding.
                string data = "{game_entity\r\n\t{Extension \"" + Path.GetFileName(path) + "\"}\r\n}\r\n";
                File.WriteAllText(defPath, data, ByteUtil.Ansi);
                _ctx.Status(Loc.T("msg.redefineDone", Path.GetFileName(defPath), missing.Count));
                // The refresh runs before the editor opens, so the new model is already listed.
                RefreshView();
                TextEditorForm.Edit(this, defPath);
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(this, ex.Message, Loc.T("app.title"),
                    System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Sorts on the column clicked: 2 modified, 3 category, 4 created, 7 size in bytes (not the
        /// displayed text), anything else by name.
        /// </summary>
        private sealed class ModelEntryComparer : IComparer<ModelEntry>
        {
            private readonly int _col;
            private readonly bool _asc;

            public ModelEntryComparer(int col, bool asc)
            {
                _col = col;
                _asc = asc;
            }

            public int Compare(ModelEntry a, ModelEntry b)
            {
                // A null entry compares equal to anything; FillList never puts null entries into
                // _visible.
                if (a == null || b == null) return 0;
                int r;
                switch (_col)
                {
                case 3: r = string.Compare(a.Category, b.Category, StringComparison.CurrentCultureIgnoreCase); break;
                case 4: r = a.Created.CompareTo(b.Created); break;
                case 2: r = a.Modified.CompareTo(b.Modified); break;
                case 7: r = a.Size.CompareTo(b.Size); break;
                default: r = string.Compare(a.Name, b.Name, StringComparison.CurrentCultureIgnoreCase); break;
                }
                // 主键相同就按相对路径断一下，免得顺序跟着读目录的顺序走
                if (r == 0) r = string.Compare(a.Relative, b.Relative, StringComparison.OrdinalIgnoreCase);
                // Ties break on relative path ignoring case, and descending negates the whole
                // result, tie-break included. With column 2 descending, the newer entry compares
                // greater and is negated, so the newest comes first.
                return _asc ? r : -r;
            }
        }

        #endregion
    }
}
