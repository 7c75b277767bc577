/*
 * Main application window: it builds the menu bar, a two-row top bar, a tabbed area with a side
 * panel, and a status bar, then keeps the chosen game install and mod in step with the shared
 * MainContext (_ctx) that every page reads. Startup runs in order: BuildUi creates the controls,
 * ApplyTexts labels them, LoadInstalls registers only the saved game directory, and a full scan is
 * queued for after the window is shown. Picking a version calls ApplyInstall, which calls
 * RefreshModCombo and then ApplyModSelection; most changes end with _ctx.NotifyChanged so pages
 * reload. The _refreshing flag mutes combo handlers while lists are refilled in code, and every
 * tab except the model tab is built on its first visit.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using TortaNor.Core;

namespace TortaNor.UI
{
    internal sealed class MainForm : Form
    {
        /// <summary>
        /// Persisted settings shared with the dialogs; handlers in this form that change a field
        /// call Save straight away.
        /// </summary>
        private readonly Settings _settings;
        /// <summary>
        /// Shared state for every page and the side panel. GameDir, Game, ProfileName,
        /// SelectedModName, CopyMode and DevMode are written here, and NotifyChanged tells the
        /// pages to reread them.
        /// </summary>
        private readonly MainContext _ctx = new MainContext();

        /// <summary>
        /// True while a combo is refilled in code. OnVersionChanged and OnModChanged return early
        /// while it is set, so filling a list does not persist a selection or reload an install.
        /// </summary>
        private bool _refreshing;
        /// <summary>
        /// An empty string means no game is selected; callers test Length rather than null.
        /// </summary>
        private string _gameDir = "";
        /// <summary>
        /// Null when no install is selected.
        /// </summary>
        private GameInfo _game;
        /// <summary>
        /// Combo index i shows install i. SelectedInstall and RefreshVersionCombo depend on this
        /// alignment, so the list and the combo items must always be rebuilt together.
        /// </summary>
        private List<GameInstall> _installs = new List<GameInstall>();

        // ---- 菜单 ----
        private MenuStrip _menu;
        /// <summary>
        /// Menu items are created without text; ApplyTexts assigns every caption, so a language
        /// switch relabels them all in one place.
        /// </summary>
        private ToolStripMenuItem _miFile, _miInstallPkg, _miInstallBatch, _miPack, _miOpenMod, _miExit;
        private ToolStripMenuItem _miTools, _miInstall, _miDelete, _miBackup, _miCompat, _miPreflight, _miAudit, _miLaunchGame, _miLaunchEditor,
                                  _miWotPaint, _miWtPaint, _miRefresh, _miModManager, _miEditMod;
        private ToolStripMenuItem _miCopyDesktop, _miCopyDesktopAll, _miCopyOther, _miBmpTool, _miMaxDir, _miOpenMaxDir, _miUpdateFiles;
        private ToolStripMenuItem _miView, _miLanguage, _miSettings, _miPanel;
        private ToolStripMenuItem _miHelp, _miAbout, _miLicenses, _miLogs, _miSelfTest, _miSysInfo;
        /// <summary>
        /// One item per language plus an "auto" item; each Tag holds the code that SetLanguage
        /// stores and ApplyTexts compares with Loc.Preference to place the check mark.
        /// </summary>
        private readonly List<ToolStripMenuItem> _langItems = new List<ToolStripMenuItem>();

        // ---- 顶部 ----
        private Label _lblVersion, _lblMod, _lblExe;
        /// <summary>
        /// The version combo shows InstallItem entries or a single placeholder string; the mod
        /// combo shows ModComboItem entries.
        /// </summary>
        private ComboBox _verCombo, _modCombo;
        /// <summary>
        /// Each box writes its state into settings and saves it when toggled; the copy and dev
        /// boxes also write into _ctx.
        /// </summary>
        private CheckBox _quick, _chkCopy, _chkDev;
        private Button _bCreateMod, _bBrowseExe, _bSaveExe, _bRefresh, _bRun, _bEditor;
        private TextBox _exeBox;

        // ---- 页签 ----
        private TabControl _tabs;
        private TabPage _tabModel, _tabMod, _tabStuff, _tabExt, _tabInc, _tabFx;
        /// <summary>
        /// The model page is built during BuildMiddle. The pages below are created by EnsurePage on
        /// first visit and stay null until then, so code that reaches them checks for null first.
        /// </summary>
        private ModelPage _modelPage;
        private ModLoadPage _modPage;
        private StuffEditorControl _stuffPage;
        private ExtPage _extPage;
        private IncPage _incPage;
        private FxPage _fxPage;
        /// <summary>
        /// Side panel that loads the definition of the model selected on the model page.
        /// </summary>
        private ModelPanel _modelPanel;
        /// <summary>
        /// Assigned at the end of BuildMiddle; ApplySidePanel does nothing before that.
        /// </summary>
        private SplitContainer _split;
        // 右侧面板是固定宽度：窗口尺寸变化结束时把分隔条按右侧宽度归位——
        // 控件再多也不会因为自动分摊而膨胀。
        private bool _splitSized;
        /// <summary>
        /// Wanted right-panel width in pixels. It starts at 330 and is replaced with the measured
        /// width after each user drag of the splitter.
        /// </summary>
        private int _panel2Width = 330;

        // ---- 状态栏 ----
        private ToolStripStatusLabel _status, _prot;

        /// <summary>取当前右侧面板的实际宽度（取不到时用默认值）。</summary>
        private static int Panel2Width(SplitContainer split)
        {
            // Any exception while reading the split's geometry falls back to the 330-pixel
            // default.
            try
            {
                // Right width is total width minus left width minus the bar. Example: width 1100,
                // distance 760, bar 6 gives 334. A result of zero or less also falls back to 330.
                int failLeft = split.Width - split.SplitterDistance - split.SplitterWidth;   // 当前实际右侧宽
                return failLeft > 0 ? failLeft : 330;
            }
            catch { return 330; }
        }

        /// <summary>
        /// Moves the splitter so the right panel keeps _panel2Width, with the left panel held at
        /// 520 pixels or more and the right at 300 or more. Called once on first sizing, after each
        /// window resize ends, and when the panel is shown again.
        /// </summary>
        private void ApplySplitWidth(SplitContainer split)
        {
            // A collapsed right panel has no width to keep, so the splitter is left alone.
            if (split == null || split.Panel2Collapsed) return;
            try
            {
                // 小于面板最小宽时（最小化/还原时尺寸未定型）绝不动分隔条，避免负值夹在 0 再回弹造成跳动
                if (split.Width < 830) return;
                // Largest left width that still leaves 300 pixels on the right. Example: width
                // 1100, bar 6 gives 794.
                int maxLeftCap = split.Width - 300 - split.SplitterWidth;     // 右侧至少 300
                // Left width that gives the right exactly _panel2Width. Example: 1100 − 330 − 6 =
                // 764, which lies within 520..794 and is used as is.
                int leftWant = split.Width - _panel2Width - split.SplitterWidth;   // 右侧固定 _panel2Width
                // The minimum is applied before the cap. Because width is at least 830 here, the
                // cap is at least 524, so the two limits never cross. Example: width 830 gives a
                // wanted 494, raised to 520, leaving 304 on the right.
                if (leftWant < 520) leftWant = 520;
                if (leftWant > maxLeftCap) leftWant = maxLeftCap;
                // Skips assignments that would move the bar by less than 2 pixels, so repeated
                // calls at the same size leave it still.
                if (Math.Abs(split.SplitterDistance - leftWant) < 2) return;
                split.SplitterDistance = leftWant;
                // The minimum sizes are set after the distance, so the distance just set already
                // satisfies them.
                split.Panel1MinSize = 520;
                split.Panel2MinSize = 300;
            }
            catch { }
        }

        /// <summary>
        /// The order is required. ApplyTexts touches every control, so it must follow BuildUi, and
        /// the Loc.Changed handler is attached only after the first labelling. Dispose detaches
        /// both event handlers attached here.
        /// </summary>
        public MainForm(Settings settings)
        {
            _settings = settings;
            _ctx.Settings = settings;

            // Tick counts taken around each step feed the startup timing line logged below.
            int i0 = Environment.TickCount;
            BuildUi();
            int i1 = Environment.TickCount;
            ApplyTexts();
            Loc.Changed += OnLocChanged;
            // The same title is set again by ApplyTexts on every language change.
            Text = Loc.T("app.title") + " Mow_tank 1.0";
            // Uses the executable's own icon; if extraction throws, the form keeps its default
            // icon.
            try { Icon = Icon.ExtractAssociatedIcon(Application.ExecutablePath); } catch { }

            _ctx.ModListChanged += OnModListChanged;
            // Must run after BuildUi, because the recursive walk attaches drop handlers only to
            // controls that already exist.
            EnableDrop(this);
            // When the saved value differs from the current state, this raises CheckedChanged,
            // whose handler writes QuickRepair back and saves settings.
            _quick.Checked = settings.QuickRepair;

            int i2 = Environment.TickCount;
            // Registers only the saved directory so startup stays short; the full machine scan
            // runs later from the Shown handler.
            LoadInstalls(settings.GameDirectory);
            Logger.Info("startup: " + BootTrace.Summary()
                + "建界面 " + (i1 - i0) + "ms, 控件与文案 " + (i2 - i1)
                + "ms, 扫描本机安装 " + (Environment.TickCount - i2)
                + "ms（合计 " + BootTrace.ElapsedMs + "ms）");

            // After the window first appears, refreshes the protection label and queues
            // RescanInstalls through BeginInvoke so the scan runs after the first paint. If
            // BeginInvoke throws, the scan runs directly instead.
            Shown += delegate { UpdateProtectionLabel(); try { BeginInvoke((MethodInvoker)RescanInstalls); } catch { RescanInstalls(); } };
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                Loc.Changed -= OnLocChanged;
                _ctx.ModListChanged -= OnModListChanged;
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Raised by Loc; relabels the whole form in the new language.
        /// </summary>
        private void OnLocChanged(object sender, EventArgs e)
        {
            ApplyTexts();
        }

        /// <summary>界面自检用：切到第 index 页（不建页）。</summary>
        public void SelectTabForSnapshot(int index)
        {
            // An index outside the existing tabs is ignored.
            if (_tabs == null || index < 0 || index >= _tabs.TabPages.Count) return;
            _tabs.SelectedIndex = index;
        }

        /// <summary>界面自检用：在“模型”页的模型下拉里选中指定模型。</summary>
        public void SelectModelForSnapshot(string name)
        {
            // Forwards only when the model page exists.
            if (_modelPage != null) _modelPage.SelectModelForSnapshot(name);
        }

        /// <summary>界面自检用：切到模型页的某个子页签。</summary>
        public void SelectModelSubTabForSnapshot(int index)
        {
            if (_modelPage != null) _modelPage.SelectSubTabForSnapshot(index);
        }

        /// <summary>
        /// The mod set changed on disk. Both caches are dropped before the combo is refilled, so
        /// the list is read again, and the current mod name is preferred so the selection stays put
        /// when that mod still exists.
        /// </summary>
        private void OnModListChanged(object sender, EventArgs e)
        {
            ModManager.InvalidateCache();
            ModEditor.InvalidateFileCache();
            RefreshModCombo(_ctx.SelectedModName);
            _ctx.NotifyChanged();
        }

        // =====================================================================
        // UI
        // =====================================================================
        private void BuildUi()
        {
            // Layout is suspended while the four regions are created and docked, then resumed once
            // with a full layout pass.
            int t0 = Environment.TickCount;
            SuspendLayout();
            Font = UiKit.UiFont;
            UiKit.StyleForm(this);
            StartPosition = FormStartPosition.CenterScreen;
            // Initial client area is 1120×720; the window cannot shrink below 940×620.
            ClientSize = new Size(1120, 720);
            MinimumSize = new Size(940, 620);

            _menu = BuildMenu();
            int t1 = Environment.TickCount;

            Control top = BuildTop();
            int t2 = Environment.TickCount;
            Control middle = BuildMiddle();
            int t3 = Environment.TickCount;
            Control status = BuildStatus();

            middle.Dock = DockStyle.Fill;
            status.Dock = DockStyle.Bottom;
            top.Dock = DockStyle.Top;
            // 80 pixels holds BuildTop's two 38-pixel rows plus its 2-pixel top and bottom padding
            // (38 + 38 + 2 + 2).
            top.Height = 80;

            _menu.Dock = DockStyle.Top;

            // WinForms docks controls in reverse order of addition, so the Fill region goes in
            // first and the menu last. The menu then takes the top edge, the top bar sits under
            // it, the status bar takes the bottom, and the middle fills what is left.
            Controls.Add(middle);
            Controls.Add(status);
            Controls.Add(top);
            Controls.Add(_menu);
            MainMenuStrip = _menu;
            ResumeLayout(true);

            Logger.Info("startup: 菜单 " + (t1 - t0) + "ms, 顶部 " + (t2 - t1)
                + "ms, 中部（模型页+右侧面板）" + (t3 - t2)
                + "ms, 状态栏与挂载 " + (Environment.TickCount - t3) + "ms");
        }

        /// <summary>
        /// Creates the four menus with empty captions and wires each item to a handler in this
        /// form. Some commands are reachable from two items, for example package install, pack, and
        /// open mod folder.
        /// </summary>
        private MenuStrip BuildMenu()
        {
            MenuStrip menu = new MenuStrip();
            menu.Dock = DockStyle.Fill;
            menu.Font = UiKit.UiFont;
            UiKit.StyleMenu(menu);

            // 文件
            _miFile = new ToolStripMenuItem();
            // Both this item and _miInstall in the Tools menu open the same InstallPackage dialog.
            _miInstallPkg = new ToolStripMenuItem(); _miInstallPkg.Click += delegate { InstallPackage(); };
            _miInstallBatch = new ToolStripMenuItem(); _miInstallBatch.Click += delegate { InstallBatch(); };
            _miPack = new ToolStripMenuItem(); _miPack.Click += delegate { PackSelected(); };
            _miOpenMod = new ToolStripMenuItem(); _miOpenMod.Click += delegate { OpenModFolder(); };
            _miExit = new ToolStripMenuItem(); _miExit.Click += delegate { Close(); };
            _miFile.DropDownItems.Add(_miInstallPkg);
            _miFile.DropDownItems.Add(_miInstallBatch);
            _miFile.DropDownItems.Add(_miPack);
            _miFile.DropDownItems.Add(new ToolStripSeparator());
            _miFile.DropDownItems.Add(_miOpenMod);
            _miFile.DropDownItems.Add(_miExit);

            // 工具
            _miTools = new ToolStripMenuItem();
            _miInstall = new ToolStripMenuItem(); _miInstall.Click += delegate { InstallPackage(); };
            _miDelete = new ToolStripMenuItem(); _miDelete.Click += delegate { DeleteSelected(); };
            _miBackup = new ToolStripMenuItem(); _miBackup.Click += delegate { BackupSelected(); };
            _miCompat = new ToolStripMenuItem(); _miCompat.Click += delegate { CheckModCompat(); };
            _miPreflight = new ToolStripMenuItem(); _miPreflight.Click += delegate { RunModPreflight(); };
            _miAudit = new ToolStripMenuItem(); _miAudit.Click += delegate { RunReadAudit(); };
            _miLaunchGame = new ToolStripMenuItem(); _miLaunchGame.Click += delegate { Launch(false); };
            _miLaunchEditor = new ToolStripMenuItem(); _miLaunchEditor.Click += delegate { Launch(true); };
            _miWotPaint = new ToolStripMenuItem(); _miWotPaint.Click += delegate { InstallPaint(true); };
            _miWtPaint = new ToolStripMenuItem(); _miWtPaint.Click += delegate { InstallPaint(false); };
            _miRefresh = new ToolStripMenuItem(); _miRefresh.Click += delegate { RefreshAll(); };
            _miModManager = new ToolStripMenuItem(); _miModManager.Click += delegate { OpenModFolder(); };
            _miEditMod = new ToolStripMenuItem(); _miEditMod.Click += delegate { EditSelectedMod(); };
            _miCopyDesktop = new ToolStripMenuItem(); _miCopyDesktop.Click += delegate { CopyModToDesktop(); };
            _miCopyDesktopAll = new ToolStripMenuItem(); _miCopyDesktopAll.Click += delegate { CopyAllModsToDesktop(); };
            _miCopyOther = new ToolStripMenuItem(); _miCopyOther.Click += delegate { CopyModToOtherVersion(); };
            _miBmpTool = new ToolStripMenuItem(); _miBmpTool.Click += delegate { RunBmpToTgaTool(); };
            _miMaxDir = new ToolStripMenuItem(); _miMaxDir.Click += delegate { SetMaxExportFolder(); };
            _miOpenMaxDir = new ToolStripMenuItem(); _miOpenMaxDir.Click += delegate { OpenMaxExportFolder(); };
            _miUpdateFiles = new ToolStripMenuItem(); _miUpdateFiles.Click += delegate { UpdateModelFiles(); };

            _miTools.DropDownItems.Add(_miInstall);
            // Second entry for PackSelected in the Tools menu; it is not kept in a field, so its
            // caption copies _miPack's whenever ApplyTexts sets that one.
            ToolStripMenuItem packTools = new ToolStripMenuItem(); packTools.Click += delegate { PackSelected(); };
            _miPack.TextChanged += delegate { packTools.Text = _miPack.Text; };
            _miTools.DropDownItems.Add(packTools);
            _miTools.DropDownItems.Add(_miBackup);
            _miTools.DropDownItems.Add(_miDelete);
            _miTools.DropDownItems.Add(_miCompat);
            _miTools.DropDownItems.Add(_miPreflight);
            _miTools.DropDownItems.Add(_miAudit);
            _miTools.DropDownItems.Add(new ToolStripSeparator());
            _miTools.DropDownItems.Add(_miLaunchGame);
            _miTools.DropDownItems.Add(_miLaunchEditor);
            _miTools.DropDownItems.Add(new ToolStripSeparator());
            _miTools.DropDownItems.Add(_miWotPaint);
            _miTools.DropDownItems.Add(_miWtPaint);
            _miTools.DropDownItems.Add(new ToolStripSeparator());
            _miTools.DropDownItems.Add(_miCopyDesktop);
            _miTools.DropDownItems.Add(_miCopyDesktopAll);
            _miTools.DropDownItems.Add(_miCopyOther);
            _miTools.DropDownItems.Add(new ToolStripSeparator());
            _miTools.DropDownItems.Add(_miBmpTool);
            _miTools.DropDownItems.Add(_miMaxDir);
            _miTools.DropDownItems.Add(_miOpenMaxDir);
            _miTools.DropDownItems.Add(new ToolStripSeparator());
            _miTools.DropDownItems.Add(_miEditMod);
            _miTools.DropDownItems.Add(_miRefresh);
            _miTools.DropDownItems.Add(_miUpdateFiles);

            // 查看
            _miView = new ToolStripMenuItem();
            _miLanguage = new ToolStripMenuItem();
            BuildLanguageMenu(_miLanguage);
            _miSettings = new ToolStripMenuItem(); _miSettings.Click += delegate { ShowSettings(); };
            // Ctrl+H toggles the side panel through the delegate BuildMiddle stores in _ctx;
            // BuildMenu runs first, so the click handler checks for null.
            _miPanel = new ToolStripMenuItem(); _miPanel.ShortcutKeys = Keys.Control | Keys.H;
            _miPanel.Click += delegate { if (_ctx != null && _ctx.ToggleSidePanel != null) _ctx.ToggleSidePanel(); };
            _miView.DropDownItems.Add(_miLanguage);
            _miView.DropDownItems.Add(_miSettings);
            _miView.DropDownItems.Add(new ToolStripSeparator());
            _miView.DropDownItems.Add(_miPanel);

            // 帮助
            _miHelp = new ToolStripMenuItem();
            _miAbout = new ToolStripMenuItem(); _miAbout.Click += delegate { ShowAbout(); };
            _miLicenses = new ToolStripMenuItem(); _miLicenses.Click += delegate { ShowLicenses(null); };
            // Opens the logger's folder in the shell.
            _miLogs = new ToolStripMenuItem(); _miLogs.Click += delegate { GameLauncher.OpenFolder(Logger.LogDirectory); };
            _miSelfTest = new ToolStripMenuItem(); _miSelfTest.Click += delegate { RunSelfTest(); };
            _miSysInfo = new ToolStripMenuItem(); _miSysInfo.Click += delegate { ShowSystemInfo(); };
            _miHelp.DropDownItems.Add(_miAbout);
            _miHelp.DropDownItems.Add(_miSysInfo);
            _miHelp.DropDownItems.Add(_miLicenses);
            _miHelp.DropDownItems.Add(new ToolStripSeparator());
            _miHelp.DropDownItems.Add(_miLogs);
            _miHelp.DropDownItems.Add(_miSelfTest);

            menu.Items.Add(_miFile);
            menu.Items.Add(_miTools);
            menu.Items.Add(_miView);
            menu.Items.Add(_miHelp);
            return menu;
        }

        /// <summary>
        /// Adds an "auto" item first, then one item per entry in Loc.Languages, and records all of
        /// them in _langItems. Language items get their display name here; ApplyTexts relabels only
        /// the auto item.
        /// </summary>
        private void BuildLanguageMenu(ToolStripMenuItem parent)
        {
            ToolStripMenuItem auto = new ToolStripMenuItem();
            auto.Tag = "auto";
            // The handler reads the code from the clicked item's Tag instead of capturing loop
            // variables, so one handler shape serves every item.
            auto.Click += delegate(object s, EventArgs e) { SetLanguage((string)((ToolStripMenuItem)s).Tag); };
            parent.DropDownItems.Add(auto);
            _langItems.Add(auto);

            for (int i = 0; i < Loc.Languages.Count; i++)
            {
                LanguageInfo info = Loc.Languages[i];
                ToolStripMenuItem mi = new ToolStripMenuItem();
                mi.Tag = info.Code;
                mi.Text = Loc.DisplayName(info);
                mi.Click += delegate(object s, EventArgs e) { SetLanguage((string)((ToolStripMenuItem)s).Tag); };
                parent.DropDownItems.Add(mi);
                _langItems.Add(mi);
            }
        }

        /// <summary>
        /// Two fixed 38-pixel rows: row one holds version, quick repair, mod and mode controls, and
        /// row two holds the game path box with its buttons.
        /// </summary>
        private Control BuildTop()
        {
            TableLayoutPanel t = new TableLayoutPanel();
            t.Dock = DockStyle.Fill;
            t.ColumnCount = 1;
            t.RowCount = 2;
            t.Padding = new Padding(8, 2, 8, 2);
            t.Margin = Padding.Empty;
            t.RowStyles.Add(new RowStyle(SizeType.Absolute, 38f));
            t.RowStyles.Add(new RowStyle(SizeType.Absolute, 38f));

            // ---- 第一行：版本、快速修复、模型、新建模型、复制/开发 ----
            FlowLayoutPanel row1 = new FlowLayoutPanel();
            row1.Dock = DockStyle.Fill;
            row1.Margin = Padding.Empty;
            // Row one never wraps; when the window is too narrow it scrolls instead.
            row1.WrapContents = false;
            row1.AutoScroll = true;

            _lblVersion = UiKit.Label("");
            _verCombo = new ThemedComboBox();
            _verCombo.DropDownStyle = ComboBoxStyle.DropDownList;
            _verCombo.Width = 180;
            // Both combos forward to handlers that ignore their arguments, so null is passed.
            _verCombo.SelectedIndexChanged += delegate { OnVersionChanged(null, null); };

            _quick = new CheckBox();
            _quick.AutoSize = true;
            _quick.Margin = new Padding(10, 6, 10, 4);
            // Saves on every toggle, including the assignment made in the constructor.
            _quick.CheckedChanged += delegate { _settings.QuickRepair = _quick.Checked; _settings.Save(); };

            _lblMod = UiKit.Label("");
            _modCombo = new ThemedComboBox();
            _modCombo.DropDownStyle = ComboBoxStyle.DropDownList;
            _modCombo.Width = 180;
            _modCombo.SelectedIndexChanged += delegate { OnModChanged(null, null); };

            _bCreateMod = UiKit.Button("");
            _bCreateMod.Click += delegate { CreateEmptyMod(); };

            _chkCopy = new CheckBox();
            _chkCopy.AutoSize = true;
            _chkCopy.Margin = new Padding(12, 6, 6, 4);
            // Mirrors the box into _ctx.CopyMode and the EditorHandoff setting, saves, and tells
            // the pages to reread the mode.
            _chkCopy.CheckedChanged += delegate
            {
                _ctx.CopyMode = _chkCopy.Checked;
                _settings.EditorHandoff = _chkCopy.Checked;
                _settings.Save();
                _ctx.NotifyChanged();
            };

            _chkDev = new CheckBox();
            _chkDev.AutoSize = true;
            _chkDev.Margin = new Padding(6, 6, 6, 4);
            // Mirrors the box into _ctx.DevMode and the AdminMode setting, saves, and notifies the
            // pages.
            _chkDev.CheckedChanged += delegate
            {
                _ctx.DevMode = _chkDev.Checked;
                _settings.AdminMode = _chkDev.Checked;
                _settings.Save();
                _ctx.NotifyChanged();
            };
            // These run after the handlers are attached. A saved true raises CheckedChanged, which
            // copies the value into _ctx and saves; a saved false leaves the box unchecked and
            // raises no event.
            _chkCopy.Checked = _settings.EditorHandoff;
            _chkDev.Checked = _settings.AdminMode;

            row1.Controls.Add(_lblVersion);
            row1.Controls.Add(_verCombo);
            row1.Controls.Add(_quick);
            row1.Controls.Add(_lblMod);
            row1.Controls.Add(_modCombo);
            row1.Controls.Add(_bCreateMod);
            row1.Controls.Add(_chkCopy);
            row1.Controls.Add(_chkDev);
            t.Controls.Add(row1, 0, 0);

            // ---- 第二行：游戏目录 + 浏览/保存/刷新/启动 ----
            TableLayoutPanel row2 = new TableLayoutPanel();
            row2.Dock = DockStyle.Fill;
            row2.Margin = Padding.Empty;
            row2.ColumnCount = 8;
            // Every column sizes to its content except column 1, the path box, which is then given
            // the whole remaining width at 100 percent.
            for (int i = 0; i < 8; i++) row2.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            row2.ColumnStyles[1] = new ColumnStyle(SizeType.Percent, 100f);

            _lblExe = UiKit.FieldLabel("");
            _lblExe.AutoSize = true;
            // AutoSize is on, so the label's width follows its text rather than this value.
            _lblExe.Width = 150;
            _exeBox = UiKit.TextBox("", false);
            _exeBox.Dock = DockStyle.Fill;
            // Enter in the path box commits and persists the typed path, like the Save button.
            _exeBox.KeyDown += delegate(object s, KeyEventArgs e) { if (e.KeyCode == Keys.Enter) SetGameDir(_exeBox.Text, true); };
            _bBrowseExe = UiKit.Button("");
            _bBrowseExe.Click += delegate { BrowseGameDir(); };
            _bSaveExe = UiKit.Button("");
            _bSaveExe.Click += delegate { SetGameDir(_exeBox.Text, true); };
            _bRefresh = UiKit.Button("");
            _bRefresh.Click += delegate { RefreshAll(); };
            _bRun = UiKit.Button("");
            _bRun.Click += delegate { Launch(false); };
            _bEditor = UiKit.Button("");
            _bEditor.Click += delegate { Launch(true); };

            row2.Controls.Add(_lblExe, 0, 0);
            row2.Controls.Add(_exeBox, 1, 0);
            row2.Controls.Add(_bBrowseExe, 2, 0);
            row2.Controls.Add(_bSaveExe, 3, 0);
            row2.Controls.Add(_bRefresh, 4, 0);
            row2.Controls.Add(_bRun, 5, 0);
            row2.Controls.Add(_bEditor, 6, 0);
            t.Controls.Add(row2, 0, 1);
            return t;
        }

        /// <summary>
        /// Builds the page for tab 1–5 on its first visit and adds it to its tab. On every visit to
        /// those tabs it forces a layout of the page and calls NotifyChanged so the page reads the
        /// current context. Tab 0 and −1 take the default branch and return without either step. A
        /// failure is logged and the tab stays empty.
        /// </summary>
        private void EnsurePage(int index)
        {
            try
            {
                switch (index)
                {
                    case 1:
                        if (_modPage == null) { _modPage = new ModLoadPage(_ctx); _tabMod.Controls.Add(_modPage); }
                        break;
                    case 2:
                        if (_stuffPage == null) { _stuffPage = new StuffEditorControl(_ctx); _tabStuff.Controls.Add(_stuffPage); }
                        break;
                    case 3:
                        if (_extPage == null) { _extPage = new ExtPage(_ctx); _tabExt.Controls.Add(_extPage); }
                        break;
                    case 4:
                        if (_incPage == null) { _incPage = new IncPage(_ctx); _tabInc.Controls.Add(_incPage); }
                        break;
                    case 5:
                        if (_fxPage == null) { _fxPage = new FxPage(_ctx); _tabFx.Controls.Add(_fxPage); }
                        break;
                    default:
                        return;
                }
                // Layout is forced here because the page may have been added to a tab that was
                // hidden until now.
                Control pageToFlush = PageAt(index);
                if (pageToFlush != null) pageToFlush.PerformLayout();
                _ctx.NotifyChanged();

            }
            catch (Exception ex)
            {
                Logger.Error("page build failed: " + index, ex);
            }
        }

        /// <summary>
        /// The indexes follow the order in which BuildMiddle adds the tab pages; both must change
        /// together.
        /// </summary>
        private Control PageAt(int index)
        {
            switch (index)
            {
                case 0: return _modelPage;
                case 1: return _modPage;
                case 2: return _stuffPage;
                case 3: return _extPage;
                case 4: return _incPage;
                case 5: return _fxPage;
                default: return null;
            }
        }

        /// <summary>
        /// Idempotent: builds the model page once, hooks its selection to the side panel, and fills
        /// its list straight away when a mod directory is already known.
        /// </summary>
        private void EnsureModelPage()
        {
            if (_modelPage != null) return;
            int t0 = Environment.TickCount;
            _modelPage = new ModelPage(_ctx);
            _modelPage.Dock = DockStyle.Fill;
            _modelPage.SelectionChanged += delegate
            {
                // BuildMiddle creates the side panel after this page, so a selection arriving
                // earlier is dropped.
                if (_modelPanel == null) return;
                ModelEntry e = _modelPage.SelectedModel;
                // With no selection an empty definition path is passed, together with the current
                // mod directory.
                _modelPanel.LoadModel(e == null ? "" : e.DefPath, _ctx.ModDir);
            };
            _tabModel.Controls.Add(_modelPage);
            // The startup log includes the number of listed models only when a mod directory was
            // known.
            bool hadMod = _ctx.ModDir.Length > 0;
            if (hadMod) _modelPage.RefreshView(false);
            Logger.Info("startup: 模型页建好并挂载 " + (Environment.TickCount - t0)
                + "ms（进程启动后 " + BootTrace.ElapsedMs + "ms）"
                + (hadMod ? "，列表 " + _modelPage.VisibleModelNames().Count + " 个模型" : ""));
        }

        /// <summary>
        /// Left side: the tab control with the model page built at once. Right side: the model
        /// panel. Splitter handling keeps the right panel at a fixed width instead of sharing
        /// growth between both sides.
        /// </summary>
        private Control BuildMiddle()
        {
            SplitContainer split = new SplitContainer();
            split.Dock = DockStyle.Fill;
            split.Margin = Padding.Empty;
            split.Orientation = Orientation.Vertical;
            split.SplitterWidth = 6;

            // 布局一次定型：窗口每次变大都重摊分隔条会让页面间距跟着拉开
            // （之前最小化再最大化就会这样）。
            split.SizeChanged += delegate
            {
                // One-shot: positions the splitter the first time the split is at least 760 wide.
                // ApplySplitWidth itself still needs 830, so a first width between 760 and 829
                // sets the flag without moving anything, and the next ResizeEnd does the
                // placement.
                if (_splitSized || split.Width < 760) return;
                _splitSized = true;
                ApplySplitWidth(split);
            };
            // 拖动分隔条时记下右侧宽度（之后窗口变化按这个宽度归位）
            split.SplitterMoved += delegate { _panel2Width = Panel2Width(split); };
            // 调整窗口大小结束后按固定宽度归位一次
            ResizeEnd += delegate { ApplySplitWidth(split); };

            _tabs = new ThemedTabControl();
            _tabs.Dock = DockStyle.Fill;
            _tabModel = new TabPage();
            _tabMod = new TabPage();
            _tabStuff = new TabPage();
            _tabExt = new TabPage();
            _tabInc = new TabPage();
            _tabFx = new TabPage();
            // Built before the tab pages are added to the control and before _modelPanel exists,
            // which is why its selection handler checks for a missing panel.
            EnsureModelPage();
            // Attached before the pages are added; index 0 falls through EnsurePage's default
            // branch, so selecting the first tab while pages are added does nothing.
            _tabs.SelectedIndexChanged += delegate { EnsurePage(_tabs.SelectedIndex); };
            _tabs.TabPages.Add(_tabModel);
            _tabs.TabPages.Add(_tabMod);
            _tabs.TabPages.Add(_tabStuff);
            _tabs.TabPages.Add(_tabExt);
            _tabs.TabPages.Add(_tabInc);
            _tabs.TabPages.Add(_tabFx);
            UiKit.StyleTabs(_tabs);
            split.Panel1.Controls.Add(_tabs);

            int t0 = Environment.TickCount;
            _modelPanel = new ModelPanel(_ctx);
            split.Panel2.Controls.Add(_modelPanel);
            Logger.Info("startup: 右侧参数面板 " + (Environment.TickCount - t0) + "ms");
            _split = split;

            // 右侧模型/贴图参数面板显隐（Ctrl+H / 查看菜单）
            _ctx.ToggleSidePanel = delegate { ToggleSidePanel(); };
            // Applies the saved hidden state once _split is set.
            ApplySidePanel();
            return split;
        }

        /// <summary>
        /// Flips the saved hidden flag, tries to save it (a failed save is ignored, so the toggle
        /// still takes effect for this session), applies it, and reports the new state on the
        /// status bar.
        /// </summary>
        private void ToggleSidePanel()
        {
            if (_ctx.Settings == null) return;
            bool nowHidden = !_ctx.Settings.SidePanelHidden;
            _ctx.Settings.SidePanelHidden = nowHidden;
            try { _ctx.Settings.Save(); } catch { }
            ApplySidePanel();
            _ctx.Status(Loc.T(nowHidden ? "msg.panelHidden" : "msg.panelShown"));
        }

        private void ApplySidePanel()
        {
            SplitContainer split = _split;
            if (split == null) return;
            bool hide = _ctx.Settings != null && _ctx.Settings.SidePanelHidden;
            try
            {
                // Returns early only when the panel is already shown and should stay shown. Hiding
                // always assigns, and showing re-pins the right width.
                if (split.Panel2Collapsed == hide && !hide) return;
                split.Panel2Collapsed = hide;
                if (!hide) ApplySplitWidth(split);
            }
            catch { }
        }

        private Control BuildStatus()
        {
            StatusStrip st = new StatusStrip();
            st.Dock = DockStyle.Fill;
            st.Margin = Padding.Empty;
            UiKit.StyleStatus(st);
            st.SizingGrip = false;
            _status = new ToolStripStatusLabel();
            _status.Spring = true;
            _status.TextAlign = ContentAlignment.MiddleLeft;
            _prot = new ToolStripStatusLabel();
            _prot.AutoSize = true;
            st.Items.Add(_status);
            st.Items.Add(_prot);

            // Routes every _ctx.Status message from this form and the pages to the left status
            // label.
            _ctx.StatusSink = delegate(string text)
            {
                if (_status != null) _status.Text = text;
            };
            return st;
        }

        // =====================================================================
        // 文案
        // =====================================================================
        private void ApplyTexts()
        {
            Text = Loc.T("app.title") + " Mow_tank 1.0";
            _miFile.Text = Loc.T("menu.file");
            _miInstallPkg.Text = Loc.T("menu.importPackage");
            _miInstallBatch.Text = Loc.T("menu.installBatch");
            _miPack.Text = Loc.T("menu.exportPackage");
            _miOpenMod.Text = Loc.T("menu.openModDir");
            _miExit.Text = Loc.T("menu.exit");

            _miTools.Text = Loc.T("menu.tools");
            _miInstall.Text = Loc.T("menu.installModel");
            _miDelete.Text = Loc.T("menu.deleteModel");
            _miBackup.Text = Loc.T("menu.backupModel");
            _miCompat.Text = Loc.T("menu.compatCheck");
            _miPreflight.Text = Loc.T("menu.preflight");
            _miAudit.Text = Loc.T("menu.auditRead");
            _miLaunchGame.Text = Loc.T("menu.launchGame");
            _miLaunchEditor.Text = Loc.T("menu.launchEditor");
            _miWotPaint.Text = Loc.T("menu.wotPaint");
            _miWtPaint.Text = Loc.T("menu.wtPaint");
            _miRefresh.Text = Loc.T("menu.refreshList");
            _miModManager.Text = Loc.T("menu.modManager");
            _miEditMod.Text = Loc.T("menu.editMod");
            _miCopyDesktop.Text = Loc.T("menu.copyDesktop");
            _miCopyDesktopAll.Text = Loc.T("menu.copyDesktopAll");
            _miCopyOther.Text = Loc.T("menu.copyOtherVersion");
            _miBmpTool.Text = Loc.T("menu.bmpToTga");
            _miMaxDir.Text = Loc.T("menu.maxDir");
            _miOpenMaxDir.Text = Loc.T("menu.openMaxDir");
            _miUpdateFiles.Text = Loc.T("menu.updateFiles");

            _miView.Text = Loc.T("menu.view");
            _miLanguage.Text = Loc.T("menu.language");
            _miSettings.Text = Loc.T("menu.settings");
            _miPanel.Text = Loc.T("menu.showHide");
            _miHelp.Text = Loc.T("menu.help");
            _miAbout.Text = Loc.T("menu.about");
            _miSysInfo.Text = Loc.T("menu.systemInfo");
            _miLicenses.Text = Loc.T("menu.licenses");
            _miLogs.Text = Loc.T("menu.openLogs");
            _miSelfTest.Text = Loc.T("menu.runSelfTest");

            // Only the auto item is relabelled here. Every item is checked or unchecked by a
            // case-insensitive comparison of its Tag with Loc.Preference, so exactly the item
            // matching the preference is checked.
            for (int i = 0; i < _langItems.Count; i++)
            {
                string code = (string)_langItems[i].Tag;
                if (string.Equals(code, "auto", StringComparison.OrdinalIgnoreCase))
                    _langItems[i].Text = Loc.T("menu.languageAuto");
                _langItems[i].Checked = string.Equals(code, Loc.Preference, StringComparison.OrdinalIgnoreCase);
            }

            _lblVersion.Text = Loc.T("label.version");
            _quick.Text = Loc.T("label.quickRepair");
            _lblMod.Text = Loc.T("label.mod");
            _bCreateMod.Text = Loc.T("btn.createEmptyMod");
            _chkCopy.Text = Loc.T("chk.copy");
            _chkDev.Text = Loc.T("chk.dev");

            _lblExe.Text = Loc.T("label.gameExe");
            _bBrowseExe.Text = Loc.T("btn.browse");
            _bSaveExe.Text = Loc.T("btn.save");
            _bRefresh.Text = Loc.T("btn.reload");
            _bRun.Text = Loc.T("btn.runGame");
            _bEditor.Text = Loc.T("btn.runEditor");

            _tabModel.Text = Loc.T("tab.models");
            _tabMod.Text = Loc.T("tab.modload");
            _tabStuff.Text = Loc.T("tab.stuff");
            _tabExt.Text = Loc.T("tab.ext");
            _tabInc.Text = Loc.T("tab.inc");
            _tabFx.Text = Loc.T("tab.fx");

            // A language switch replaces any status message with the ready text.
            _status.Text = Loc.T("status.ready");
            UpdateProtectionLabel();
            // Rebuilds or relabels the version combo so the install names and the placeholder
            // follow the new language.
            UpdateVersionComboText();
        }

        // =====================================================================
        // 游戏与模组
        // =====================================================================
        private void LoadInstalls(string preferredDir)
        {
            _installs = new List<GameInstall>();
            GameInstall preferred = GameScanner.AddManual(_installs, preferredDir);
            RefreshVersionCombo(preferred);

            if (preferred != null) { ApplyInstall(preferred, false); return; }
            ApplyInstall(null, false);

            bool missing = !string.IsNullOrEmpty(preferredDir) && !System.IO.Directory.Exists(preferredDir);
            // ApplyInstall(null) has just emptied the path box; it is refilled with the missing
            // path so the user can see and correct it.
            if (missing) { _exeBox.Text = preferredDir; _ctx.Status(Loc.T("msg.gameDirMissing", preferredDir)); }
            else _ctx.Status(Loc.T("msg.noGamesFound"));
        }

        /// <summary>
        /// Full scan queued from Shown. It replaces the list only when the scan found more installs
        /// than the startup list, so an equal or smaller result leaves the current state alone. If
        /// the current directory is among the results, the selection is kept without re-applying;
        /// otherwise the first result is applied without saving it. Example: saved folder missing,
        /// so the list is empty, and the scan finds 2, so fresh[0] becomes active.
        /// </summary>
        private void RescanInstalls()
        {
            try
            {
                string prefer = _ctx.GameDir;
                List<GameInstall> fresh = GameScanner.Scan(prefer);
                if (fresh.Count <= _installs.Count) return;
                _installs = fresh;
                GameInstall sel = FindInstall(prefer);
                bool matchedUser = sel != null;
                if (sel == null && fresh.Count > 0) sel = fresh[0];
                RefreshVersionCombo(sel);
                // A matched user directory is only reselected in the combo, because the install is
                // already applied.
                if (sel != null && !matchedUser) ApplyInstall(sel, false);
            }
            catch (Exception ex) { Logger.Error("startup rescan failed", ex); }
        }

        /// <summary>
        /// Normalizes the path by trimming, stripping quotes, making it absolute and removing
        /// trailing backslashes, then compares it case-insensitively with each install's directory.
        /// If GetFullPath throws, the trimmed text is used as is. Example: "\"D:\\\"" becomes "D:"
        /// and is restored to "D:\\" so drive roots match.
        /// </summary>
        private GameInstall FindInstall(string dir)
        {
            if (string.IsNullOrEmpty(dir)) return null;
            string want;
            try { want = System.IO.Path.GetFullPath(dir.Trim().Trim('"')).TrimEnd('\\'); }
            catch { want = dir.Trim().Trim('"').TrimEnd('\\'); }
            if (want.Length == 2 && want[1] == ':') want += "\\";
            for (int i = 0; i < _installs.Count; i++)
                if (string.Equals(_installs[i].Directory, want, StringComparison.OrdinalIgnoreCase))
                    return _installs[i];
            return null;
        }

        /// <summary>
        /// Rebuilds the combo from _installs with _refreshing set, so no selection handler runs. An
        /// empty list shows one disabled placeholder entry. A selection not found in the list falls
        /// back to index 0.
        /// </summary>
        private void RefreshVersionCombo(GameInstall select)
        {
            if (_verCombo == null) return;
            _refreshing = true;
            try
            {
                _verCombo.Items.Clear();
                for (int i = 0; i < _installs.Count; i++) _verCombo.Items.Add(new InstallItem(_installs[i]));
                if (_installs.Count == 0)
                {
                    _verCombo.Items.Add(Loc.T("msg.noGamesFound"));
                    _verCombo.SelectedIndex = 0;
                    _verCombo.Enabled = false;
                    return;
                }
                _verCombo.Enabled = true;
                int sel = 0;
                if (select != null)
                {
                    int pos = _installs.IndexOf(select);
                    if (pos >= 0) sel = pos;
                }
                _verCombo.SelectedIndex = sel;
            }
            finally { _refreshing = false; }
        }

        /// <summary>
        /// With installs, rebuilds the list around the current selection so names are relocalized.
        /// Without installs, only the placeholder's text is replaced in place.
        /// </summary>
        private void UpdateVersionComboText()
        {
            if (_installs.Count > 0) RefreshVersionCombo(SelectedInstall());
            else if (_verCombo != null && _verCombo.Items.Count > 0)
            {
                _refreshing = true;
                try { _verCombo.Items[0] = Loc.T("msg.noGamesFound"); }
                finally { _refreshing = false; }
            }
        }

        /// <summary>
        /// Combo entry for an install, shown as year, two spaces, then the localized name; it shows
        /// empty text when the install has no game info.
        /// </summary>
        private sealed class InstallItem
        {
            public readonly GameInstall Install;
            public InstallItem(GameInstall install) { Install = install; }
            public override string ToString()
            {
                if (Install == null || Install.Game == null) return "";
                return Install.Game.Year + "  " + Install.Game.LocalizedName;
            }
        }

        /// <summary>
        /// Combo entry that keeps the mod's folder name as the key and shows its display text.
        /// </summary>
        private sealed class ModComboItem
        {
            public string Name;
            private readonly string _text;
            public ModComboItem(string name, string text) { Name = name; _text = text; }
            public override string ToString() { return _text; }
        }

        private GameInstall SelectedInstall()
        {
            // The placeholder entry shown for an empty list sits at index 0 but fails the bounds
            // check against _installs, so it yields null.
            if (_verCombo == null || _verCombo.SelectedIndex < 0 || _verCombo.SelectedIndex >= _installs.Count) return null;
            return _installs[_verCombo.SelectedIndex];
        }

        /// <summary>
        /// Builds the text key from the numeric value of the current protection level and appends "
        /// !" when the integrity check has failed.
        /// </summary>
        private void UpdateProtectionLabel()
        {
            if (_prot == null) return;
            string lvl = Loc.T("prot.level" + (int)Protection.CurrentLevel);
            _prot.Text = Loc.T("status.protection") + ": " + lvl + (Protection.IntegrityFailed ? " !" : "");
        }

        private void BrowseGameDir()
        {
            using (FolderBrowserDialog d = new FolderBrowserDialog())
            {
                d.Description = Loc.T("label.gameExe");
                d.ShowNewFolderButton = false;
                // Opens at the current game folder only if it still exists.
                if (_gameDir.Length > 0 && System.IO.Directory.Exists(_gameDir)) d.SelectedPath = _gameDir;
                if (d.ShowDialog(this) == DialogResult.OK) SetGameDir(d.SelectedPath, true);
            }
        }

        /// <summary>
        /// Validates a typed or browsed folder. A blank or nonexistent path clears the selection
        /// and, when persisting, the saved directory as well. A folder not detected as a game only
        /// warns when persisting and otherwise keeps the current state. A detected folder is
        /// registered, selected in the combo and applied. Example: "\"C:\\Games\\X\\\"" becomes
        /// "C:\\Games\\X".
        /// </summary>
        private void SetGameDir(string dir, bool persist)
        {
            string d = (dir == null ? "" : dir.Trim().Trim('"')).TrimEnd('\\');
            // A bare drive such as "C:" gets its backslash back so it names the root rather than a
            // relative path.
            if (d.Length == 2 && d[1] == ':') d += "\\";
            if (d.Length == 0 || !System.IO.Directory.Exists(d))
            { _exeBox.Text = ""; ApplyInstall(null, false); if (persist) { _settings.GameDirectory = ""; _settings.Save(); } return; }

            GameInfo det = GameRegistry.Detect(d);
            if (det == null) { if (persist) MessageBox.Show(this, Loc.T("msg.notAGameDir"), Loc.T("app.title"), MessageBoxButtons.OK, MessageBoxIcon.Warning); return; }
            GameInstall inst = GameScanner.AddManual(_installs, d);
            if (inst == null) return;
            RefreshVersionCombo(inst);
            ApplyInstall(inst, persist);
        }

        /// <summary>
        /// Pushes one install (or none) into the form, the path box and _ctx. _ctx.GameDir must be
        /// set before RefreshModCombo, which reads it. The mod list prefers the saved mod name, and
        /// the profile is the first one ModManager lists.
        /// </summary>
        private void ApplyInstall(GameInstall inst, bool persist)
        {
            _game = inst == null ? null : inst.Game;
            _gameDir = inst == null ? "" : inst.Directory;
            _exeBox.Text = _gameDir;
            // The game index is stored even when persist is false; it reaches disk only with the
            // next Save.
            if (_game != null) _settings.GameIndex = _game.Index;
            if (persist) { _settings.GameDirectory = _gameDir; _settings.Save(); }
            _ctx.GameDir = _gameDir;
            _ctx.Game = _game;
            _ctx.ProfileName = FirstProfile();
            RefreshModCombo(_settings.ModName);
            _ctx.NotifyChanged();
        }

        /// <summary>
        /// Empty when no game is selected or the game has no profiles.
        /// </summary>
        private string FirstProfile()
        {
            if (_game == null) return "";
            List<ProfileEntry> ps = ModManager.Profiles(_game, _gameDir);
            return ps.Count > 0 ? ps[0].Name : "";
        }

        /// <summary>
        /// A user pick in the version combo is persisted; picks made in code are muted by
        /// _refreshing.
        /// </summary>
        private void OnVersionChanged(object sender, EventArgs e)
        {
            if (_refreshing) return;
            GameInstall inst = SelectedInstall();
            if (inst == null) return;
            ApplyInstall(inst, true);
            _ctx.Status(Loc.T("msg.gameSelected", inst.Game.LocalizedName, inst.Directory));
        }

        private void OnModChanged(object sender, EventArgs e)
        {
            // Ignores code-driven refills and the transient −1 index seen while items are cleared.
            if (_refreshing || _modCombo.SelectedIndex < 0) return;
            ApplyModSelection();
            _ctx.NotifyChanged();
        }

        /// <summary>
        /// Copies the selected mod's folder name into _ctx and persists it. When nothing is
        /// selected but a name is already saved, the saved name is kept, so a game folder with no
        /// mods does not erase the earlier choice.
        /// </summary>
        private void ApplyModSelection()
        {
            string name = "";
            if (_modCombo != null && _modCombo.SelectedItem != null) name = ((ModComboItem)_modCombo.SelectedItem).Name;
            _ctx.SelectedModName = name;
            if (name.Length == 0 && _settings.ModName.Length > 0) return;
            _settings.ModName = name;
            _settings.Save();
        }

        /// <summary>
        /// Refills the mod list for the current game, preferring the given name case-insensitively
        /// and otherwise taking the first entry. Example: mods a, b, c with preference "B" selects
        /// index 1. With no valid game folder the list stays empty, the context name is cleared,
        /// and the method returns before ApplyModSelection, so the saved name is untouched.
        /// </summary>
        private void RefreshModCombo(string prefer)
        {
            _refreshing = true;
            try
            {
                _modCombo.Items.Clear();
                if (_ctx.GameDir.Length == 0 || !System.IO.Directory.Exists(_ctx.GameDir))
                {
                    _ctx.SelectedModName = "";
                    return;
                }

                List<ModEntry> mods = ModManager.List(_game, _gameDir, "", false);
                int sel = -1;
                for (int i = 0; i < mods.Count; i++)
                {
                    ModEntry m = mods[i];
                    _modCombo.Items.Add(new ModComboItem(m.Name, m.DisplayName.Length > 0 ? m.DisplayName : m.Name));
                    if (!string.IsNullOrEmpty(prefer) && string.Equals(m.Name, prefer, StringComparison.OrdinalIgnoreCase)) sel = i;
                }
                if (sel < 0 && _modCombo.Items.Count > 0) sel = 0;
                if (sel >= 0) _modCombo.SelectedIndex = sel;
            }
            finally { _refreshing = false; }
            // Runs after _refreshing is cleared, so the selection made above is applied and saved.
            ApplyModSelection();
        }

        /// <summary>
        /// Times the base layout pass and records it only for normal or maximized states, so
        /// minimizing adds no entries.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            long ms = Environment.TickCount;
            base.OnResize(e);
            if (IsHandleCreated && (WindowState == FormWindowState.Normal || WindowState == FormWindowState.Maximized))
                UiWatch.Record("窗口缩放 → 重排", Environment.TickCount - ms);
        }

        /// <summary>
        /// Clears both caches, rescans the machine, and reselects the current folder or else the
        /// first install found. The selection is persisted only when one exists; an empty scan
        /// clears the form without saving.
        /// </summary>
        private void RefreshAll()
        {
            ModManager.InvalidateCache();
            ModEditor.InvalidateFileCache();
            string prefer = _gameDir;
            _installs = GameScanner.Scan(prefer);
            GameInstall sel = FindInstall(prefer);
            if (sel == null && _installs.Count > 0) sel = _installs[0];
            RefreshVersionCombo(sel);
            ApplyInstall(sel, sel != null);
            _ctx.Status(Loc.T("msg.refreshed"));
        }

        /// <summary>
        /// Asks for a name and creates the mod. The combo then selects the folder name taken from
        /// the returned path, which may differ from the typed name. A cancelled or empty prompt
        /// does nothing, and a failure is shown as an error box.
        /// </summary>
        private void CreateEmptyMod()
        {
            if (!HasGame()) return;
            string name = UiKit.Prompt(this, Loc.T("msg.modCreateTitle"), Loc.T("msg.modNameLabel"), "");
            if (string.IsNullOrEmpty(name)) return;
            try
            {
                string dir = ModEditor.CreateMod(_game, _gameDir, name, "", "");
                string folder = new System.IO.DirectoryInfo(dir).Name;
                _ctx.SelectedModName = folder;
                ModManager.InvalidateCache();
                RefreshModCombo(folder);
                _ctx.NotifyChanged();
                _ctx.Status(Loc.T("msg.modCreateDone", folder));
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, ex.Message, Loc.T("app.title"), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        // ---------------------------------------------------------------------
        // 窗口接收文件夹
        // ---------------------------------------------------------------------
        private void EnableDrop(Control c)
        {
            if (c == null) return;
            if (!(c is TextBoxBase) && !(c is ComboBox) && !(c is NumericUpDown))
            {
                c.AllowDrop = true;
                c.DragEnter += OnDropEnter;
                c.DragOver += OnDropEnter;
                c.DragDrop += OnDropFiles;
            }
            for (int i = 0; i < c.Controls.Count; i++) EnableDrop(c.Controls[i]);
        }

        /// <summary>
        /// Shared by DragEnter and DragOver: only file drops are accepted, as a copy.
        /// </summary>
        private void OnDropEnter(object sender, DragEventArgs e)
        {
            e.Effect = (e.Data != null && e.Data.GetDataPresent(DataFormats.FileDrop))
                ? DragDropEffects.Copy : DragDropEffects.None;
        }

        private void OnDropFiles(object sender, DragEventArgs e)
        {
            if (e.Data == null || !e.Data.GetDataPresent(DataFormats.FileDrop)) return;
            string[] paths = e.Data.GetData(DataFormats.FileDrop) as string[];
            if (paths == null || paths.Length == 0) return;
            HandleDrop(paths);
        }

        /// <summary>
        /// True only when every entry is an existing non-folder path with one of the five package
        /// or archive extensions, compared in lower case. An empty entry or a folder makes it
        /// false.
        /// </summary>
        private static bool AllPackages(string[] paths)
        {
            for (int i = 0; i < paths.Length; i++)
            {
                if (string.IsNullOrEmpty(paths[i]) || System.IO.Directory.Exists(paths[i])) return false;
                string ext = System.IO.Path.GetExtension(paths[i]).ToLowerInvariant();
                if (ext != ".mow_quanolia" && ext != ".mow_bak" && ext != ".zip" && ext != ".7z" && ext != ".rar") return false;
            }
            return true;
        }

        /// <summary>
        /// Routes a drop by its first path. A folder is imported as a mod. Several files that are
        /// all packages go to batch install. A single archive that looks like a mod goes to
        /// ImportModArchive. Any other package or archive opens the install dialog aimed at the
        /// selected mod. Example: a.zip with b.mow_bak installs as a batch; a lone c.zip that is
        /// not mod-shaped opens the dialog.
        /// </summary>
        private void HandleDrop(string[] paths)
        {
            if (_game == null || _gameDir.Length == 0)
            { MessageBox.Show(this, Loc.T("msg.dropNoGame"), Loc.T("app.title"), MessageBoxButtons.OK, MessageBoxIcon.Warning); return; }

            string first = paths[0];
            // Only the first path is checked for a folder; when it is one, the other dropped paths
            // are ignored.
            if (System.IO.Directory.Exists(first)) { ImportModFolder(first); return; }
            if (!System.IO.File.Exists(first)) return;

            // 多文件一次拖入 + 全是装甲包 → 顺序批量安装
            if (paths.Length > 1 && AllPackages(paths))
            { InstallBatchFrom(new List<string>(paths)); return; }

            string ext = System.IO.Path.GetExtension(first).ToLowerInvariant();

            if ((ext == ".zip" || ext == ".rar" || ext == ".7z") && ArchiveModImporter.LooksLikeModArchive(first))
            { ImportModArchive(first); return; }

            if (ext == ".mow_quanolia" || ext == ".mow_bak" || ext == ".rar" || ext == ".7z" || ext == ".zip")
            {
                if (_ctx.SelectedModName.Length == 0)
                { MessageBox.Show(this, Loc.T("msg.dropNoMod"), Loc.T("app.title"), MessageBoxButtons.OK, MessageBoxIcon.Warning); return; }
                using (InstallForm f = new InstallForm(_settings, _game, _gameDir))
                {
                    f.PresetTarget(first, _ctx.SelectedModName);
                    if (f.ShowDialog(this) == DialogResult.OK) { RefreshModCombo(_ctx.SelectedModName); _ctx.NotifyChanged(); if (_modelPage != null) _modelPage.RefreshView(); }
                }
                return;
            }
            MessageBox.Show(this, Loc.T("msg.dropUnsupported"), Loc.T("app.title"), MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>
        /// Copies a dropped mod folder into the game's mods root under its own folder name, after a
        /// confirmation. If the folder already is that destination, the copy is skipped. The mod
        /// info file is then ensured with the game's version and the new mod becomes the selection.
        /// </summary>
        private void ImportModFolder(string folder)
        {
            string src = folder.TrimEnd('\\');
            string name = System.IO.Path.GetFileName(src);
            // TrimEnd leaves a drive root without a file-name part, so the name is empty and
            // nothing is imported.
            if (src.Length == 0 || name.Length == 0) return;

            bool looksLikeMod = ArchiveModImporter.HasModLayout(src);
            if (!looksLikeMod)
            { MessageBox.Show(this, Loc.T("msg.dropUnsupported"), Loc.T("app.title"), MessageBoxButtons.OK, MessageBoxIcon.Information); return; }
            if (_ctx.SelectedModName.Length == 0) { MessageBox.Show(this, Loc.T("msg.dropNoMod"), Loc.T("app.title"), MessageBoxButtons.OK, MessageBoxIcon.Warning); return; }

            if (MessageBox.Show(this, Loc.T("msg.dropImportBody", name), Loc.T("msg.dropImportTitle"),
                    MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes) return;
            try
            {
                Cursor = Cursors.WaitCursor;
                GameProfile profile = GameProfile.For(_game);
                string dest = System.IO.Path.Combine(profile.ModsRoot(_gameDir, true), name);

                // Copies only when the destination differs from the source; copying a folder onto
                // itself would delete it first.
                if (!string.Equals(dest.TrimEnd('\\'), src, StringComparison.OrdinalIgnoreCase))
                {
                    if (System.IO.Directory.Exists(dest))
                    {
                        if (MessageBox.Show(this, Loc.T("msg.overwriteMod", name), Loc.T("app.title"), MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes)
                            return;
                        // An existing mod with the same name is removed only after the user agrees
                        // to overwrite it.
                        System.IO.Directory.Delete(dest, true);
                    }
                    ModEditor.CopyTree(src, dest);
                }

                profile.EnsureModInfo(dest, name, profile.Version(_gameDir));
                _ctx.SelectedModName = name;
                ModManager.InvalidateCache();
                RefreshModCombo(name);
                _ctx.NotifyChanged();
                _ctx.Status(Loc.T("msg.modImportDone", name));
            }
            catch (Exception ex)
            {
                Logger.Error("drop import folder failed", ex);
                MessageBox.Show(this, ex.Message, Loc.T("app.title"), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally { Cursor = Cursors.Default; }
        }

        /// <summary>
        /// Unpacks a mod-shaped archive into the currently selected mod's folder, then reports the
        /// written and kept counts, using a warning icon when any entry failed.
        /// </summary>
        private void ImportModArchive(string archivePath)
        {
            if (_ctx.SelectedModName.Length == 0)
            { MessageBox.Show(this, Loc.T("msg.dropNoMod"), Loc.T("app.title"), MessageBoxButtons.OK, MessageBoxIcon.Warning); return; }
            if (!ArchiveModImporter.LooksLikeModArchive(archivePath))
            { MessageBox.Show(this, Loc.T("msg.dropUnsupported"), Loc.T("app.title"), MessageBoxButtons.OK, MessageBoxIcon.Information); return; }
            try
            {
                Cursor = Cursors.WaitCursor;
                string modDir = _ctx.ModDir;
                if (modDir.Length == 0) return;
                ArchiveImportResult r = ArchiveModImporter.ImportArchive(archivePath, modDir);
                // The cursor is restored before the result box so the dialog does not show a busy
                // pointer.
                Cursor = Cursors.Default;
                MessageBox.Show(this, Loc.T("msg.zipModDone", r.Written, r.Kept), Loc.T("app.title"),
                    MessageBoxButtons.OK, r.Failed > 0 ? MessageBoxIcon.Warning : MessageBoxIcon.Information);
                _ctx.NotifyChanged();
            }
            catch (Exception ex)
            {
                Cursor = Cursors.Default;
                Logger.Error("drop import zip failed", ex);
                MessageBox.Show(this, ex.Message, Loc.T("app.title"), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// True when the stored game folder still exists; otherwise it warns and returns false, so
        /// callers can simply return.
        /// </summary>
        private bool HasGame()
        {
            if (_gameDir.Length > 0 && System.IO.Directory.Exists(_gameDir)) return true;
            MessageBox.Show(this, Loc.T("msg.noGameDir"), Loc.T("app.title"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return false;
        }

        /// <summary>
        /// Finds the selected mod by a case-insensitive name match in the list for the current
        /// profile; null when no game or mod is selected or the name is gone.
        /// </summary>
        private ModEntry SelectedEntry()
        {
            if (_gameDir.Length == 0 || _ctx.SelectedModName.Length == 0) return null;
            List<ModEntry> mods = ModManager.List(_game, _gameDir, _ctx.ProfileName, false);
            for (int i = 0; i < mods.Count; i++)
                if (string.Equals(mods[i].Name, _ctx.SelectedModName, StringComparison.OrdinalIgnoreCase))
                    return mods[i];
            return null;
        }

        private void InstallPackage()
        {
            if (!HasGame()) return;
            using (InstallForm f = new InstallForm(_settings, _game, _gameDir))
            {
                // After a successful install the mod list, the pages and the model list are
                // refreshed.
                if (f.ShowDialog(this) == DialogResult.OK) { RefreshModCombo(_ctx.SelectedModName); _ctx.NotifyChanged(); if (_modelPage != null) _modelPage.RefreshView(); }
            }
        }

        private void InstallBatch() { InstallBatchFrom(null); }

        /// <summary>
        /// Installs many packages into the selected mod under the model page's current group.
        /// Packages come from a drop or from a folder picked in a dialog, and the user confirms the
        /// count. Game folder, mod and group are copied into locals before the work starts, so the
        /// progress delegate uses one fixed set of values. Afterwards the summary lists failures
        /// and packages with notes, and the mod list is refreshed.
        /// </summary>
        private void InstallBatchFrom(List<string> given)
        {
            if (!HasGame()) return;
            string mod = _ctx.SelectedModName;
            if (mod.Length == 0)
            { MessageBox.Show(this, Loc.T("msg.dropNoMod"), Loc.T("app.title"), MessageBoxButtons.OK, MessageBoxIcon.Warning); return; }
            string group = _modelPage == null ? "" : _modelPage.CurrentGroup;
            if (group.Length == 0)
            { MessageBox.Show(this, Loc.T("msg.installBatchNeedGroup"), Loc.T("menu.installBatch"), MessageBoxButtons.OK, MessageBoxIcon.Information); return; }

            List<string> pkgs = given;
            if (pkgs == null || pkgs.Count == 0)
            {
                using (FolderBrowserDialog dlg = new FolderBrowserDialog())
                {
                    dlg.Description = Loc.T("msg.installBatchPick");
                    // The folder picker opens at the last export folder when it still exists.
                    if (_settings != null && _settings.ExportDirectory.Length > 0 && System.IO.Directory.Exists(_settings.ExportDirectory))
                        dlg.SelectedPath = _settings.ExportDirectory;
                    if (dlg.ShowDialog(this) != DialogResult.OK) return;
                    try { pkgs = PackageBatch.CollectPackages(dlg.SelectedPath); }
                    catch (Exception ex) { MessageBox.Show(this, ex.Message, Loc.T("menu.installBatch"), MessageBoxButtons.OK, MessageBoxIcon.Error); return; }
                }
            }
            if (pkgs.Count == 0)
            { MessageBox.Show(this, Loc.T("msg.installBatchNone"), Loc.T("menu.installBatch"), MessageBoxButtons.OK, MessageBoxIcon.Information); return; }

            if (MessageBox.Show(this, Loc.T("msg.installBatchAsk", pkgs.Count.ToString(), mod, group),
                Loc.T("menu.installBatch"), MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes) return;

            string gameDir = _gameDir;
            PackageBatch.Report r = ProgressDialog.Run(this, Loc.T("menu.installBatch"), true, delegate(ProgressDialog p)
            {
                // The first delegate lets PackageBatch poll the dialog's cancel button; the second
                // shows the current package name with its position, for example "(3/12)".
                return PackageBatch.Run(gameDir, mod, group, pkgs,
                    delegate { return p.CancelRequested; },
                    delegate(string name, int idx, int total)
                    {
                        p.Message = Loc.T("busy.installing", name) + "  (" + idx + "/" + total + ")";
                    });
            });

            System.Text.StringBuilder body = new System.Text.StringBuilder();
            body.Append(Loc.T("msg.installBatchDone", r.Succeeded.ToString(), r.Failed.ToString(), mod));
            // After a cancel, the summary also reports how many packages were processed out of the
            // total.
            if (r.Cancelled)
                body.Append("\r\n").Append(Loc.T("msg.installBatchCancelled", r.Items.Count.ToString(), r.Total.ToString()));
            for (int i = 0; i < r.Items.Count; i++)
            {
                PackageBatch.Item it = r.Items[i];
                // Failed packages show their error; successful ones with notes show only the
                // number of notes.
                if (!it.Ok) body.Append("\r\n! ").Append(it.Package).Append(" — ").Append(it.Error);
                else if (it.Notes.Count > 0) body.Append("\r\n! ").Append(it.Package).Append(" — ").Append(it.Notes.Count).Append(Loc.T("msg.installBatchNoteSuffix"));
            }

            _ctx.Status(Loc.T("msg.installBatchDoneShort", r.Succeeded.ToString(), r.Failed.ToString()));
            MessageBox.Show(this, body.ToString(), Loc.T("menu.installBatch"),
                MessageBoxButtons.OK, r.Failed > 0 ? MessageBoxIcon.Warning : MessageBoxIcon.Information);
            RefreshModCombo(mod);
            _ctx.NotifyChanged();
        }

        /// <summary>
        /// The editor opens modal on the selected mod; the list and pages are refreshed however it
        /// closes.
        /// </summary>
        private void EditSelectedMod()
        {
            if (!HasGame()) return;
            using (ModEditorForm f = new ModEditorForm(_game, _gameDir, _ctx.SelectedModName))
                f.ShowDialog(this);
            RefreshModCombo(_ctx.SelectedModName);
            _ctx.NotifyChanged();
        }

        private void PackSelected()
        {
            ModEntry e = SelectedEntry();
            if (e == null) { MessageBox.Show(this, Loc.T("msg.nothingSelected"), Loc.T("app.title"), MessageBoxButtons.OK, MessageBoxIcon.Information); return; }
            using (PackForm f = new PackForm(_settings, e.Directory, e.Name, e.DisplayName, false))
                if (f.ShowDialog(this) == DialogResult.OK) _ctx.Status(Loc.T("msg.packSuccess"));
        }

        /// <summary>
        /// Builds a .mow_bak package of the selected mod inside a progress dialog and saves it
        /// where the user chooses. The dialog starts in the export folder, falling back to the
        /// Desktop if that folder cannot be created. The default file name is the mod name with
        /// invalid characters replaced.
        /// </summary>
        private void BackupSelected()
        {
            ModEntry e = SelectedEntry();
            if (e == null) { MessageBox.Show(this, Loc.T("msg.nothingSelected"), Loc.T("app.title"), MessageBoxButtons.OK, MessageBoxIcon.Information); return; }
            string startDir = _settings.ExportDirectory;
            try { System.IO.Directory.CreateDirectory(startDir); }
            catch { startDir = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory); }

            using (SaveFileDialog d = new SaveFileDialog())
            {
                d.Title = Loc.T("dlg.backupTitle");
                d.Filter = "Mow backup (*.mow_bak)|*.mow_bak";
                d.InitialDirectory = startDir;
                d.FileName = SafeFileName(e.Name) + ".mow_bak";
                if (d.ShowDialog(this) != DialogResult.OK) return;

                BuildRequest req = new BuildRequest();
                req.SourceDirectory = e.Directory; req.ModelName = e.Name; req.DisplayName = e.DisplayName;
                string backupPath = d.FileName;
                try
                {
                    BuildReport[] slot = new BuildReport[1];
                    // The delegate builds the package, writes it with the compression setting, and
                    // returns the path PackageIo.Save reports. That path, not the chosen file
                    // name, is shown to the user and becomes the next export folder.
                    string partPath = ProgressDialog.Run(this, Loc.T("busy.packing", e.DisplayName), false, delegate(ProgressDialog p)
                    {
                        p.Message = Loc.T("busy.packing", e.DisplayName);
                        BuildReport rep;
                        QuanoliaPackage pkg = PackageBuilder.Build(req, out rep);
                        slot[0] = rep;
                        p.Message = Loc.T("busy.writing", e.DisplayName);
                        return PackageIo.Save(backupPath, pkg.Build(), _settings.CompressOnPack);
                    });

                    MessageBox.Show(this, Loc.T("msg.backupSuccessBody", e.DisplayName, partPath),
                        Loc.T("dlg.backupTitle"), MessageBoxButtons.OK, MessageBoxIcon.Information);
                    _ctx.Status(Loc.T("msg.backupDone", partPath));
                    _settings.ExportDirectory = System.IO.Path.GetDirectoryName(partPath);
                    _settings.Save();
                }
                catch (Exception ex)
                {
                    Logger.Error("backup failed", ex);
                    MessageBox.Show(this, Loc.T("msg.buildFailed", ex.Message), Loc.T("dlg.backupTitle"),
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                finally { Cursor = Cursors.Default; }
            }
        }

        /// <summary>分析当前 mod 目录相对游戏目录的修改，并弹出兼容性报告。</summary>
        private void CheckModCompat()
        {
            string modDir = _ctx.ModDir;
            if (!_ctx.HasGame || modDir.Length == 0) { MessageBox.Show(this, Loc.T("msg.nothingSelected"), Loc.T("app.title"), MessageBoxButtons.OK, MessageBoxIcon.Information); return; }

            CompatReport rep;
            // The busy cursor is restored in finally, so it also comes back when Analyze throws;
            // the exception itself is not caught here.
            Cursor = Cursors.WaitCursor;
            try { rep = VersionCompat.Analyze(modDir, _ctx.GameDir, GameProfile.For(_ctx.Game).Engine); }
            finally { Cursor = Cursors.Default; }

            _ctx.Status(Loc.T("compat.checkDone", _ctx.SelectedModName, rep.Changes.Count));
            using (CompatReportForm f = new CompatReportForm(rep)) f.ShowDialog(this);
        }

        /// <summary>
        /// 装前体检 + 一键修复。体检本身可能耗时，
        /// 放进 ProgressDialog 执行，避免点按钮无反馈。
        /// </summary>
        private void RunModPreflight()
        {
            string modDir = _ctx.ModDir;
            if (!_ctx.HasGame || modDir.Length == 0) { MessageBox.Show(this, Loc.T("msg.nothingSelected"), Loc.T("app.title"), MessageBoxButtons.OK, MessageBoxIcon.Information); return; }
            string gameDir = _ctx.GameDir;

            ModPreflight.Report rep;
            try
            {
                // The check runs inside the progress dialog using the mod and game folders
                // captured above.
                rep = ProgressDialog.Run(this, Loc.T("dlg.preflightTitle"), false, delegate(ProgressDialog pd)
                {
                    pd.Message = Loc.T("preflight.running");
                    return ModPreflight.Check(modDir, gameDir);
                });
            }
            catch (Exception ex)
            {
                Logger.Error("preflight failed", ex);
                MessageBox.Show(this, ex.Message, Loc.T("dlg.preflightTitle"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            if (rep == null) return;

            // When the repair window reports it changed files, everything is rescanned and
            // reloaded.
            using (PreflightForm f = new PreflightForm(modDir, gameDir, rep)) { f.ShowDialog(this); if (f.Repaired) RefreshAll(); }
            _ctx.Status(Loc.T("dlg.preflightTitle") + ": " + rep.Issues.Count);
        }

        /// <summary>读审计：把当前模型全部走一遍真实读取流程，统计异常模型。</summary>
        private void RunReadAudit()
        {
            string modDir = _ctx.ModDir;
            if (!_ctx.HasGame || modDir.Length == 0 || _modelPage == null) { MessageBox.Show(this, Loc.T("msg.nothingSelected"), Loc.T("app.title"), MessageBoxButtons.OK, MessageBoxIcon.Information); return; }
            // Audits only the models currently listed on the model page.
            List<ModelEntry> models = _modelPage.VisibleModels();
            if (models.Count == 0) { MessageBox.Show(this, Loc.T("msg.nothingSelected"), Loc.T("app.title"), MessageBoxButtons.OK, MessageBoxIcon.Information); return; }

            System.Text.StringBuilder fails = new System.Text.StringBuilder();
            // The failure text grows only while it is under CAP characters, so a long run keeps
            // the first failures; the last line added may go past the cap.
            int bad = 0; const int CAP = 6000;
            List<string> slow = new List<string>();

            ProgressDialog.Run(this, Loc.T("dlg.auditTitle"), true, delegate(ProgressDialog pd)
            {
                // Each model is selected through the page's normal read path, with the side panel
                // loading it too. Exceptions are counted and logged, reads slower than 800 ms are
                // kept up to 6 entries, and a cancel stops the loop, so the counts cover only the
                // models processed.
                for (int i = 0; i < models.Count; i++)
                {
                    if (pd.CancelRequested) break;
                    ModelEntry m = models[i];
                    long t0 = Environment.TickCount;
                    try { _modelPage.AuditSelect(m, delegate(ModelEntry mm) { if (_modelPanel != null) _modelPanel.LoadModel(mm == null ? "" : mm.DefPath, modDir); }); }
                    catch (Exception ex)
                    {
                        bad++;
                        Logger.Error("read audit failed: " + m.DefPath, ex);
                        if (fails.Length < CAP) fails.Append("  ! ").Append(m.Relative).Append("  →  ").Append(ex.GetType().Name).Append(": ").Append(ex.Message).Append("\r\n");
                    }
                    long dt = Environment.TickCount - t0;
                    if (dt > 800 && slow.Count < 6) slow.Add(m.Relative + "  " + dt + "ms");
                    // Progress text is updated on the first model, every 20th one, and the last.
                    // Example: 45 models show 1, 21, 41 and 45.
                    if (i % 20 == 0 || i + 1 == models.Count) pd.Message = Loc.T("audit.progress", (i + 1).ToString(), models.Count.ToString());
                }
                // The work has no result; a typed null return gives ProgressDialog.Run its result
                // type.
                return (string)null;
            });

            string body = bad == 0 ? Loc.T("audit.clean", models.Count.ToString())
                : Loc.T("audit.found", bad.ToString(), models.Count.ToString()) + "\r\n" + fails.ToString();
            if (slow.Count > 0) body += "\r\n" + Loc.T("audit.slow", string.Join("\r\n", slow.ToArray()));

            using (SystemInfoForm f = SystemInfoForm.FromText(Loc.T("dlg.auditTitle"), body)) f.ShowDialog(this);
            _ctx.Status(Loc.T("dlg.auditTitle") + ": " + bad);
        }

        /// <summary>
        /// Asks with No as the default button, then moves the mod folder to the recycle bin. The
        /// list is refilled with no preference, so the first remaining mod becomes selected.
        /// </summary>
        private void DeleteSelected()
        {
            ModEntry e = SelectedEntry();
            if (e == null) return;
            DialogResult r = MessageBox.Show(this, Loc.T("msg.deleteConfirm", e.Name), Loc.T("app.title"),
                MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2);
            if (r != DialogResult.Yes) return;
            bool ok = UiKit.MoveToRecycleBin(e.Directory);
            if (!ok) { MessageBox.Show(this, Loc.T("msg.deleteFailed", e.Directory), Loc.T("app.title"), MessageBoxButtons.OK, MessageBoxIcon.Error); return; }
            _ctx.Status(Loc.T("msg.deleteDone"));
            RefreshModCombo("");
            _ctx.NotifyChanged();
        }

        /// <summary>
        /// Copies the selected mod folder to the Desktop. If a file or folder with that name
        /// already exists, a "-yyyyMMdd-HHmmss" time stamp is appended to the name.
        /// </summary>
        private void CopyModToDesktop()
        {
            ModEntry e = SelectedEntry();
            if (e == null) { MessageBox.Show(this, Loc.T("msg.nothingSelected"), Loc.T("app.title"), MessageBoxButtons.OK, MessageBoxIcon.Information); return; }
            string desk = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
            string dest = System.IO.Path.Combine(desk, e.Name);
            if (System.IO.Directory.Exists(dest) || System.IO.File.Exists(dest))
                dest = System.IO.Path.Combine(desk, e.Name + "-" + DateTime.Now.ToString("yyyyMMdd-HHmmss"));
            try
            {
                Cursor = Cursors.WaitCursor;
                ModEditor.CopyTree(e.Directory, dest);
                _ctx.Status(Loc.T("msg.copyDesktopDone", dest));
            }
            catch (Exception ex) { MessageBox.Show(this, Loc.T("msg.copyDesktopFailed", ex.Message), Loc.T("app.title"), MessageBoxButtons.OK, MessageBoxIcon.Error); }
            finally { Cursor = Cursors.Default; }
        }

        /// <summary>
        /// Copies every mod into one new time-stamped folder on the Desktop. A copy that fails is
        /// recorded and the loop moves on; those failures are shown together at the end, after any
        /// summary.
        /// </summary>
        private void CopyAllModsToDesktop()
        {
            if (!_ctx.HasGame) return;
            List<ModEntry> mods = ModManager.List(_game, _gameDir, "");
            if (mods.Count == 0) { MessageBox.Show(this, Loc.T("msg.copyAllNone"), Loc.T("app.title"), MessageBoxButtons.OK, MessageBoxIcon.Information); return; }
            if (MessageBox.Show(this, Loc.T("msg.copyAllConfirm", mods.Count), Loc.T("app.title"), MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes) return;

            string desk = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
            string root = System.IO.Path.Combine(desk, "MowMODs-" + DateTime.Now.ToString("yyyyMMdd-HHmmss"));
            int ok = 0;
            System.Text.StringBuilder fails = new System.Text.StringBuilder();
            try
            {
                Cursor = Cursors.WaitCursor;
                System.IO.Directory.CreateDirectory(root);
                for (int i = 0; i < mods.Count; i++)
                {
                    ModEntry m = mods[i];
                    string dest = System.IO.Path.Combine(root, m.Name);
                    int n = 2;
                    // Name collisions inside the new folder get a counter suffix: "tank" exists,
                    // so "tank-2" is tried, then "tank-3".
                    while (System.IO.Directory.Exists(dest) || System.IO.File.Exists(dest))
                        dest = System.IO.Path.Combine(root, m.Name + "-" + n++);
                    try { ModEditor.CopyTree(m.Directory, dest); ok++; }
                    catch (Exception ex) { fails.AppendLine(m.Name + ": " + ex.Message); }
                }
                _ctx.Status(Loc.T("msg.copyAllDone", ok, root));
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, Loc.T("msg.copyDesktopFailed", ex.Message), Loc.T("app.title"), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally { Cursor = Cursors.Default; }
            if (fails.Length > 0)
                MessageBox.Show(this, fails.ToString(), Loc.T("app.title"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        /// <summary>
        /// Copies the selected mod into another install's mods folder. Either the game root or the
        /// mods folder itself can be picked; an existing copy is moved to the recycle bin after
        /// confirmation before the new one is written.
        /// </summary>
        private void CopyModToOtherVersion()
        {
            ModEntry e = SelectedEntry();
            if (e == null) { MessageBox.Show(this, Loc.T("msg.nothingSelected"), Loc.T("app.title"), MessageBoxButtons.OK, MessageBoxIcon.Information); return; }
            using (FolderBrowserDialog fb = new FolderBrowserDialog())
            {
                fb.Description = Loc.T("msg.copyOtherPick");
                fb.ShowNewFolderButton = false;
                if (fb.ShowDialog(this) != DialogResult.OK) return;
                string tgt = fb.SelectedPath.TrimEnd('\\');
                // 允许直接选游戏根目录或 mods 文件夹
                if (!string.Equals(System.IO.Path.GetFileName(tgt), "mods", StringComparison.OrdinalIgnoreCase))
                {
                    string sub = System.IO.Path.Combine(tgt, "mods");
                    if (System.IO.Directory.Exists(sub)) tgt = sub;
                }
                string dest = System.IO.Path.Combine(tgt, e.Name);
                if (System.IO.Directory.Exists(dest) || System.IO.File.Exists(dest))
                {
                    if (MessageBox.Show(this, Loc.T("msg.copyOtherExists", e.Name), Loc.T("app.title"), MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes) return;
                    if (!UiKit.MoveToRecycleBin(dest)) { MessageBox.Show(this, Loc.T("msg.deleteFailed", dest), Loc.T("app.title"), MessageBoxButtons.OK, MessageBoxIcon.Error); return; }
                }
                try { Cursor = Cursors.WaitCursor; ModEditor.CopyTree(e.Directory, dest); _ctx.Status(Loc.T("msg.copyOtherDone", dest)); }
                catch (Exception ex) { MessageBox.Show(this, Loc.T("msg.copyDesktopFailed", ex.Message), Loc.T("app.title"), MessageBoxButtons.OK, MessageBoxIcon.Error); }
                finally { Cursor = Cursors.Default; }
            }
        }

        private void RunBmpToTgaTool()
        {
            using (FolderBrowserDialog d = new FolderBrowserDialog())
            {
                d.Description = Loc.T("msg.bmpPick");
                d.ShowNewFolderButton = false;
                if (d.ShowDialog(this) != DialogResult.OK) return;
                if (MessageBox.Show(this, Loc.T("fx.confirm", d.SelectedPath), Loc.T("menu.bmpToTga"), MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes) return;
                try
                {
                    Cursor = Cursors.WaitCursor;
                    // Pump lets the status text paint before the conversion blocks the UI thread.
                    _ctx.Status(Loc.T("label.progress")); UiKit.Pump();
                    FxTools.ConvertResult r = FxTools.ConvertDirectory(d.SelectedPath, true);
                    MessageBox.Show(this, Loc.T("msg.bmpDone", r.Converted, r.Skipped), Loc.T("menu.bmpToTga"), MessageBoxButtons.OK, MessageBoxIcon.Information);
                    _ctx.Status(Loc.T("msg.bmpDone", r.Converted, r.Skipped));
                }
                catch (Exception ex) { MessageBox.Show(this, ex.Message, Loc.T("menu.bmpToTga"), MessageBoxButtons.OK, MessageBoxIcon.Error); }
                finally { Cursor = Cursors.Default; }
            }
        }

        /// <summary>
        /// Copies model files from the export folder into the current mod. With a model selected
        /// only that model is synced; otherwise every listed model name in the current group is. A
        /// full refresh follows only when at least one file was copied.
        /// </summary>
        private void UpdateModelFiles()
        {
            string maxDir = _settings.MaxExportDirectory;
            if (string.IsNullOrEmpty(maxDir) || !System.IO.Directory.Exists(maxDir))
            { MessageBox.Show(this, Loc.T("msg.maxDirMissing", maxDir), Loc.T("app.title"), MessageBoxButtons.OK, MessageBoxIcon.Warning); return; }
            if (_ctx.ModDir.Length == 0) { _ctx.Status(Loc.T("msg.nothingSelected")); return; }

            ModelEntry sel = _modelPage == null ? null : _modelPage.SelectedModel;
            ModelSync.Result r;
            if (sel != null)
                r = ModelSync.Run(maxDir, _ctx.ModDir, sel.Category, sel.Name);
            else
            {
                List<string> names = _modelPage == null ? new List<string>() : _modelPage.VisibleModelNames();
                r = ModelSync.RunCategory(maxDir, _ctx.ModDir, _modelPage == null ? "" : _modelPage.CurrentGroup, names);
            }
            _ctx.Status(Loc.T("msg.syncDone", r.Copied, r.Sources.Count));
            if (r.Copied > 0) RefreshAll();
        }

        private void SetMaxExportFolder()
        {
            using (FolderBrowserDialog d = new FolderBrowserDialog())
            {
                d.Description = Loc.T("menu.maxDir");
                // The folder is created if possible, but the setting is saved even when creation
                // fails.
                d.ShowNewFolderButton = true;
                d.SelectedPath = _settings.MaxExportDirectory;
                if (d.ShowDialog(this) != DialogResult.OK) return;
                try { System.IO.Directory.CreateDirectory(d.SelectedPath); } catch { }
                _settings.MaxExportDirectory = d.SelectedPath;
                _settings.Save();
                _ctx.Status(Loc.T("msg.maxDirSet", d.SelectedPath));
            }
        }

        private void OpenMaxExportFolder()
        {
            string dir = _settings.MaxExportDirectory;
            // Creation errors are ignored; a folder that still cannot be opened produces a
            // warning.
            try { System.IO.Directory.CreateDirectory(dir); } catch { }
            if (!GameLauncher.OpenFolder(dir))
                MessageBox.Show(this, Loc.T("msg.gameDirNotFound", dir), Loc.T("app.title"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        /// <summary>
        /// Opens the first folder that exists, falling back from the selected mod's folder to the
        /// game's mods folder and then to the game folder itself.
        /// </summary>
        private void OpenModFolder()
        {
            if (!HasGame()) return;
            ModEntry e = SelectedEntry();
            string dir = e != null ? e.Directory : System.IO.Path.Combine(_gameDir, "mods");
            if (!System.IO.Directory.Exists(dir)) dir = _gameDir;
            if (!GameLauncher.OpenFolder(dir))
                MessageBox.Show(this, Loc.T("msg.gameDirNotFound", dir), Loc.T("app.title"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        private void Launch(bool editor)
        {
            if (!HasGame()) return;
            if (_game == null)
            { MessageBox.Show(this, Loc.T("common.unknownVersion"), Loc.T("app.title"), MessageBoxButtons.OK, MessageBoxIcon.Warning); return; }
            string err;
            // The launcher returns an error text on failure, which is shown unchanged.
            bool ok = editor ? GameLauncher.LaunchEditor(_game, _gameDir, out err) : GameLauncher.LaunchGame(_game, _gameDir, out err);
            if (!ok) MessageBox.Show(this, err, Loc.T("app.title"), MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        private void InstallPaint(bool wot)
        {
            using (PaintForm f = new PaintForm(wot)) f.ShowDialog(this);
        }

        private void ShowSettings()
        {
            using (SettingsForm f = new SettingsForm(_settings))
                if (f.ShowDialog(this) == DialogResult.OK) UpdateProtectionLabel();
        }

        private void ShowAbout()
        {
            using (AboutForm f = new AboutForm()) f.ShowDialog(this);
        }

        /// <summary>
        /// Runs a fresh scan for the report; when it finds nothing, the form's current install list
        /// is reported instead.
        /// </summary>
        private void ShowSystemInfo()
        {
            Cursor = Cursors.WaitCursor;
            List<GameInstall> installs;
            try
            {
                installs = GameScanner.Scan(_ctx.GameDir);
                if (installs.Count == 0) installs = _installs;
            }
            finally { Cursor = Cursors.Default; }

            using (SystemInfoForm f = new SystemInfoForm(_settings, _ctx.Game, _ctx.GameDir, _ctx.SelectedModName, installs))
                f.ShowDialog(this);
        }

        private void ShowLicenses(IWin32Window owner)
        {
            // With no owner given, the license window is parented to this form.
            using (LicenseForm f = new LicenseForm()) f.ShowDialog(owner == null ? (IWin32Window)this : owner);
        }

        /// <summary>
        /// Runs the built-in self test. Exit code 0 means all passed; the pass and fail counts come
        /// from SelfTest's last run, and the report file path is added when one was written. The
        /// status is reset to ready in every case.
        /// </summary>
        private void RunSelfTest()
        {
            try
            {
                Cursor = Cursors.WaitCursor;
                _ctx.Status(Loc.T("label.progress")); UiKit.Pump();
                int code = SelfTest.Run("", false);
                int pass = SelfTest.LastPass, fail = SelfTest.LastFail;
                string msg = code == 0 ? Loc.T("msg.selftestPass", pass) : Loc.T("msg.selftestFail", pass, fail);
                if (SelfTest.LastReportFile.Length > 0) msg += "\r\n" + SelfTest.LastReportFile;
                MessageBox.Show(this, msg, Loc.T("msg.selftestTitle"), MessageBoxButtons.OK,
                    code == 0 ? MessageBoxIcon.Information : MessageBoxIcon.Warning);
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, ex.Message, Loc.T("msg.selftestTitle"), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally { Cursor = Cursors.Default; _ctx.Status(Loc.T("status.ready")); }
        }

        /// <summary>
        /// Saves the chosen code, "auto" or a Tag from the language menu, then hands it to Loc.
        /// Menu check marks change only when ApplyTexts runs.
        /// </summary>
        private void SetLanguage(string code)
        {
            _settings.Language = code;
            _settings.Save();
            Loc.Apply(code);
        }

        /// <summary>
        /// Replaces each character Path rejects in file names with an underscore; null or empty
        /// becomes "model". Example: "a/b:c" becomes "a_b_c".
        /// </summary>
        private static string SafeFileName(string name)
        {
            if (string.IsNullOrEmpty(name)) return "model";
            char[] bad = System.IO.Path.GetInvalidFileNameChars();
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            for (int i = 0; i < name.Length; i++)
            {
                char c = name[i];
                bool b = false;
                for (int j = 0; j < bad.Length; j++) if (c == bad[j]) { b = true; break; }
                sb.Append(b ? '_' : c);
            }
            return sb.ToString();
        }
    }
}
