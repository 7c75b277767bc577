/*
 * Runs the model page: a header for picking a group under the mod's resource\entity folder and
 * filtering by name, a virtual-mode ListView of models, a footer of action buttons with a matching
 * right-click menu, and seven detail tabs below a splitter that are built on first use. Models
 * come from a ModIndex snapshot or a forced disk scan into _models. FillList filters them by the
 * search text and sorts them into _visible, and the ListView builds each row on demand from
 * _visible by index. Selecting a row feeds the weapon-mount tab first, then the open tab, then the
 * gun and related-ammo tabs from the chosen mount, and then raises SelectionChanged. Root changes
 * arrive through the context's Changed event and only resync the view; SaveRoot and NewGroup are
 * the only places that write the group back to settings.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using TortaNor.Core;

namespace TortaNor.UI
{
    /// <summary>
    /// Focused, command-oriented model page.
    /// </summary>
    internal sealed class ModelPage : UserControl
    {
        /// <summary>
        /// Shared context that supplies ModDir, GameDir, Settings, the status line and the game
        /// flags. The constructor subscribes to its Changed event and Dispose unsubscribes.
        /// </summary>
        private readonly MainContext _ctx;

        // ---- root ----
        private TableLayoutPanel _root;
        private SplitContainer   _split;
        private Panel            _listHost;
        private ComboBox         _groupBox;
        private CheckBox         _allGroups;
        private Label            _lblRoot, _countLabel;
        private Button           _bQuestion, _bSaveRoot, _bNewDir, _bRefresh;
        private ListView         _list;
        private ImageList        _icons;
        private bool             _iconsOn;
        /// <summary>
        /// Maps an icon file path to its slot in _icons, ignoring case, so models that share an
        /// icon share one image. Slot 0 is the blank bitmap added in BuildUi, and it is also
        /// recorded for icons that failed to load so they are not retried.
        /// </summary>
        private readonly Dictionary<string, int> _iconIndex =
            new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Caches the icon path found for each model. An empty string is stored when
        /// ModelArt.FindIcon finds nothing, so the search runs at most once per model until
        /// FillList or SetShowIcons clears this map.
        /// </summary>
        private readonly Dictionary<ModelEntry, string> _iconPaths = new Dictionary<ModelEntry, string>();
        /// <summary>
        /// Row cache for OnRetrieveItem, keyed by model rather than by row index, so re-sorting
        /// _visible keeps it valid. It must be cleared whenever row contents or icon indices can
        /// change, which FillList and SetShowIcons do.
        /// </summary>
        private readonly Dictionary<ModelEntry, ListViewItem> _items = new Dictionary<ModelEntry, ListViewItem>();

        // ---- right-click menu ----
        private ContextMenuStrip      _menu;
        /// <summary>
        /// The menu items carry the enabled state: UpdateButtons sets these first and copies each
        /// Enabled onto the matching footer button, and the list's F2 and Delete keys check
        /// _mRename and _mDelete before acting.
        /// </summary>
        private ToolStripMenuItem     _mEditDef, _mEditMdl, _mLocate, _mRoot;
        private ToolStripMenuItem     _mCopyName, _mRename;
        private ToolStripMenuItem     _mPack, _mPackAll, _mInstall, _mReinforce, _mRedefine;
        private ToolStripMenuItem     _mDelete, _mRefresh, _mCompat, _mSettings;
        private ToolStripMenuItem     _mPsd, _mShowHide;
        private ToolStripMenuItem     _mTestA, _mTestB;

        // ---- command rail buttons ----
        private Button _bEditDef, _bEditMdl, _bLocate, _bRoot;
        private Button _bCopyName, _bRename;
        private Button _bPack, _bPackAll, _bInstall, _bRedefine, _bReinforce, _bCompat;
        private Button _bDelete, _bSettings;
        private ToolTip _tips;

        // ---- category tabs ----
        private int    _sortCol = 2;
        private bool   _sortAsc;
        /// <summary>
        /// Starts true, so FillList sorts _visible on every rebuild; OnColumnClick sets it true
        /// again.
        /// </summary>
        private bool   _userSorted = true;
        /// <summary>
        /// Tab order is fixed and every index-based switch below relies on it: 0 mounts, 1
        /// inventory, 2 gun, 3 related ammo, 4 tank, 5 inc, 6 texture.
        /// </summary>
        private TabControl _cats;
        private MountsTabControl    _mounts;
        private InventoryTabControl _inventory;
        private GunTabControl       _gun;
        private RelatedAmmoTabControl _related;
        private TankTabControl      _tank;
        private IncTabControl       _inc;
        private TextureTabControl   _texture;
        private TextBox  _searchBox;
        private Button   _bSearch;

        // State -----------------------------------------------------------
        private List<ModelEntry> _models = new List<ModelEntry>();
        /// <summary>
        /// The "ModDir|group" key that _models was built for. ReloadModels compares it ignoring
        /// case to skip rebuilds.
        /// </summary>
        private string           _modelsKey = "";
        private List<ModelEntry> _visible = new List<ModelEntry>();

        /// <summary>
        /// Group names from the last snapshot. _groupsKey holds the ModDir they came from, and
        /// clearing it to an empty string makes SyncGroupBox reload them.
        /// </summary>
        private List<string> _groups = new List<string>();
        private string       _groupsKey = "";
        private string       _search = "";       // 当前搜索框生效值（回车/搜索按钮时才更新）

        /// <summary>
        /// Set while code rewrites the group controls, so OnGroupChanged and OnAllGroupsChanged do
        /// not save settings and refresh in response to programmatic changes.
        /// </summary>
        private bool _fillingGroups;

        /// <summary>
        /// For each tab, the DefPath of the model it was last fed (null for none). OnSubTabChanged
        /// compares against this to skip refilling a tab the user returns to with the same model.
        /// Only the first seven slots are used.
        /// </summary>
        private readonly string[] _subFilledPath = new string[8];

        // True while we are copying tab contents from one selection — so the
        // tab-changed event does not feed subtabs again mid‑sync.
        private bool _syncingTabs;

        // True once _models holds the list for _modelsKey.
        private bool _modelsLoaded;

        /// <summary>
        /// True from StartIndexWait until the timer sees a ready snapshot, so only one background
        /// build and one polling timer run at a time.
        /// </summary>
        private bool             _indexWaiting;
        private System.Windows.Forms.Timer _indexTimer;

        /// <summary>
        /// Milliseconds spent building and mounting the first tab in BuildUi; it only feeds the
        /// startup log line.
        /// </summary>
        private int        _dbgMountMs;
        /// <summary>
        /// The model last passed to LoadTabs, which may be null. Tabs opened later are fed from it
        /// by OnSubTabChanged.
        /// </summary>
        private ModelEntry _tabModel;


        /// <summary>A model became active (or the list is empty again).</summary>
        public event EventHandler SelectionChanged;

        // ---- Localization / context -----------------------------------

        public ModelPage(MainContext ctx)
        {
            // Assigned first because BuildUi reads settings through the context, and ApplyTexts
            // must follow BuildUi since it writes into the controls BuildUi creates.
            _ctx = ctx;
            // The tick counts bracket BuildUi and ApplyTexts separately for the startup timing
            // log.
            int sw = Environment.TickCount;
            BuildUi();
            int bw = Environment.TickCount;
            ApplyTexts();
            Logger.Info("startup: 模型页 建控件 " + (bw - sw) + "ms（挂载表 " + _dbgMountMs + "ms）, 文案 " + (Environment.TickCount - bw) + "ms");
            // The subscriptions come last, so no handler runs against a half-built page; Dispose
            // removes both.
            Loc.Changed += OnLocChanged;
            _ctx.Changed += OnCtxChanged;
        }

        private void OnLocChanged(object sender, EventArgs e)
        {
            ApplyTexts();
            // Passing false lets ReloadModels keep the loaded list when root and group are
            // unchanged, so a language switch only rebuilds the rows and texts.
            RefreshView(false);
        }

        private void OnCtxChanged(object sender, EventArgs e)
        {
            // Root changed elsewhere (or config loaded) — only resync, never persist it here.
            SyncGroupBox();
            // SyncGroupBox reloads groups only when ModDir differs from _groupsKey, and false
            // avoids a disk rescan when the snapshot still matches.
            RefreshView(false);
        }

        protected override void Dispose(bool disposing)
        {
            // Both static-style event sources outlive this control; without unsubscribing they
            // would keep the page alive and call into disposed controls. The timer is stopped
            // before disposal so no Tick arrives afterwards.
            if (disposing)
            {
                Loc.Changed -= OnLocChanged;
                _ctx.Changed -= OnCtxChanged;
                if (_indexTimer != null)
                {
                    _indexTimer.Stop();
                    _indexTimer.Dispose();
                    _indexTimer = null;
                }
            }
            base.Dispose(disposing);
        }

        // ---- Path helpers ---------------------------------------------

        private string GroupValue
        {
            get
            {
                // Empty means "the whole entity folder": it is returned when All groups is checked
                // or before the controls exist. Otherwise the combo text is trimmed of spaces and
                // then backslashes, so "  tanks\ " gives "tanks".
                if (_allGroups != null && _allGroups.Checked) return "";
                return _groupBox == null ? "" : _groupBox.Text.Trim().Trim('\\');
            }
        }

        public string BaseDirectory
        {
            get
            {
                // Empty when no mod folder is set. Otherwise it is ModDir\resource\entity, plus
                // the group when one is chosen; for ModDir "C:\mod" and group "tanks" it gives
                // "C:\mod\resource\entity\tanks".
                string root = _ctx.ModDir;
                if (root.Length == 0)
                    return "";
                string sub = GroupValue;
                string basePath = Path.Combine(root, "resource\\entity");
                return sub.Length == 0 ? basePath : Path.Combine(basePath, sub);
            }
        }

        /// <summary>Currently selected model (null when nothing is selected).</summary>
        public ModelEntry SelectedModel
        {
            get
            {
                // MultiSelect is off, so only the first selected index counts. Because the list is
                // virtual, the index is mapped through _visible, and an index past the end yields
                // null rather than throwing.
                if (_list == null || _list.SelectedIndices.Count == 0)
                    return null;
                int idx = _list.SelectedIndices[0];
                return idx < 0 || idx >= _visible.Count ? null : _visible[idx];
            }
        }

        public List<string> VisibleModelNames()
        {
            // Names come in display order. Empty names are dropped, and repeats are dropped with a
            // case-sensitive check.
            List<string> names = new List<string>();
            for (int i = 0; i < _visible.Count; i++)
            {
                ModelEntry m = _visible[i];
                if (m != null && m.Name.Length > 0 && !names.Contains(m.Name))
                    names.Add(m.Name);
            }
            return names;
        }

        public string CurrentGroup
        {
            get { return GroupValue; }
        }

        public void SelectSubTabForSnapshot(int index)
        {
            // Out-of-range indices are ignored. Setting SelectedIndex fires the tab handler, which
            // builds and feeds the tab just as a click would.
            if (_cats == null || index < 0 || index >= _cats.TabPages.Count)
                return;
            _cats.SelectedIndex = index;
        }

        public void SelectModelForSnapshot(string name)
        {
            // Only the visible rows are searched, with names matched ignoring case. The first
            // match is selected and scrolled into view; with no match the current selection is
            // left alone.
            if (_list == null || String.IsNullOrEmpty(name))
                return;
            for (int i = 0; i < _visible.Count; i++)
            {
                ModelEntry m = _visible[i];
                if (m != null && String.Equals(m.Name, name, StringComparison.OrdinalIgnoreCase))
                {
                    _list.SelectedIndices.Clear();
                    _list.SelectedIndices.Add(i);
                    _list.EnsureVisible(i);
                    return;
                }
            }
        }

        // ==================================================================
        #region Layout

        private void BuildUi()
        {
            // Paired with the ResumeLayout near the end of the inner block, after the tabs are
            // mounted.
            SuspendLayout();
            Dock = DockStyle.Fill;
            Padding = new Padding(4, 2, 4, 4);

            // Vertical: header row, then the list / sub-tab split.
            _root = new TableLayoutPanel();
            _root.Dock = DockStyle.Fill;
            _root.ColumnCount = 1;
            _root.RowCount = 2;
            _root.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            _root.RowStyles.Add(new RowStyle(SizeType.Percent, 100));

            // Delays are in milliseconds. This one ToolTip is reused by SetCompact and ApplyTexts
            // for every button, the root label and the checkbox.
            _tips = new ToolTip();
            _tips.AutoPopDelay = 12000;
            _tips.InitialDelay = 420;
            _tips.ReshowDelay = 120;

            // ---- header: group, search, refresh ----
            TableLayoutPanel header = new TableLayoutPanel();
            header.Dock = DockStyle.Top;
            header.Height = 28;
            header.Margin = new Padding(0);
            header.Padding = new Padding(0);
            // Nine auto-sized columns hold the controls, and the tenth takes 100 percent of the
            // leftover width so the controls stay packed to the left.
            header.ColumnCount = 10;
            header.RowCount = 1;
            header.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            for (int col = 0; col < 9; col++)
                header.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            header.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));

            // Every caption starts empty and ApplyTexts fills it, which also lets a language
            // change relabel the page in place.
            _lblRoot = UiKit.Label("");
            _groupBox = new ThemedComboBox();
            _groupBox.DropDownStyle = ComboBoxStyle.DropDown;
            _groupBox.Width = 130;
            _groupBox.MinimumSize = new Size(120, 0);
            // Picking from the list or pressing Enter both save the group. Typed text without
            // Enter is only picked up when something later reads GroupValue.
            _groupBox.SelectedIndexChanged += delegate { OnGroupChanged(); };
            _groupBox.KeyDown += delegate(object s, KeyEventArgs e)
            {
                if (e.KeyCode == Keys.Return)
                    OnGroupChanged();
            };

            _allGroups = new CheckBox();
            _allGroups.AutoSize = true;
            _allGroups.Margin = new Padding(4, 3, 2, 3);
            _allGroups.CheckedChanged += delegate { OnAllGroupsChanged(); };

            _bQuestion = CompactButton(UiKit.Button("?"));
            _bQuestion.Width = 24;
            _bQuestion.Click += delegate
            {
                MessageBox.Show(this, Loc.T("hint.modelRoot"), Loc.T("app.title"),
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
            };
            _bSaveRoot = CompactButton(UiKit.Button(""));
            _bSaveRoot.Click += delegate { SaveRoot(); };
            _bNewDir = CompactButton(UiKit.Button(""));
            _bNewDir.Click += delegate { NewGroup(); };
            _bRefresh = CompactButton(UiKit.Button(""));
            // Clearing _groupsKey forces the group list to reload, and the parameterless
            // RefreshView forces a disk rescan of the models.
            _bRefresh.Click += delegate { _groupsKey = ""; RefreshView(); };

            _countLabel = UiKit.Label("");
            _countLabel.AutoSize = true;
            _countLabel.Margin = new Padding(6, 6, 2, 2);

            _searchBox = UiKit.TextBox("", false);
            _searchBox.Width = 110;
            _searchBox.MinimumSize = new Size(80, 0);
            // The filter is applied only on Enter or the search button, not on each keystroke,
            // because ApplySearch rebuilds the whole list.
            _searchBox.KeyDown += delegate(object s, KeyEventArgs e)
            {
                if (e.KeyCode == Keys.Return)
                    ApplySearch();
            };
            _bSearch = CompactButton(UiKit.Button(""));
            _bSearch.Click += delegate { ApplySearch(); };
            _bSearch.Margin = new Padding(6, 3, 1, 3);
            _bRefresh.Margin = new Padding(3, 3, 3, 3);

            header.Controls.Add(_lblRoot, 0, 0);
            header.Controls.Add(_groupBox, 1, 0);
            header.Controls.Add(_allGroups, 2, 0);
            header.Controls.Add(_bQuestion, 3, 0);
            header.Controls.Add(_bSaveRoot, 4, 0);
            header.Controls.Add(_bNewDir, 5, 0);
            header.Controls.Add(_searchBox, 6, 0);
            header.Controls.Add(_bSearch, 7, 0);
            header.Controls.Add(_bRefresh, 8, 0);
            _root.Controls.Add(header, 0, 0);

            // Gives every button and checkbox at least 24 pixels of height and sets text boxes and
            // combos to 24, so the header row lines up.
            foreach (Control c in header.Controls)
            {
                Button btn = c as Button;
                CheckBox chk = c as CheckBox;
                if (btn != null)
                {
                    btn.AutoSize = true;
                    btn.MinimumSize = new Size(0, 24);
                }
                else if (chk != null)
                {
                    chk.AutoSize = true;
                    chk.MinimumSize = new Size(0, 24);
                }
                else if (c is TextBox || c is ComboBox)
                    c.Height = 24;
            }

            // ---- model list ----
            _list = new ListView();
            _list.Dock = DockStyle.Fill;
            _list.View = View.Details;
            _list.FullRowSelect = true;
            _list.HideSelection = false;
            _list.MultiSelect = false;
            _list.GridLines = true;
            // In virtual mode no items are ever added; OnRetrieveItem builds each row from
            // _visible when the ListView asks for it.
            _list.VirtualMode = true;
            _list.RetrieveVirtualItem += OnRetrieveItem;
            _list.SelectedIndexChanged += delegate { OnListSelection(); };
            _list.DoubleClick += delegate { OnListDoubleClick(); };
            // Enter acts like a double-click. F2 and Delete check the menu item's Enabled flag, so
            // the keys obey the same rules UpdateButtons sets for the menu.
            _list.KeyDown += delegate(object s, KeyEventArgs e)
            {
                if (e.KeyCode == Keys.Return)
                {
                    OnListDoubleClick();
                    e.Handled = true;
                }
                else if (e.KeyCode == Keys.F2)
                {
                    if (_mRename.Enabled)
                        RenameOrCopy(false);
                    e.Handled = true;
                }
                else if (e.KeyCode == Keys.Delete)
                {
                    if (_mDelete.Enabled)
                        DeleteModel();
                    e.Handled = true;
                }
            };
            // A right-click selects the row under the cursor before the context menu opens, so the
            // menu's actions and the enabled states apply to the clicked row.
            _list.MouseDown += delegate(object s, MouseEventArgs e)
            {
                if (e.Button != MouseButtons.Right)
                    return;
                ListViewItem hit = _list.GetItemAt(e.X, e.Y);
                if (hit != null)
                {
                    hit.Selected = true;
                    hit.Focused = true;
                }
            };
            _list.ColumnClick += delegate(object s, ColumnClickEventArgs e) { OnColumnClick(e.Column); };

            // These indices are fixed by the sub-item order in OnRetrieveItem and the cases in
            // ModelEntryComparer. Column 0 holds the item text (the sort key) and has zero width;
            // group, type and size are hidden the same way.
            _list.Columns.Add("", 0);     // icon
            _list.Columns.Add("", 210);   // model
            _list.Columns.Add("", 124);   // modified
            _list.Columns.Add("", 130);   // directory
            _list.Columns.Add("", 124);   // created
            _list.Columns.Add("", 0);     // group
            _list.Columns.Add("", 0);     // type
            _list.Columns.Add("", 0);     // size
            // DisplayIndex changes only the on-screen order: model, modified, created, directory,
            // size, then the hidden icon, group and type. Code still uses the original indices.
            _list.Columns[1].DisplayIndex = 0;
            _list.Columns[2].DisplayIndex = 1;
            _list.Columns[4].DisplayIndex = 2;
            _list.Columns[3].DisplayIndex = 3;
            _list.Columns[7].DisplayIndex = 4;
            _list.Columns[0].DisplayIndex = 5;
            _list.Columns[5].DisplayIndex = 6;
            _list.Columns[6].DisplayIndex = 7;

            _icons = new ImageList();
            _icons.ImageSize = new Size(40, 40);
            _icons.ColorDepth = ColorDepth.Depth32Bit;
            // Slot 0 is a blank 40×40 image that IconIndexFor returns for models with no icon or
            // an icon that fails to load.
            _icons.Images.Add(new Bitmap(40, 40));
            // The image list is attached only when icons are turned on; SetShowIcons attaches or
            // detaches it later.
            _iconsOn = _ctx != null && _ctx.Settings != null && _ctx.Settings.ShowModelIcons;
            if (_ctx != null && _ctx.Settings != null)
            {
                // The saved sort column and direction are restored before any list is filled.
                _sortCol = _ctx.Settings.ModelSortCol;
                _sortAsc = _ctx.Settings.ModelSortAsc;
            }
            if (_iconsOn)
                _list.SmallImageList = _icons;
            // DoubleBuffered is protected on Control, so it is set through reflection; any failure
            // just leaves the list unbuffered.
            EnableDoubleBuffer(_list);
            UiKit.StyleList(_list);
            // The name column gets the width left over after the modified, created and directory
            // columns, the scrollbar and 4 pixels. For example, 800 − (124 + 124 + 130) − 17 − 4 =
            // 401. BeginInvoke defers this until the resize has settled, widths of 180 or less are
            // not applied, and the catch covers a resize before the handle exists.
            _list.Resize += delegate
            {
                try
                {
                    _list.BeginInvoke((MethodInvoker)delegate
                    {
                        int fixedWidth = _list.Columns[2].Width + _list.Columns[4].Width + _list.Columns[3].Width;
                        int nameWidth = _list.ClientSize.Width - fixedWidth - SystemInformation.VerticalScrollBarWidth - 4;
                        if (nameWidth > 180 && _list.Columns[1].Width != nameWidth)
                        {
                            _list.SuspendLayout();
                            _list.Columns[1].Width = nameWidth;
                            _list.ResumeLayout();
                        }
                    });
                }
                catch { }
            };
            _menu = BuildMenu();
            _list.ContextMenuStrip = _menu;

            // ---- list host: list over a footer of count + action buttons ----
            TableLayoutPanel listHost = new TableLayoutPanel();
            _listHost = listHost;
            listHost.Dock = DockStyle.Fill;
            listHost.ColumnCount = 1;
            listHost.RowCount = 2;
            listHost.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
            listHost.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            listHost.Controls.Add(_list, 0, 0);

            FlowLayoutPanel footer = new FlowLayoutPanel();
            footer.Dock = DockStyle.Fill;
            footer.AutoSize = true;
            // One row with no wrapping; the count label comes first and the buttons follow in the
            // order they are added below.
            footer.WrapContents = false;
            footer.Padding = new Padding(0, 2, 0, 0);
            footer.Margin = new Padding(0);
            _countLabel.AutoSize = true;
            _countLabel.Margin = new Padding(4, 6, 12, 3);
            footer.Controls.Add(_countLabel);
            // ActionButton creates each button with no text and adds it to the footer; ApplyTexts
            // gives each one a short label and a full tooltip.
            _bEditDef = ActionButton(footer, delegate { EditDef(); });
            _bEditMdl = ActionButton(footer, delegate { EditMdl(); });
            _bLocate = ActionButton(footer, delegate { Locate(); });
            _bRoot = ActionButton(footer, delegate { OpenRoot(); });
            _bCopyName = ActionButton(footer, delegate { RenameOrCopy(true); });
            _bRename = ActionButton(footer, delegate { RenameOrCopy(false); });
            _bPack = ActionButton(footer, delegate { PackMod(); });
            _bInstall = ActionButton(footer, delegate { InstallPackage(); });
            _bReinforce = ActionButton(footer, delegate { ReinforceModel(); });
            _bCompat = ActionButton(footer, delegate { CheckCompat(); });
            _bDelete = ActionButton(footer, delegate { DeleteModel(); });
            _bSettings = ActionButton(footer, delegate { OpenSettings(); });
            listHost.Controls.Add(footer, 0, 1);

            // Vertical splitter: list + action buttons on top, sub-tabs below.
            _split = new SplitContainer();
            _split.Dock = DockStyle.Fill;
            _split.Orientation = Orientation.Horizontal;
            _split.SplitterWidth = 6;
            // Both panels start small so the first layout pass can succeed before the control has
            // real height.
            _split.Panel1MinSize = 40;     // 让它先能完成自己的排列
            _split.Panel2MinSize = 40;
            _split.SizeChanged += delegate
            {
                // Runs once, the first time the split is at least 320 tall. It raises both
                // minimums to 120 and places the splitter at 55 percent, but no lower than leaves
                // 120 for the tabs: at height 600 the limit is 600 − 120 − 6 = 474 and 55 percent
                // is 330, so 330 wins. The Tag marks it done so later resizes keep the user's
                // position, and the catch absorbs SplitterDistance exceptions.
                if (_split.Height < 320 || _split.Tag != null)
                    return;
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
            listHost.Dock = DockStyle.Fill;
            _split.Panel1.Controls.Add(_listHost);
            _root.Controls.Add(_split, 0, 1);

            _cats = new ThemedTabControl();
            _cats.Dock = DockStyle.Fill;
            _cats.Multiline = true;
            // ApplyTexts only labels the tabs when there are exactly seven.
            for (int i = 0; i < 7; i++)
                AddEmptyTab();      // header only; 内容到切到这一栏再建（EnsureSub）
            {
                int swTab = Environment.TickCount;
                EnsureSub(0);       // 初始那一栏的内容马上要有，别晚到「选中模型」那一刻才建
                // The handler builds the tab's control before OnSubTabChanged runs, so feeding
                // finds a control in place.
                _cats.SelectedIndexChanged += delegate
                {
                    EnsureSub(_cats.SelectedIndex);
                    OnSubTabChanged();
                };
                UiKit.StyleTabs(_cats);
                _split.Panel2.Controls.Add(_cats);
                _dbgMountMs = Environment.TickCount - swTab;
                Controls.Add(_root);
                ResumeLayout();
                // With the list still empty, this disables every action that needs a selection or
                // a mod folder.
                UpdateButtons();
            }
        }


        private void AddEmptyTab()
        {
            // Only the page shell is created; EnsureSub adds its content control later.
            TabPage p = new TabPage();
            p.Padding = new Padding(2);
            p.BackColor = Theme.Bg;
            _cats.TabPages.Add(p);
        }

        /// <summary>
        /// 子页签第一次被打开时才建。
        /// </summary>
        private void EnsureSub(int index)
        {
            // Each case returns early if its control already exists, so every tab's control is
            // created at most once. Indices outside 0–6 add nothing.
            if (index < 0 || index >= _cats.TabPages.Count) return;
            TabPage page = _cats.TabPages[index];
            Control panel = null;
            switch (index)
            {
                case 0:
                    if (_mounts != null) return;
                    _mounts = new MountsTabControl(_ctx);
                    // Picking another mount re-points the gun and related-ammo tabs at it.
                    _mounts.MountChanged += delegate
                    {
                        SyncMountTabs();
                    };
                    panel = _mounts;
                    break;
                case 1:
                    if (_inventory != null) return;
                    _inventory = new InventoryTabControl(_ctx);
                    panel = _inventory;
                    break;
                case 2:
                    if (_gun != null) return;
                    _gun = new GunTabControl(_ctx);
                    panel = _gun;
                    break;
                case 3:
                    if (_related != null) return;
                    _related = new RelatedAmmoTabControl(_ctx);
                    panel = _related;
                    break;
                case 4:
                    if (_tank != null) return;
                    _tank = new TankTabControl(_ctx);
                    panel = _tank;
                    break;
                case 5:
                    if (_inc != null) return;
                    _inc = new IncTabControl(_ctx);
                    panel = _inc;
                    break;
                case 6:
                    if (_texture != null) return;
                    _texture = new TextureTabControl(_ctx);
                    panel = _texture;
                    break;
            }
            if (panel == null) return;
            panel.Dock = DockStyle.Fill;
            page.Controls.Add(panel);
        }

        private void FeedSub(int index, ModelEntry m)
        {
            // Tabs 2 and 3 are not fed here; they follow the chosen mount through SyncMountTabs.
            // Tabs that are not built yet are skipped.
            switch (index)
            {
                case 0: if (_mounts != null) _mounts.SetModel(m); break;
                case 1: if (_inventory != null) _inventory.SetModel(m); break;
                case 4: if (_tank != null) _tank.SetModel(m); break;
                case 5: if (_inc != null) _inc.SetModel(m); break;
                case 6: if (_texture != null) _texture.SetModel(m); break;
            }
            // Records which model's DefPath this tab was fed with, and the file's write time then
            // (null for none), so OnSubTabChanged can tell whether it is already current.
            if (index >= 0 && index < _subFilledPath.Length)
                _subFilledPath[index] = m == null ? null : FilledKey(m);
        }

        /// <summary>DefPath plus the .def's write time: a save from another tab makes it differ.</summary>
        private static string FilledKey(ModelEntry m)
        {
            return m.DefPath + "|" + File.GetLastWriteTimeUtc(m.DefPath).Ticks;
        }

        private ContextMenuStrip BuildMenu()
        {
            // Items are created without text and ApplyTexts names them; the separators group edit,
            // locate, rename, tools, packing and page commands.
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
            // Show/hide goes through an optional callback on the context; nothing happens if the
            // host has not set one.
            _mShowHide = MenuItem(m, delegate
            {
                if (_ctx.ToggleSidePanel != null)
                    _ctx.ToggleSidePanel();
            });
            return m;
        }

        private static ToolStripMenuItem MenuItem(ContextMenuStrip m, EventHandler handler)
        {
            // Wires the click handler and appends the item, so items appear in the order BuildMenu
            // calls this.
            ToolStripMenuItem it = new ToolStripMenuItem();
            it.Click += handler;
            m.Items.Add(it);
            return it;
        }

        #endregion
        // ==================================================================
        #region Shared button helpers

        private static Button CompactButton(Button b)
        {
            // Tight padding and margins keep the header row narrow.
            b.Padding = new Padding(2, 2, 2, 2);
            b.Margin = new Padding(1, 2, 1, 2);
            return b;
        }

        private static Button ActionButton(FlowLayoutPanel host, EventHandler handler)
        {
            // Same spacing as CompactButton, but the button is also added straight into the
            // footer.
            Button b = UiKit.Button("");
            b.Padding = new Padding(2, 2, 2, 2);
            b.Margin = new Padding(1, 2, 1, 2);
            b.Click += handler;
            host.Controls.Add(b);
            return b;
        }

        private void SetCompact(Button b, string shortKey, string fullKey)
        {
            // Missing buttons are skipped. The button shows the short label, and the full label,
            // with the & mnemonic markers removed, becomes its accessible name and tooltip.
            if (b == null) return;
            b.Text = Loc.T(shortKey);
            string full = Loc.T(fullKey).Replace("&", "");
            b.AccessibleName = full;
            if (_tips != null) _tips.SetToolTip(b, full);
        }

        private static void EnableDoubleBuffer(Control c)
        {
            try
            {
                System.Reflection.PropertyInfo p = typeof(Control).GetProperty("DoubleBuffered",
                    System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
                if (p != null) p.SetValue(c, true, null);
            }
            catch { }
        }

        private void OnColumnClick(int column)
        {
            // Clicking the same column flips the direction, and a new column starts ascending. The
            // choice is saved to settings at once so it survives a restart.
            if (column == 0 || column == 5 || column == 6) // icon / group / type
                return;
            if (_sortCol == column)
                _sortAsc = !_sortAsc;
            else
            {
                _sortCol = column;
                _sortAsc = true;
            }
            _userSorted = true;
            if (_ctx != null && _ctx.Settings != null)
            {
                _ctx.Settings.ModelSortCol = _sortCol;
                _ctx.Settings.ModelSortAsc = _sortAsc;
                _ctx.Settings.Save();
            }
            UiWatch.Handle wh = UiWatch.Start("点列头排序（" + _visible.Count + " 行）");
            // Row indices change when _visible is re-sorted, so the selection is remembered by
            // relative path and restored afterwards. Invalidate redraws the virtual rows, and the
            // row cache stays valid because it is keyed by model.
            string keep = SelectedModel == null ? "" : SelectedModel.Relative;
            _visible.Sort(new ModelEntryComparer(_sortCol, _sortAsc));
            _list.Invalidate();
            Reselect(keep);
            wh.Stop();
        }

        private void OnSubTabChanged()
        {
            if (_split == null || _cats == null)
                return;
            // The tank tab collapses the list and takes the whole page.
            bool mountsOwner = _cats.SelectedIndex == 4;
            if (_split.Panel1Collapsed != mountsOwner)
                _split.Panel1Collapsed = mountsOwner;
            // The layout change above applies even with no model. Feeding is skipped with no
            // model, and also while LoadTabs is running, since it feeds the tabs itself.
            if (_tabModel == null || _syncingTabs)
                return;
            int idx = _cats.SelectedIndex;
            string path = FilledKey(_tabModel);
            // 这一栏填上的还是这台，文件也没被别的页签改过（没动过的页签切回来不用重填）。
            if (idx >= 0 && idx < _subFilledPath.Length && String.Equals(_subFilledPath[idx], path, StringComparison.Ordinal))
                return;
            if (idx == 2 || idx == 3) // depend on the mount picked in tab 0
            {
                SyncMountTabs();
                // The gun and ammo tabs get their path recorded here because FeedSub does not
                // handle them.
                if (idx < _subFilledPath.Length)
                    _subFilledPath[idx] = path;
                return;
            }
            FeedSub(idx, _tabModel);
        }

        private void ApplyTexts()
        {
            string rootTip = Loc.T("label.modelRoot");
            _lblRoot.Text = Loc.T("label.c.modelRoot");
            // The combo's and search box's Tag hold their hint text.
            _groupBox.Tag = rootTip;
            if (_tips != null) _tips.SetToolTip(_lblRoot, rootTip);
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
            // The count label is rebuilt here too, because "model.total" is a localized pattern
            // that takes the count.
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
            // These strings only label the menu; the keys themselves are handled in the list's
            // KeyDown.
            _mEditDef.ShortcutKeyDisplayString = "Enter";
            _mRename.ShortcutKeyDisplayString = "F2";
            _mDelete.ShortcutKeyDisplayString = "Del";
            _bSearch.Text = Loc.T("btn.search");
            _searchBox.Tag = Loc.T("btn.search");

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
        // ==================================================================
        #region Folder / group selector

        private void SyncGroupBox()
        {
            if (_groupBox == null)
                return;
            // The flag is cleared in finally, so an exception while filling cannot leave the group
            // events muted.
            _fillingGroups = true;
            try
            {
                // An empty saved subdirectory means All groups.
                string saved = _ctx.Settings == null ? "" : _ctx.Settings.ModelSubdir;
                bool useAll = saved.Length == 0;
                _groupBox.Items.Clear();
                // The group list is reloaded only when ModDir differs from the one it was read
                // for. Peek takes groups from an existing snapshot; if there is none, the box
                // shows no groups and an index build starts.
                if (!String.Equals(_ctx.ModDir, _groupsKey, StringComparison.OrdinalIgnoreCase))
                {
                    _groupsKey = _ctx.ModDir;
                    // 有热快照就直接拿分组（毫秒），没有就后台建索引
                    ModIndex.Snapshot snap = ModIndex.Peek(_ctx.ModDir);
                    _groups = snap == null ? new List<string>() : new List<string>(snap.Groups);
                    // No snapshot yet but a ModDir — show empty now and index in
                    // the background.
                    if (snap == null && _ctx.ModDir.Length > 0)
                        StartIndexWait();
                }
                List<string> groups = _groups;
                for (int i = 0; i < groups.Count; i++)
                    _groupBox.Items.Add(groups[i]);

                _allGroups.Checked = useAll;
                _groupBox.Enabled = !useAll;
                if (useAll)
                {
                    _groupBox.SelectedIndex = -1;
                    _groupBox.Text = "";
                }
                else if (groups.Count > 0)
                {
                    // The saved group is matched ignoring case. If it is missing, the first group
                    // is shown; if no groups are loaded at all, the saved name is typed into the
                    // box so GroupValue still returns it.
                    int idx = groups.FindIndex(delegate(string s)
                    {
                        return String.Equals(s, saved, StringComparison.OrdinalIgnoreCase);
                    });
                    _groupBox.SelectedIndex = idx >= 0 ? idx : 0;
                }
                else
                    _groupBox.Text = saved;
            }
            finally
            {
                _fillingGroups = false;
            }
        }

        private void OnGroupChanged()
        {
            // Ignores changes made by SyncGroupBox or NewGroup.
            if (_fillingGroups)
                return;
            SaveRoot();
        }

        private void OnAllGroupsChanged()
        {
            if (_fillingGroups)
                return;
            _groupBox.Enabled = !_allGroups.Checked;
            // Unchecking with an empty box picks the first group. Saving an empty group would
            // otherwise bring All groups back on the next SyncGroupBox.
            if (!_allGroups.Checked && _groupBox.Text.Trim().Length == 0 && _groupBox.Items.Count > 0)
                _groupBox.SelectedIndex = 0;
            SaveRoot();
        }

        /// <summary>搜索框回车/🔎：用框里的字眼过滤模型名，只过滤不重扫。</summary>
        private void ApplySearch()
        {
            // The list is not rebuilt from disk: the unforced reload keeps the loaded models,
            // FillList applies the new filter, and the selection is kept by relative path.
            _search = _searchBox.Text.Trim();
            ReloadModels(false);
            FillList(SelectedModel == null ? "" : SelectedModel.Relative);
        }

        private void SaveRoot()
        {
            if (_ctx.Settings != null)
            {
                // Writes GroupValue, which is empty for All groups, and saves the settings file
                // immediately.
                _ctx.Settings.ModelSubdir = GroupValue;
                _ctx.Settings.Save();
            }
            _ctx.Status(Loc.T("msg.rootSaved"));
            RefreshView(false);
        }

        private void NewGroup()
        {
            // Does nothing without a mod folder, on a cancelled or blank prompt, or when the name
            // trims to nothing.
            if (_ctx.ModDir.Length == 0)
                return;
            string name = UiKit.Prompt(this, Loc.T("btn.newDir"), Loc.T("msg.newDirName"), "");
            if (String.IsNullOrEmpty(name))
                return;
            name = name.Trim().Trim('\\');
            if (name.Length == 0)
                return;
            // The folder is created under resource\entity, not under the current group.
            // CreateDirectory does not fail if it already exists.
            string dir = Path.Combine(Path.Combine(_ctx.ModDir, "resource\\entity"), name);
            try
            {
                Directory.CreateDirectory(dir);
                ModIndex.Invalidate(_ctx.ModDir);
                _groupsKey = "";
                // The controls are switched to the new group with _fillingGroups set, so they do
                // not trigger a save of their own; the settings are written directly instead.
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
                // _groupsKey was cleared above, so the group list reloads, and the forced rescan
                // makes the new, empty group show.
                RefreshView();
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, ex.Message, Loc.T("app.title"), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        #endregion
        // ==================================================================
        #region Data

        /// <summary>完整刷新：重扫磁盘（等同 RefreshView(true)）。</summary>
        public void RefreshView()
        {
            RefreshView(true);
        }

        /// <param name="force">true = 照老样子重扫磁盘（父页调用：改了名字、
        /// item.sdf 等都要立刻反映）；false = 以 ModIndex 快照为准，根目录+分组
        /// 都没动就不重建（正常切换）。</param>
        public void RefreshView(bool force)
        {
            // The selection is captured before anything replaces _visible. SyncGroupBox must run
            // before ReloadModels, because the models key is built from GroupValue.
            string keep = SelectedModel == null ? "" : SelectedModel.Relative;
            // A forced refresh follows a change on disk, so the index snapshot is dropped too and the
            // unforced reloads after it (another group, All groups) do not list the old models.
            if (force)
                ModIndex.Invalidate(_ctx.ModDir);
            SyncGroupBox();
            ReloadModels(force);
            FillList(keep);
        }

        /// <summary>
        /// Rebuild <c>_models</c> for the current root+group. The search box filters
        /// on top later (FillList). Without <paramref name="force"/> nothing is
        /// rebuilt while the root and group stay the same.
        /// </summary>
        private void ReloadModels(bool force)
        {
            // For example "C:\mod|tanks"; the group part is empty when All groups is on.
            string key = _ctx.ModDir + "|" + GroupValue;
            if (!force && _modelsLoaded && _models != null
                && String.Equals(key, _modelsKey, StringComparison.OrdinalIgnoreCase))
                return; // 同一根目录+分组，已经载入 → 不重建。
            _modelsKey = key;
            // Stays false until _models matches the key. On the no-snapshot path it stays false,
            // so the next unforced call tries again instead of keeping the empty list.
            _modelsLoaded = false;

            if (_ctx.ModDir.Length == 0)
            {
                _models = new List<ModelEntry>();
                _modelsLoaded = true;
                return;
            }

            if (force)
            {
                // A forced reload scans the disk for the group. A null result becomes an empty
                // list so later code never sees null.
                _models = ModelTools.ListModels(_ctx.ModDir, GroupValue, "");
                if (_models == null)
                    _models = new List<ModelEntry>();
                _modelsLoaded = true;
                return;
            }

            // 以 ModIndex 快照为准，按分组过滤，不扫磁盘。
            ModIndex.Snapshot snap = ModIndex.Get(_ctx.ModDir);
            if (snap == null)
            {
                // No snapshot yet — show an empty list and poll until the
                // background build finishes.
                snap = ModIndex.Peek(_ctx.ModDir);
                if (snap == null)
                {
                    _models = new List<ModelEntry>();
                    _ctx.Status(Loc.T("msg.indexLoading"));
                    StartIndexWait();
                    return;
                }
            }
            // The search string is passed empty on purpose; the name filter is applied later in
            // FillList.
            _models = ModelTools.FilterSnapshot(snap, GroupValue, "");
            _modelsLoaded = true;
        }

        private void StartIndexWait()
        {
            // Each call asks for a build of the current mod folder, which may have changed since
            // the wait began; BuildAsync runs one build per folder at a time, and there is one
            // timer.
            ModIndex.BuildAsync(_ctx.ModDir, null);
            if (_indexWaiting)
                return;
            _indexWaiting = true;
            if (_indexTimer == null)
            {
                // A WinForms timer ticks on the UI thread, so OnIndexTimer can refresh controls
                // directly. It is created once and reused on later waits.
                _indexTimer = new System.Windows.Forms.Timer();
                _indexTimer.Interval = 200;
                _indexTimer.Tick += delegate { OnIndexTimer(); };
            }
            _indexTimer.Start();
        }

        private void OnIndexTimer()
        {
            // Stops polling after the page is gone.
            if (IsDisposed)
            {
                _indexTimer.Stop();
                return;
            }
            // With no mod folder, or a folder that has vanished, the timer keeps ticking but does
            // nothing. A snapshot that is not ready yet also just waits for the next 200 ms tick.
            if (_ctx.ModDir.Length == 0 || !Directory.Exists(_ctx.ModDir))
                return;
            if (ModIndex.Get(_ctx.ModDir) == null)
                return;
            // Index ready — rebuild groups + list from the main thread.
            _indexTimer.Stop();
            _indexWaiting = false;
            _groupsKey = ""; // force SyncGroupBox to rescan group list
            RefreshView(false);
        }

        private void FillList(string keep)
        {
            UiWatch.Handle wh = UiWatch.Start("模型列表重建（" + _models.Count + " 台）");
            _list.BeginUpdate();
            try
            {
                // Both caches are tied to row contents, and _visible is replaced wholesale, so
                // they are cleared before refilling.
                _items.Clear();
                _iconPaths.Clear();
                _visible = new List<ModelEntry>(_models.Count);
                // 虚拟化（VirtualMode）：visible 页必须已经排好序 + 过滤好，行只在
                // RetrieveVirtualItem 里按下标现建（缓存在 _items），
                // 排序也是只动「下标」。
                string search = _search;
                for (int i = 0; i < _models.Count; i++)
                {
                    ModelEntry m = _models[i];
                    if (m == null) continue;
                    // The search text is a case-insensitive substring of the name, so "t34"
                    // matches "T34_85". Null entries are skipped, and an empty search keeps
                    // everything.
                    bool ok = search.Length <= 0
                              || m.Name.IndexOf(search, StringComparison.OrdinalIgnoreCase) >= 0;
                    if (ok)
                        _visible.Add(m);
                }
                if (_userSorted)
                    _visible.Sort(new ModelEntryComparer(_sortCol, _sortAsc));
                // Setting the virtual size is what makes the ListView ask OnRetrieveItem for the
                // new rows.
                _list.VirtualListSize = _visible.Count;
            }
            finally
            {
                _list.EndUpdate();
                wh.Stop();
            }
            Reselect(keep);
            if (_countLabel != null)
                _countLabel.Text = Loc.T("model.total", _visible.Count.ToString());
            UpdateButtons();
            // An empty result leaves nothing selected, so the tabs are cleared and listeners are
            // told the selection is gone.
            if (_list.SelectedIndices.Count == 0)
            {
                // A new root/group leaves the selection empty — clear the tabs
                // and notify too (the sidebar's model name must drop to empty).
                LoadTabs(null);
                RaiseSelection();
            }
        }

        private void Reselect(string keep)
        {
            int idx = -1;
            // The kept model is matched by relative path, ignoring case. If it is gone or none was
            // given, the first row is chosen; an empty list ends with no selection.
            if (!String.IsNullOrEmpty(keep))
                for (int i = 0; i < _visible.Count; i++)
                    if (String.Equals(_visible[i].Relative, keep, StringComparison.OrdinalIgnoreCase))
                        { idx = i; break; }
            if (idx < 0 && _visible.Count > 0)
                idx = 0;
            _list.SelectedIndices.Clear();
            if (idx >= 0)
            {
                _list.SelectedIndices.Add(idx);
                _list.EnsureVisible(idx);
            }
        }

        // ---- 虚拟模式项 -----------------------------------------

        private void OnRetrieveItem(object sender, RetrieveVirtualItemEventArgs e)
        {
            // The ListView must always receive an item, so an out-of-range index gets a blank row.
            ModelEntry m = e.ItemIndex >= 0 && e.ItemIndex < _visible.Count ? _visible[e.ItemIndex] : null;
            if (m == null)
            {
                e.Item = new ListViewItem("");
                return;
            }
            ListViewItem it;
            if (_items.TryGetValue(m, out it) && it != null)
            {
                e.Item = it;
                return;
            }
            // The sub-item order must match the column indices: sort key, name, modified,
            // directory, created, group, an empty type cell, then size. The directory gets a
            // trailing backslash unless it is empty.
            it = new ListViewItem(m.SortKey.ToString());
            it.SubItems.Add(m.Name);
            it.SubItems.Add(m.Modified.ToString("yyyy-MM-dd HH:mm:ss"));
            it.SubItems.Add(m.Category.Length == 0 ? "" : m.Category + "\\");
            it.SubItems.Add(m.Created.ToString("yyyy-MM-dd HH:mm:ss"));
            it.SubItems.Add(m.Group);
            it.SubItems.Add("");
            it.SubItems.Add(m.Size > 0 ? UiKit.FormatSize(m.Size) : "");
            it.Tag = m;
            // The item's Name holds the model's relative path, and its Tag holds the model.
            it.Name = m.Relative;
            if (_iconsOn)
                it.ImageIndex = IconIndexFor(m);
            _items[m] = it;
            e.Item = it;
        }

        private int IconIndexFor(ModelEntry m)
        {
            string path;
            // A missing icon is remembered as an empty path and mapped to the blank slot 0.
            if (!_iconPaths.TryGetValue(m, out path))
            {
                path = ModelArt.FindIcon(m);
                _iconPaths[m] = path ?? "";
            }
            if (path.Length == 0) return 0;
            int idx;
            if (_iconIndex.TryGetValue(path, out idx))
                return idx;
            // A path that fails to load is recorded as slot 0 so it is not retried. A loaded
            // bitmap is appended to the image list, and its new last index is shared by every
            // model with that path.
            Bitmap bmp = ModelArt.LoadIcon(path);
            if (bmp == null)
            {
                _iconIndex[path] = 0;
                return 0;
            }
            _icons.Images.Add(path, bmp);
            idx = _icons.Images.Count - 1;
            _iconIndex[path] = idx;
            return idx;
        }

        public void SetShowIcons(bool on)
        {
            // Does nothing if icons are already in the requested state. Otherwise every icon cache
            // is dropped and all images except the blank slot 0 are removed.
            if (_icons == null || _iconsOn == on) return;
            _iconsOn = on;
            _iconIndex.Clear();
            _iconPaths.Clear();
            _items.Clear();
            ModelArt.ClearCache();
            while (_icons.Images.Count > 1)
                _icons.Images.RemoveAt(_icons.Images.Count - 1);
            _list.SmallImageList = on ? _icons : null;
            // 重算虚拟项的 ImageIndex：关/开会话切一下 VirtualListSize
            int count = _list.VirtualListSize;
            _list.VirtualListSize = 0;
            _list.VirtualListSize = count;
            _list.Invalidate();
        }

        private void OnListSelection()
        {
            UiWatch.Handle wh = UiWatch.Start("选中一台模型 → 填全部子页签");
            try
            {
                // The buttons are updated first. A failure while loading the tabs is logged rather
                // than thrown, so the side panel still gets its notification.
                UpdateButtons();
                try
                {
                    UiWatch.Handle tw = UiWatch.Start("选中→载入挂载表");
                    LoadTabs(SelectedModel);
                    tw.Stop();
                }
                catch (Exception ex)
                {
                    ModelEntry c = SelectedModel;
                    Logger.Error("填子页签失败: " + (c == null ? "(no model)" : c.Relative), ex);
                }
                UiWatch.Handle ew = UiWatch.Start("选中→右侧参数面板");
                RaiseSelection();
                ew.Stop();
                // 选中之后预热左右各两台的参数树——用户的下一下大概率就是点它们。
                WarmNeighbours();
            }
            finally
            {
                // 整段 = 点列表那一下的总耗时。
                wh.Stop();
            }
        }

        /// <summary>
        /// 预热当前列表里选中模型的左右各两台。
        /// </summary>
        private void WarmNeighbours()
        {
            if (_list == null || _visible.Count == 0)
                return;
            // Collects the definition paths of the two rows on each side of the selection: at row
            // 5 of 10 that is rows 4, 6, 3 and 7, and at row 0 only rows 1 and 2. The paths are
            // gathered on the UI thread, so the worker never touches _visible.
            int sel = _list.SelectedIndices.Count > 0 ? _list.SelectedIndices[0] : -1;
            if (sel < 0)
                return;
            List<string> paths = new List<string>();
            for (int step = 1; step <= 2; step++)
            {
                int a = sel - step;
                int b = sel + step;
                if (a >= 0 && a < _visible.Count)
                    paths.Add(_visible[a].DefPath);
                if (b >= 0 && b < _visible.Count)
                    paths.Add(_visible[b].DefPath);
            }
            if (paths.Count == 0)
                return;
            System.Threading.ThreadPool.QueueUserWorkItem(delegate
            {
                try
                {
                    for (int i = 0; i < paths.Count; i++)
                    {
                        string p = paths[i];
                        // Missing files are skipped, and errors on the worker thread are swallowed
                        // so warming can never bring the app down.
                        if (String.IsNullOrEmpty(p) || !File.Exists(p))
                            continue;
                        DefModel.Warm(p);
                    }
                }
                catch { }
            });
        }

        // Audit: mimic "user clicked this model in the list" for every model.
        // Same path as OnListSelection (LoadTabs + side panel feed), no title refresh each row.
        public void AuditSelect(ModelEntry m, Action<ModelEntry> sidePanelFeed)
        {
            // Feeds the tabs with m directly, without changing the ListView selection or raising
            // SelectionChanged; the caller's feed takes the side panel's place.
            UpdateButtons();
            LoadTabs(m);
            if (sidePanelFeed != null)
                sidePanelFeed(m);
        }

        private void LoadTabs(ModelEntry m)
        {
            // The flag blocks nested loads and also makes OnSubTabChanged stand aside while the
            // tabs are fed here.
            if (_syncingTabs)
                return;
            _syncingTabs = true;
            try
            {
                // 先填武器挂载表（页签 0），枪械/弹药页签再跟着它选中的挂载点走。
                _tabModel = m;
                FeedSub(0, m);
                // A sub-tab we are not watching stays empty — it fills the first
                // time the user actually clicks it (OnSubTabChanged).
                int idx = _cats == null ? 0 : _cats.SelectedIndex;
                // Only the open tab is fed, beyond tab 0; tabs 2 and 3 are left to SyncMountTabs
                // below.
                if (idx > 0 && idx != 2 && idx != 3)
                    FeedSub(idx, m);
                // Sync ties this model's mount records to the weapon and related ammo.
                SyncMountTabs();
            }
            finally
            {
                _syncingTabs = false;
            }
        }

        /// <summary>枪械/相关弹药的挂载点选择只跟着武器挂载表走，不再另存一份。</summary>
        private void SyncMountTabs()
        {
            // Reads the model the tabs were fed and the mount chosen in the weapon tab. The mount
            // is null if that tab is not built, and tabs that are not built are skipped.
            ModelEntry m = _tabModel;
            WeaponMount mount = _mounts == null ? null : _mounts.SelectedMount;
            if (_gun != null)
                _gun.SetMount(m, mount);
            if (_related != null)
                _related.SetMount(m, mount);
        }

        private void RaiseSelection()
        {
            // Errors thrown by listeners are logged, so a failing reader does not break list
            // selection.
            if (SelectionChanged == null)
                return;
            try
            {
                SelectionChanged(this, EventArgs.Empty);
            }
            catch (Exception ex)
            {
                ModelEntry c = SelectedModel;
                Logger.Error("读取模型失败: " + (c == null ? "(no model)" : c.Relative), ex);
            }
        }

        #endregion
        // ==================================================================
        #region Context menu / actions

        private void UpdateButtons()
        {
            // "game" means a mod folder is set, while HasGame gates the actions that need the game
            // install (install and compatibility check).
            bool game = _ctx.ModDir.Length > 0;
            ModelEntry m = SelectedModel;
            bool sel = m != null;
            _bSaveRoot.Enabled = game;
            _bNewDir.Enabled = game;

            _mEditDef.Enabled = sel;
            // The model file editor also needs a known model path; EditMdl checks separately that
            // the file exists.
            _mEditMdl.Enabled = sel && m.MdlPath.Length > 0;
            _mLocate.Enabled = sel;
            _mRoot.Enabled = sel;
            _mCopyName.Enabled = sel;
            _mRename.Enabled = sel;
            _mPack.Enabled = game && sel;
            // Batch packing needs visible rows, not a selection.
            _mPackAll.Enabled = game && _visible != null && _visible.Count > 0;
            _mInstall.Enabled = _ctx.HasGame;
            _mDelete.Enabled = game && sel;
            _mReinforce.Enabled = game && sel;
            _mCompat.Enabled = sel && _ctx.HasGame;
            // Redefine works on the whole base directory, so it needs developer mode but no
            // selection.
            _mRedefine.Enabled = game && _ctx.DevMode;
            _mPsd.Enabled = game && sel;
            _mTestA.Enabled = game && sel;
            _mTestB.Enabled = game && sel;
            _mRefresh.Enabled = game;
            _bRefresh.Enabled = game;

            // Each footer button mirrors its menu item; the null checks cover footer buttons that
            // were never created.
            _bEditDef.Enabled = _mEditDef.Enabled;
            _bEditMdl.Enabled = _mEditMdl.Enabled;
            _bLocate.Enabled = _mLocate.Enabled;
            _bRoot.Enabled = _mRoot.Enabled;
            _bCopyName.Enabled = _mCopyName.Enabled;
            _bRename.Enabled = _mRename.Enabled;
            _bPack.Enabled = _mPack.Enabled;
            if (_bPackAll != null) _bPackAll.Enabled = _mPackAll.Enabled;
            _bInstall.Enabled = _mInstall.Enabled;
            if (_bRedefine != null) _bRedefine.Enabled = _mRedefine.Enabled;
            _bReinforce.Enabled = _mReinforce.Enabled;
            _bCompat.Enabled = _mCompat.Enabled;
            _bDelete.Enabled = _mDelete.Enabled;
            _bSettings.Enabled = true;
            _mSettings.Enabled = true;
            _mShowHide.Enabled = true;
        }

        /// <summary>双击/回车：普通模式打开定义文件；拷贝模式把模型交给外部编辑器。</summary>
        private void OnListDoubleClick()
        {
            ModelEntry m = SelectedModel;
            if (m == null)
                return;
            // Outside copy mode this is the same as Edit definition.
            if (!_ctx.CopyMode)
            {
                EditDef();
                return;
            }
            bool wrote = EditorHandoff.Write(m.Name, m.Folder);
            // Launch is tried only if writing the handoff succeeded. On failure, the status line
            // names the player path the handoff expects.
            bool started = wrote && EditorHandoff.Launch();
            _ctx.Status(started ? Loc.T("msg.handoffDone", m.Name) : Loc.T("msg.handoffMissing", EditorHandoff.PlayerPath()));
        }

        private void GenerateIconPsd()
        {
            ModelEntry m = SelectedModel;
            if (m == null || _ctx.ModDir.Length == 0)
                return;
            // The measure cache is cleared so the dialog measures the current files, and the
            // dialog gets a one-item list holding the selected model's name.
            IconTemplate.ClearMeasureCache();
            List<string> names = new List<string>();
            names.Add(m.Name);
            string engine = GameProfile.For(_ctx.Game).Engine;
            using (IconPsdForm dlg = new IconPsdForm(_ctx.ModDir, _ctx.GameDir, engine, names))
                dlg.ShowDialog(this);
        }

        private void EditDef()
        {
            ModelEntry m = SelectedModel;
            if (m == null)
                return;
            // A configured external editor runs detached, so nothing is refreshed. The built-in
            // editor is modal, so once it closes the list is rescanned to pick up edits.
            if (!OpenWithExternalEditor(m.DefPath))
            {
                TextEditorForm.Edit(this, m.DefPath);
                RefreshView();
            }
        }

        private void EditMdl()
        {
            ModelEntry m = SelectedModel;
            if (m == null)
                return;
            // A model without a model file, or whose file is missing, only gets a notice.
            if (m.MdlPath.Length == 0 || !File.Exists(m.MdlPath))
            {
                MessageBox.Show(this, Loc.T("msg.mdlMissing"), Loc.T("app.title"),
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            // Binary content, or a .mdl extension not counted as text, is handed to the operating
            // system's default app. Text files use the external editor if one is set, else the
            // built-in one; either way the list is not refreshed.
            if (!ModEditor.IsTextExt(".mdl") || ModEditor.LooksBinary(m.MdlPath))
            {
                // Binary mdl — open with the OS default app.
                GameLauncher.OpenFile(m.MdlPath);
                return;
            }
            if (!OpenWithExternalEditor(m.MdlPath))
                TextEditorForm.Edit(this, m.MdlPath);
        }

        private bool OpenWithExternalEditor(string path)
        {
            try
            {
                // Returns false, so the caller falls back, when no editor is configured, the
                // editor or the file is missing, or the start throws. The path is quoted so spaces
                // survive, and UseShellExecute is false so the editor exe is started directly.
                string exe = _ctx != null && _ctx.Settings != null
                    ? _ctx.Settings.ExternalEditorPath : "";
                if (exe.Length == 0 || !File.Exists(exe) || !File.Exists(path))
                    return false;
                Process.Start(new ProcessStartInfo(exe, "\"" + path + "\"")
                {
                    UseShellExecute = false
                });
                return true;
            }
            catch (Exception ex)
            {
                try { Logger.Warn("外部编辑器启动失败：" + ex.Message); }
                catch { }
                return false;
            }
        }

        private void Locate()
        {
            ModelEntry m = SelectedModel;
            if (m != null)
                UiKit.Reveal(m.DefPath);
        }

        private void OpenRoot()
        {
            ModelEntry m = SelectedModel;
            // Opens the selected model's folder, or the current base directory when nothing is
            // selected, and warns with the path if it cannot be opened.
            string dir = m != null ? m.Folder : BaseDirectory;
            if (!GameLauncher.OpenFolder(dir))
                MessageBox.Show(this, Loc.T("msg.gameDirNotFound", dir), Loc.T("app.title"),
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        /// <summary>
        /// Shared implementation for <c>拷贝名字</c> and <c>修改名字</c>.
        /// Builds a rename/copy plan for the new base name, asks for confirmation
        /// (with an extra warning when the name exists in the official packs) and applies it.
        /// </summary>
        private void RenameOrCopy(bool copy)
        {
            ModelEntry m = SelectedModel;
            if (m == null)
                return;

            string title = copy ? Loc.T("msg.copyNameTitle") : Loc.T("msg.renameTitle");
            // The prompt is prefilled with the current name. Cancelling or clearing it stops here.
            string input = UiKit.Prompt(this, title, Loc.T("msg.newBaseName"), m.Name);
            if (String.IsNullOrEmpty(input))
                return;
            input = input.Trim();
            string nameReason;
            if (!ModelRename.ValidateName(input, out nameReason))
            {
                // The validator's reason "variant" gets its own message; every other rejection
                // uses the generic bad-name text.
                Warn(Loc.T(nameReason == "variant" ? "msg.renameVariant" : "msg.renameBadName"));
                return;
            }
            // Changing only the letter case counts as the same name and is refused before any plan
            // is built.
            if (String.Equals(input, m.Name, StringComparison.OrdinalIgnoreCase))
            {
                Warn(Loc.T("msg.renameSame"));
                return;
            }

            string reason;
            // One plan for both copy and rename.
            ModelRename.RenamePlan plan =
                ModelRename.Build(_ctx.ModDir, m.Folder, m.Name, input, copy, out reason);
            if (plan == null)
            {
                Warn(ReasonText(reason));
                return;
            }

            // Name exists in the official packs → warn and ask before any write.
            if (_ctx.HasGame && ModelRename.ExistsInOfficialPaks(_ctx.GameDir, input))
            {
                if (MessageBox.Show(this, Loc.T("msg.renameOfficial", input), Loc.T("app.title"),
                        MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes)
                    return;
            }
            else
            {
                string what = Loc.T(copy ? "btn.c.copyName" : "btn.c.rename");
                // The summary shows total entries and text files: a plan touching 2 folders and 5
                // files, 3 of them text, shows 7 and 3.
                if (MessageBox.Show(this, Loc.T("msg.renameSummary", what,
                        (plan.Directories + plan.Files).ToString(), plan.TextFiles.Count.ToString()),
                        Loc.T("app.title"), MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                    return;
            }

            try
            {
                // Nothing is written to disk until the user confirms. The forced refresh
                // afterwards makes the renamed or copied model show up.
                ModelRename.Apply(plan);
                _ctx.Status(copy ? Loc.T("msg.copyNameDone", input) : Loc.T("msg.renameDone", input));
                RefreshView();
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, ex.Message, Loc.T("app.title"), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void Warn(string text)
        {
            MessageBox.Show(this, text, Loc.T("app.title"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        private string ReasonText(string err)
        {
            // Empty and "same" share one message. An "exists:" prefix is 7 characters, so
            // "exists:T34" names "T34". Any other code is shown as it is.
            if (String.IsNullOrEmpty(err))
                return Loc.T("msg.renameSame");
            if (err == "same")
                return Loc.T("msg.renameSame");
            if (err.StartsWith("exists:", StringComparison.Ordinal))
                return Loc.T("msg.renameExists", err.Substring(7));
            return err;
        }

        private void PackMod()
        {
            if (_ctx.ModDir.Length == 0)
                return;
            ModelEntry m = SelectedModel;
            if (m == null)
            {
                MessageBox.Show(this, Loc.T("msg.packNoSelection"), Loc.T("app.title"),
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            string desk = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
            // The file offered by default is named after the model with the .mow_quanolia extension,
            // on the user's desktop.
            string defaultFile = Path.Combine(desk, m.Name + ".mow_quanolia");
            using (SaveFileDialog sfd = new SaveFileDialog())
            {
                sfd.Title = Loc.T("msg.packModelTitle");
                sfd.Filter = Loc.T("pack.modelFilter");
                sfd.FileName = Path.GetFileName(defaultFile);
                sfd.InitialDirectory = desk;
                sfd.OverwritePrompt = true;
                if (sfd.ShowDialog(this) != DialogResult.OK)
                    return;
                bool defaultYes = _ctx.Settings != null && _ctx.Settings.CompressOnPack;
                DialogResult ask = MessageBox.Show(this,
                    Loc.T("ask.packCompress"), Loc.T("msg.packModelTitle"),
                    MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question,
                    defaultYes ? MessageBoxDefaultButton.Button1 : MessageBoxDefaultButton.Button2);
                if (ask == DialogResult.Cancel)
                    return; // compress or no compress; Cancel quits.
                bool compress = ask == DialogResult.Yes;
                // The preference is written only when the answer differs from the saved one, so
                // the next pack defaults to the last choice.
                if (_ctx.Settings != null && compress != defaultYes)
                {
                    _ctx.Settings.CompressOnPack = compress;
                    _ctx.Settings.Save();
                }
                string outPath = sfd.FileName;
                ModelPackResult result;
                // Gather (and possibly compress) on a worker while a modal progress dialog shows.
                try
                {
                    // Packing runs inside the progress dialog. The callback turns each key and
                    // name it reports into the dialog message, and any exception is logged and
                    // shown instead of a result.
                    result = ProgressDialog.Run(this, Loc.T("busy.packing", m.Name), false,
                        (ProgressDialog p) => ModelPackager.Save(
                            _ctx.ModDir, m, _ctx.GameDir, outPath, m.Name, compress,
                            delegate(string key, string name)
                            {
                                p.Message = Loc.T(key, name);
                            }));
                }
                catch (Exception ex)
                {
                    Logger.Error("pack model failed: " + m.Name, ex);
                    MessageBox.Show(this, Loc.T("msg.packModelFailed", ex.Message),
                        Loc.T("app.title"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                // The same count summary goes to the status line and, below the model name and
                // output path, into the success box.
                _ctx.Status(Loc.T("msg.packModelSummary", result.Guns.ToString(),
                    result.Shells.ToString(), result.AmmoFiles.ToString(),
                    result.Sounds.ToString(), result.TrailerFiles.ToString()));
                string body = Loc.T("msg.packSuccessBody", result.ModelName, result.OutputPath);
                string packSummary = Loc.T("msg.packModelSummary", result.Guns.ToString(),
                    result.Shells.ToString(), result.AmmoFiles.ToString(),
                    result.Sounds.ToString(), result.TrailerFiles.ToString());
                string message = body + "\r\n" + packSummary;
                MessageBox.Show(this, message, Loc.T("msg.packSuccess"),
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        /// <summary>
        /// 「批量打包」：把当前列表里的每台模型各打成一个 &lt;name&gt;.mow_quanolia
        /// 放进所选文件夹，带进度和取消。
        /// </summary>
        private void PackAllModels()
        {
            if (_ctx.ModDir.Length == 0)
                return;
            // Works on a copy of the visible rows, so the batch is unaffected if the list is
            // refreshed meanwhile.
            List<ModelEntry> models = VisibleModels();
            if (models.Count == 0)
            {
                MessageBox.Show(this, Loc.T("msg.packBatchNone"), Loc.T("app.title"),
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            string folder;
            using (FolderBrowserDialog fd = new FolderBrowserDialog())
            {
                fd.Description = Loc.T("pack.batchHint", models.Count.ToString());
                fd.ShowNewFolderButton = true;
                // The folder dialog starts in the saved export directory only if that folder still
                // exists.
                if (_ctx.Settings != null && _ctx.Settings.ExportDirectory.Length > 0
                    && Directory.Exists(_ctx.Settings.ExportDirectory))
                    fd.SelectedPath = _ctx.Settings.ExportDirectory;
                if (fd.ShowDialog(this) != DialogResult.OK)
                    return;
                folder = fd.SelectedPath;
            }
            string modDir = _ctx.ModDir;
            string gameDir = _ctx.GameDir ?? "";
            // Compression follows the saved preference without asking, unlike single-model
            // packing.
            bool compress = _ctx.Settings != null && _ctx.Settings.CompressOnPack;
            ModelPackBatch.Report rep = ProgressDialog.Run<ModelPackBatch.Report>(
                this, Loc.T("btn.packAll"), true,
                (ProgressDialog p) => ModelPackBatch.Run(modDir, models, folder, compress, gameDir,
                    () => p.CancelRequested,
                    delegate(string name, int done, int total)
                    {
                        // The dialog polls CancelRequested, and the progress text appends
                        // done/total, for example "(3/10)".
                        p.Message = Loc.T("busy.packing", name) + "  (" + done + "/" + total + ")";
                    }));
            int processed = rep.Items.Count;
            StringBuilder sb = new StringBuilder();
            sb.Append(Loc.T("msg.packBatchDone", rep.Succeeded.ToString(), rep.Failed.ToString(), rep.Folder));
            // A cancelled run also reports how many models were handled out of the total. Every
            // failed model is listed with its error, and the box shows a warning icon if any
            // failed.
            if (rep.Cancelled)
                sb.Append("\r\n").Append(Loc.T("msg.packBatchCancelled", processed.ToString(), rep.Total.ToString()));
            for (int i = 0; i < rep.Items.Count; i++)
            {
                ModelPackBatch.Item it = rep.Items[i];
                if (!it.Ok) sb.Append("\r\n  ! ").Append(it.Model).Append(" — ").Append(it.Error);
            }
            _ctx.Status(Loc.T("msg.packBatchDoneShort", rep.Succeeded.ToString(), rep.Failed.ToString()));
            MessageBox.Show(this, sb.ToString(), Loc.T("btn.packAll"),
                MessageBoxButtons.OK, rep.Failed > 0 ? MessageBoxIcon.Warning : MessageBoxIcon.Information);
            if (rep.Succeeded > 0)
            {
                // Explorer opens with the output folder selected only when something succeeded;
                // failing to start it is ignored.
                UiKit.Reveal(rep.Folder);
            }
        }

        /// <summary>
        /// 把选中模型写进测试任务（A 槽 0.mi，B 槽 99.mi），原文件有的话先备份。
        /// </summary>
        private void InsertTestMission(bool slotB)
        {
            if (_ctx.ModDir.Length == 0)
                return;
            ModelEntry m = SelectedModel;
            if (m == null)
                return;
            // Slot A writes 0.mi and slot B writes 99.mi. The dialog title key is built by
            // appending "A" or "B", matching the two menu items.
            string mission = slotB ? "99.mi" : "0.mi";
            try
            {
                bool backedUp;
                string written = TestMission.Write(_ctx.ModDir, mission, m.Name, 1, out backedUp);
                // When the write made a backup, the note names the written file with ".bak"
                // appended.
                string text = Loc.T("msg.testMissionDone", m.Name, written)
                    + (backedUp ? "\r\n" + Loc.T("msg.testMissionBackedUp", written + ".bak") : "");
                _ctx.Status(Loc.T("msg.testMissionShort", m.Name, mission));
                MessageBox.Show(this, text, Loc.T("menu.testMission" + (slotB ? "B" : "A")),
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception ex)
            {
                Logger.Error("test mission insert failed: " + m.Name, ex);
                MessageBox.Show(this, ex.Message, Loc.T("app.title"), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Current list after the root + group scan + search filter (same rows the
        /// ListView shows). Used by 「批量打包全部」.
        /// </summary>
        public List<ModelEntry> VisibleModels()
        {
            // A fresh list is returned so callers can keep it while _visible is replaced; null
            // entries are dropped.
            List<ModelEntry> result = new List<ModelEntry>();
            if (_visible == null)
                return result;
            for (int i = 0; i < _visible.Count; i++)
            {
                if (_visible[i] != null)
                    result.Add(_visible[i]);
            }
            return result;
        }

        private void OpenSettings()
        {
            using (SettingsForm f = new SettingsForm(_ctx.Settings))
                f.ShowDialog(this);
            // The icon setting is applied whether or not the dialog was confirmed; SetShowIcons
            // does nothing if it did not change.
            SetShowIcons(_ctx.Settings.ShowModelIcons);
        }

        private void InstallPackage()
        {
            if (!_ctx.HasGame)
                return;
            using (InstallForm f = new InstallForm(_ctx.Settings, _ctx.Game, _ctx.GameDir))
            {
                // The installer is preset to the current group, which is empty for All groups.
                f.PresetGroup(GroupValue);
                // 安装会把新模型写进主目录的分组——成功后通知模型列表已变。
                if (f.ShowDialog(this) == DialogResult.OK)
                {
                    _ctx.Status(Loc.T("msg.installSuccess"));
                    // On success the context is told the model list changed, and this page
                    // rescans, since the context's refresh keeps the list it has loaded.
                    _ctx.NotifyModListChanged();
                    RefreshView();
                }
            }
        }

        private void DeleteModel()
        {
            ModelEntry m = SelectedModel;
            if (m == null || _ctx.ModDir.Length == 0)
                return;
            // The preview lines are appended under the confirmation text, and No is the default
            // button, so pressing Enter does not delete.
            List<string> preview = ModelDeleter.Preview(_ctx.ModDir, m);
            string text = Loc.T("msg.deleteModelConfirm", m.Name);
            if (preview.Count > 0)
                text += "\r\n\r\n" + String.Join("\r\n", preview.ToArray());
            DialogResult r = MessageBox.Show(this, text, Loc.T("app.title"),
                MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2);
            if (r != DialogResult.Yes)
                return;
            DeleteModelReport report;
            string error;
            // A false result carries an error text that is shown to the user. On success the
            // status line gives the count of removed entries and the list is rescanned.
            if (!ModelDeleter.Delete(_ctx.ModDir, _ctx.GameDir, m, out report, out error))
            {
                MessageBox.Show(this, Loc.T("msg.deleteModelFailed", error), Loc.T("app.title"),
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            _ctx.Status(Loc.T("msg.deleteModelDone", m.Name, report.Removed.Count));
            RefreshView();
        }

        private void ReinforceModel()
        {
            ModelEntry m = SelectedModel;
            if (m == null || _ctx.ModDir.Length == 0)
                return;
            GameProfile gp = GameProfile.For(_ctx.Game);
            // The game profile decides which reinforcement dialog opens. Both get the model's
            // name, relative path and type, and report progress through the context's status line.
            if (gp.UsesConquestReinforcement)
            {
                using (GohReinforceForm f = new GohReinforceForm(_ctx.ModDir, _ctx.GameDir,
                    m.Name, m.Relative, m.Type, m.Name))
                {
                    f.StatusSink = _ctx.Status;
                    f.ShowDialog(this);
                }
            }
            else
            {
                using (ReinforceForm f = new ReinforceForm(_ctx.ModDir, _ctx.GameDir,
                    m.Name, m.Relative, m.Type, m.Type, m.Name))
                {
                    f.StatusSink = _ctx.Status;
                    f.ShowDialog(this);
                }
            }
            // Enabled states are refreshed after the dialog closes.
            UpdateButtons();
        }

        private void CheckCompat()
        {
            ModelEntry m = SelectedModel;
            if (m == null || !_ctx.HasGame)
                return;
            // The wait cursor is restored in finally, even if the analysis throws.
            Cursor = Cursors.WaitCursor;
            CompatReport report;
            try
            {
                report = VersionCompat.Analyze(_ctx.ModDir, _ctx.GameDir,
                    GameProfile.For(_ctx.Game).Engine, m.DefPath);
            }
            finally
            {
                Cursor = Cursors.Default;
            }
            // The status line gives the number of changes found, and the full report opens in its
            // own dialog.
            _ctx.Status(Loc.T("compat.checkDone", m.Name, report.Changes.Count));
            using (CompatReportForm f = new CompatReportForm(report))
                f.ShowDialog(this);
        }

        private void RedefineDef()
        {
            string dir = BaseDirectory;
            // Does nothing when there is no base directory or it does not exist, and gives up
            // quietly if the recursive scan fails.
            if (dir.Length == 0 || !Directory.Exists(dir))
                return;
            string[] mdls;
            try
            {
                mdls = Directory.GetFiles(dir, "*.mdl", SearchOption.AllDirectories);
            }
            catch
            {
                return;
            }
            List<string> missing = new List<string>();
            for (int i = 0; i < mdls.Length; i++)
            {
                // A .mdl counts as missing its definition when no file with the same name and a
                // .def extension exists beside it.
                string defPath = Path.ChangeExtension(mdls[i], ".def");
                if (!File.Exists(defPath))
                    missing.Add(mdls[i]);
            }
            if (missing.Count == 0)
            {
                MessageBox.Show(this, Loc.T("msg.redefineNone"), Loc.T("app.title"),
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            // Only the first model missing a definition is handled per run; the status line
            // reports how many were missing in total.
            string mdlPath = missing[0];
            string defOut = Path.ChangeExtension(mdlPath, ".def");
            try
            {
                // Writes a minimal entity whose Extension names the model file, so "tiger.mdl"
                // gets a "tiger.def" that points to "tiger.mdl". It is written in the ANSI
                // encoding, the list is rescanned, and the new file opens in the built-in editor.
                string def = "{game_entity\r\n\t{Extension \"" + Path.GetFileName(mdlPath) + "\"}\r\n}\r\n";
                File.WriteAllText(defOut, def, ByteUtil.Ansi);
                _ctx.Status(Loc.T("msg.redefineDone", Path.GetFileName(defOut), missing.Count));
                RefreshView();
                TextEditorForm.Edit(this, defOut);
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, ex.Message, Loc.T("app.title"), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        #endregion

        /// <summary>
        /// Compares by the column index of the clicked ListView column: 2 modified, 3 directory, 4
        /// created, 7 size, and anything else by name ignoring case.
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
                // A null on either side counts as equal.
                if (a == null || b == null)
                    return 0;
                int result;
                switch (_col)
                {
                    case 3:
                        result = String.Compare(a.Category, b.Category, StringComparison.CurrentCultureIgnoreCase);
                        break;
                    case 4:
                        result = a.Created.CompareTo(b.Created);
                        break;
                    case 2:
                        result = a.Modified.CompareTo(b.Modified);
                        break;
                    case 7:
                        result = a.Size.CompareTo(b.Size);
                        break;
                    default:
                        result = String.Compare(a.Name, b.Name, StringComparison.CurrentCultureIgnoreCase);
                        break;
                }
                // Equal keys fall back to the relative path, so rows with the same date or name
                // keep a fixed order across sorts. Descending order simply negates the result.
                if (result == 0)
                    result = String.Compare(a.Relative, b.Relative, StringComparison.OrdinalIgnoreCase);
                return _asc ? result : -result;
            }
        }
    }
}
