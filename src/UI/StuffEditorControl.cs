/*
 * Browses and edits the weapon, ammo and shell definition files in the mod directory. CollectFiles
 * fills the left list. LoadSelected turns the selected file into a StuffDocument and rebuilds the
 * four parameter tabs plus the semantics, curve, preset and official-catalog pages from it. Every
 * page collects TextEdit spans (start, length, replacement) against the text as loaded, and
 * nothing changes on disk until SaveEdits, ApplyPreset or AppendOfficial passes those spans to
 * _doc.Save. LoadSelected then runs again, so later offsets refer to the new text. Context changes
 * refresh the list, but only once the control is visible; _suppress stops selection events from
 * loading files while the list is being rebuilt.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using TortaNor.Core;

namespace TortaNor.UI
{
	/// <summary>
	/// Single editor view. BuildUi creates every control once with empty captions. ApplyTexts fills
	/// in the captions and runs again on every language change. LoadSelected and the Fill* methods
	/// replace only the document-dependent content.
	/// </summary>
	internal sealed class StuffEditorControl : UserControl
	{
	    private readonly MainContext _ctx;
	    private ListView _list;
	    private TabControl _tabs;
	    private TableLayoutPanel _basicTable;
	    private TableLayoutPanel _numberTable;
	    private TableLayoutPanel _textTable;
	    private TableLayoutPanel _flagTable;
	    private Label _title;
	    private Label _kind;
	    private Label _pattern;
	    private Label _tags;
	    private Label _hint;
	    private Label _basicEmpty;
	    private Label _numberEmpty;
	    private Label _textEmpty;
	    private Label _flagEmpty;
	    private Button _bRefresh;
	    private Button _bSave;
	    private Button _bRevert;
	    private Button _bOpen;
	    private Button _bDelete;
	    private StuffDocument _doc;
	    /// <summary>
	    /// Set by RefreshList while it clears and refills the list, so that SelectedIndexChanged
	    /// does not load every intermediate selection. LoadSelected returns at once while it is
	    /// true, and RefreshList calls LoadSelected once after clearing it.
	    /// </summary>
	    private bool _suppress;
	    /// <summary>
	    /// Records a context change that arrived while the control was hidden, so OnVisibleChanged
	    /// can rescan once when the control is shown again.
	    /// </summary>
	    private bool _stale;
	    /// <summary>
	    /// A plain decimal with an optional leading minus and an optional fraction. "12", "-0.5"
	    /// and "3.25" match; "+2", ".5", "1e3", "1," and the empty string do not. Number boxes,
	    /// semantic flag values and curve cells are all checked against it.
	    /// </summary>
	    private static readonly Regex Numeric = new Regex(@"^-?\d+(?:\.\d+)?$", RegexOptions.Compiled);
	    /// <summary>
	    /// Alias groups for the basic tab. Each inner array names one quantity, and FindFirst takes
	    /// the first alias that matches a numeric parameter. The outer order is the row order on
	    /// the basic tab, and the index is shared with CommonLabels, so both arrays must keep the
	    /// same length (16) and the same order.
	    /// </summary>
	    private static readonly string[][] Common = new string[][]
	    {
	        new string[] { "caliber", "calibre", "diameter" },
	        new string[] { "speed", "muzzleVelocity", "initialSpeed" },
	        new string[] { "damage", "power", "hitPower", "healthDamage" },
	        new string[] { "projectileDamage", "bulletDamage", "hitDamage" },
	        new string[] { "penetration", "pierce", "thickness" },
	        new string[] { "explosive", "energy", "blast" },
	        new string[] { "mass" },
	        new string[] { "weight" },
	        new string[] { "range", "maxRange", "aimRange", "distance" },
	        new string[] { "rateOfFire", "fireRate", "shotsPerMinute" },
	        new string[] { "rechargeTime", "reloadTime", "loadingTime" },
	        new string[] { "restoreTime", "recoverTime", "recoveryTime" },
	        new string[] { "gravity", "curveGravity" },
	        new string[] { "flightSpeed", "bulletSpeed", "flySpeed" },
	        new string[] { "spreading", "spread", "dispersion" },
	        new string[] { "detonationThickness" }
	    };
	    /// <summary>
	    /// Localization keys for the basic-tab captions, parallel by index to Common. For example,
	    /// the entry at index 9 captions whichever of rateOfFire, fireRate or shotsPerMinute is
	    /// found first.
	    /// </summary>
	    private static readonly string[] CommonLabels = new string[]
	    {
	        "stuff.caliber", "stuff.speed", "stuff.damage", "stuff.projectileDamage",
	        "stuff.penetration", "stuff.explosive", "stuff.mass", "stuff.weight",
	        "stuff.range", "stuff.rate", "stuff.reload", "stuff.restore",
	        "stuff.gravity", "stuff.flight", "stuff.spreading", "stuff.detonation"
	    };

	    /// <summary>
	    /// BuildUi has to run before ApplyTexts, because ApplyTexts writes into the buttons, labels
	    /// and tab pages that BuildUi creates. Both event subscriptions are removed again in
	    /// Dispose.
	    /// </summary>
	    public StuffEditorControl(MainContext ctx)
	    {
	        _ctx = ctx;
	        BuildUi();
	        ApplyTexts();
	        Loc.Changed += OnLocChanged;
	        _ctx.Changed += OnCtxChanged;
	    }

	    private void OnLocChanged(object sender, EventArgs e) { ApplyTexts(); }

	    /// <summary>
	    /// A hidden editor only marks itself stale instead of rescanning the mod folder, so a burst
	    /// of context changes costs one refresh when it becomes visible.
	    /// </summary>
	    private void OnCtxChanged(object sender, EventArgs e)
	    {
	        if (!Visible) { _stale = true; return; }
	        _stale = false;
	        RefreshList();
	    }

	    /// <summary>
	    /// Catches up on a context change that OnCtxChanged deferred. A control that is merely
	    /// shown again without a pending change keeps its current document and selection.
	    /// </summary>
	    protected override void OnVisibleChanged(EventArgs e)
	    {
	        base.OnVisibleChanged(e);
	        if (Visible && _stale) { _stale = false; RefreshList(); }
	    }

	    /// <summary>
	    /// Unhooks the static Loc.Changed and the context event so they no longer reach this
	    /// control. The cached official catalog is disposed, and any exception it throws is
	    /// swallowed so disposal of the form continues.
	    /// </summary>
	    protected override void Dispose(bool disposing)
	    {
	        if (disposing)
	        {
	            Loc.Changed -= OnLocChanged; _ctx.Changed -= OnCtxChanged;
	            if (_offCatalog != null)
	            {
	                try { _offCatalog.Dispose(); } catch { }
	                _offCatalog = null;
	            }
	        }
	        base.Dispose(disposing);
	    }

	    /// <summary>
	    /// One editable parameter on the basic, numbers, text or flags tab. Exactly one of Boxes,
	    /// Text, Combo or Check is set, depending on which Add*Row built it, and SaveEdits tests
	    /// them in that order. Caption and Host are the controls FilterRows shows or hides; for a
	    /// flag both are the same checkbox.
	    /// </summary>
	    private sealed class Row
	    {
	        public StuffParam Param;
	        public Control Caption;
	        public Control Host;
	        public TextBox[] Boxes;
	        public TextBox Text;
	        public ComboBox Combo;
	        public CheckBox Check;
	    }

	    /// <summary>
	    /// Rebuilt by ClearRows and FillFromDoc for each loaded document. It covers only the four
	    /// parameter tabs; semantic and curve edits are tracked by their own fields.
	    /// </summary>
	    private readonly List<Row> _rows = new List<Row>();
	    /// <summary>
	    /// Keyed by StuffFlagDef.Id and created once in BuildSemanticsPage, then reused for every
	    /// document. _semValues holds an entry only for flags whose definition NeedsValue.
	    /// </summary>
	    private readonly Dictionary<string, CheckBox> _semChecks = new Dictionary<string, CheckBox>();
	    private readonly Dictionary<string, TextBox> _semValues = new Dictionary<string, TextBox>();
	    private ComboBox _semPattern;
	    private ComboBox _semTrace;
	    private TextBox _semTags;
	    private Label _semPatternLabel;
	    private Label _semTraceLabel;
	    private Label _semTagsLabel;
	    private TabPage _semPage;
	    /// <summary>
	    /// The pattern, trace and tag text as they were when the document was loaded.
	    /// CollectSemanticEdits compares the current inputs against them and queues only the fields
	    /// that differ.
	    /// </summary>
	    private string _semPatternLoaded = "";
	    private string _semTraceLoaded = "";
	    private string _semTagsLoaded = "";
	    private TextBox _searchBox;
	    private Label _searchCount;

	    /// <summary>
	    /// An empty or null term matches everything. Otherwise this is a case-insensitive substring
	    /// test on the key first and then the caption, with a null key or caption treated as empty.
	    /// For example, the term "DAM" matches the key "hitDamage".
	    /// </summary>
	    internal static bool MatchTerm(string key, string label, string term)
	    {
	        if (string.IsNullOrEmpty(term)) { return true; }
	        if ((key ?? "").IndexOf(term, StringComparison.OrdinalIgnoreCase) >= 0) { return true; }
	        return (label ?? "").IndexOf(term, StringComparison.OrdinalIgnoreCase) >= 0;
	    }

	    /// <summary>
	    /// Only changes visibility. Hidden rows stay in _rows, and SaveEdits still compares and
	    /// saves them. The counter stays blank for an empty term; otherwise it shows hits out of
	    /// all rows, for example 3 of 40.
	    /// </summary>
	    private void FilterRows()
	    {
	        string term = _searchBox == null ? "" : (_searchBox.Text ?? "").Trim();
	        int hits = 0;
	        for (int i = 0; i < _rows.Count; i++)
	        {
	            Row row = _rows[i];
	            if (row == null) { continue; }
	            string key = row.Param == null ? "" : row.Param.Key;
	            string caption = row.Caption == null ? "" : row.Caption.Text;
	            bool show = MatchTerm(key, caption, term);
	            if (row.Caption != null) { row.Caption.Visible = show; }
	            if (row.Host != null) { row.Host.Visible = show; }
	            if (show) { hits++; }
	        }
	        if (_searchCount != null)
	        {
	            _searchCount.Text = term.Length == 0
	                ? ""
	                : Loc.T("stuff.searchHits", hits.ToString(), _rows.Count.ToString());
	        }
	    }

	    /// <summary>
	    /// The text boxes of the lettered damage curve, one per stored value. _letterName stays ""
	    /// when the document has no such curve, which makes CollectCurveEdits skip it.
	    /// </summary>
	    private readonly List<TextBox> _letterBoxes = new List<TextBox>();
	    /// <summary>
	    /// One entry per x/y point across every curve table, tagged with its table key.
	    /// CollectCurveEdits regroups the entries by that key, keeping their order: loaded points
	    /// first, then points added with the add button.
	    /// </summary>
	    private readonly List<CurveRow> _curveRows = new List<CurveRow>();
	    private string _letterName = "";
	    private string[] _letterLoaded = new string[0];
	    private TabPage _curvePage;
	    private FlowLayoutPanel _curveHost;
	    private Label _curveEmpty;
	    /// <summary>
	    /// One x/y point of a named curve table, pointing at the two text boxes that hold its
	    /// values.
	    /// </summary>
	    private sealed class CurveRow
	    {
	        public string Key = "";
	        public TextBox X;
	        public TextBox Y;
	    }

	    private TabPage _offPage;
	    private ComboBox _offCat;
	    private ComboBox _offName;
	    private TextBox _offPreview;
	    private Button _bAppendOfficial;
	    private Label _offHint;
	    /// <summary>
	    /// Cached catalog for the game directory stored in _offCatalogKey. OfficialFor replaces it
	    /// when the directory changes, and Dispose releases it.
	    /// </summary>
	    private OfficialCatalog _offCatalog;
	    private string _offCatalogKey = "";

	    private TabPage _presetPage;
	    private ComboBox _presetList;
	    private TextBox _presetName;
	    private TextBox _presetText;
	    private Button _bPresetApply;
	    private Button _bPresetSave;
	    private Button _bPresetDelete;
	    private Button _bPresetCapture;
	    private Label _presetHint;

	    private Panel _basicHost;
	    private Panel _numberHost;
	    private Panel _textHost;
	    private Panel _flagHost;

	    /// <summary>
	    /// The root layout has three rows: the auto-sized header with title, kind, pattern and
	    /// tags; the main area that fills the rest; and the auto-sized footer with the hint and
	    /// buttons. Controls get empty text here, and ApplyTexts supplies every caption later.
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
	        root.RowStyles.Add(new RowStyle(SizeType.AutoSize));
	        root.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
	        root.RowStyles.Add(new RowStyle(SizeType.AutoSize));

	        TableLayoutPanel bar = new TableLayoutPanel();
	        bar.Dock = DockStyle.Fill;
	        bar.AutoSize = true;
	        bar.ColumnCount = 2;
	        bar.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
	        bar.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));

	        _title = new Label();
	        _title.AutoSize = false;
	        _title.Dock = DockStyle.Fill;
	        _title.Height = 20;
	        _title.Font = UiKit.TitleFont;
	        _title.TextAlign = ContentAlignment.MiddleLeft;
	        _kind = new Label();
	        _kind.AutoSize = true;
	        _kind.ForeColor = Theme.Muted;
	        _kind.Margin = new Padding(6, 4, 2, 0);
	        bar.Controls.Add(_title, 0, 0);
	        bar.Controls.Add(_kind, 1, 0);

	        _pattern = new Label();
	        _pattern.AutoSize = false;
	        _pattern.Dock = DockStyle.Fill;
	        _pattern.Height = 18;
	        _pattern.ForeColor = Theme.Muted;
	        _tags = new Label();
	        _tags.AutoSize = false;
	        _tags.Dock = DockStyle.Fill;
	        _tags.Height = 18;
	        _tags.ForeColor = Theme.Muted;
	        bar.Controls.Add(_pattern, 0, 1);
	        bar.SetColumnSpan(_pattern, 2);
	        bar.Controls.Add(_tags, 0, 2);
	        bar.SetColumnSpan(_tags, 2);
	        root.Controls.Add(bar, 0, 0);

	        TableLayoutPanel main = new TableLayoutPanel();
	        main.Dock = DockStyle.Fill;
	        main.ColumnCount = 2;
	        main.RowCount = 1;
	        // The file list column is fixed at 262 pixels, enough for the 188- and 64-pixel list
	        // columns. The editor column takes the remaining width.
	        main.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 262F));
	        main.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));

	        _list = new ListView();
	        _list.Dock = DockStyle.Fill;
	        _list.View = View.Details;
	        _list.FullRowSelect = true;
	        _list.MultiSelect = false;
	        _list.HideSelection = false;
	        _list.GridLines = false;
	        _list.Columns.Add("", 188);
	        _list.Columns.Add("", 64);
	        // A selection change reloads the editor from disk. A double-click hands the file to
	        // the external opener, just like the Open button.
	        _list.SelectedIndexChanged += delegate { LoadSelected(); };
	        _list.DoubleClick += delegate { OpenSelected(); };
	        main.Controls.Add(_list, 0, 0);

	        _tabs = new ThemedTabControl();
	        _tabs.Dock = DockStyle.Fill;
	        // Creates the four parameter tabs first, so they come before the semantics, curve,
	        // preset and official pages. ApplyTexts names every tab by its string Tag, so each
	        // page added here needs one.
	        _basicTable = AddPage("basic", out _basicEmpty, out _basicHost);
	        _numberTable = AddPage("numbers", out _numberEmpty, out _numberHost);
	        _textTable = AddPage("text", out _textEmpty, out _textHost);
	        _flagTable = AddPage("flags", out _flagEmpty, out _flagHost);
	        _semPage = BuildSemanticsPage();
	        _tabs.TabPages.Add(_semPage);
	        _curvePage = BuildCurvePage();
	        _tabs.TabPages.Add(_curvePage);
	        _presetPage = BuildPresetPage();
	        _tabs.TabPages.Add(_presetPage);
	        _offPage = BuildOfficialPage();
	        _tabs.TabPages.Add(_offPage);

	        Panel mainPanel = new Panel();
	        mainPanel.Dock = DockStyle.Fill;
	        Panel searchBar = new Panel();
	        searchBar.Dock = DockStyle.Top;
	        searchBar.Height = 28;
	        // The search label gets its text once, from the language active at build time.
	        Label sl = UiKit.FieldLabel(Loc.T("stuff.searchLabel"));
	        sl.AutoSize = true;
	        sl.Dock = DockStyle.None;
	        sl.Location = new Point(2, 7);
	        _searchBox = UiKit.TextBox("");
	        // Positioned from the label's right edge, which depends on its auto-sized width at
	        // this moment.
	        _searchBox.Location = new Point(sl.Right + 6, 4);
	        _searchBox.Width = 220;
	        _searchBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
	        _searchBox.TextChanged += delegate { FilterRows(); };
	        _searchCount = UiKit.Label("");
	        _searchCount.AutoSize = true;
	        _searchCount.ForeColor = Theme.Muted;
	        _searchCount.Location = new Point(_searchBox.Right + 8, 7);
	        _searchCount.Anchor = AnchorStyles.Top | AnchorStyles.Left;
	        searchBar.Controls.Add(sl);
	        searchBar.Controls.Add(_searchBox);
	        searchBar.Controls.Add(_searchCount);
	        // The tabs are added before the search bar. WinForms docks the last-added control
	        // first, so the top-docked bar takes its 28-pixel strip and the fill-docked tabs get
	        // the rest.
	        mainPanel.Controls.Add(_tabs);
	        mainPanel.Controls.Add(searchBar);
	        main.Controls.Add(mainPanel, 1, 0);
	        root.Controls.Add(main, 0, 1);

	        TableLayoutPanel foot = new TableLayoutPanel();
	        foot.Dock = DockStyle.Fill;
	        foot.AutoSize = true;
	        foot.ColumnCount = 2;
	        foot.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
	        foot.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
	        _hint = UiKit.Label("");
	        _hint.AutoSize = false;
	        _hint.Dock = DockStyle.Fill;
	        _hint.Height = 22;
	        _hint.ForeColor = Theme.Muted;
	        foot.Controls.Add(_hint, 0, 0);
	        FlowLayoutPanel buttons = new FlowLayoutPanel();
	        buttons.AutoSize = true;
	        buttons.WrapContents = false;
	        _bRefresh = UiKit.Button("");
	        // Drops the cached directory listing first, so the rescan sees files added or removed
	        // outside the program.
	        _bRefresh.Click += delegate { ModEditor.InvalidateFileCache(); RefreshList(); };
	        _bSave = UiKit.Button("");
	        _bSave.Click += delegate { SaveEdits(); };
	        _bRevert = UiKit.Button("");
	        // Revert simply reloads the file from disk, which throws away every unsaved value in
	        // all the pages.
	        _bRevert.Click += delegate { LoadSelected(); };
	        _bOpen = UiKit.Button("");
	        _bOpen.Click += delegate { OpenSelected(); };
	        _bDelete = UiKit.Button("");
	        _bDelete.Click += delegate { DeleteSelected(); };
	        buttons.Controls.Add(_bRefresh);
	        buttons.Controls.Add(_bSave);
	        buttons.Controls.Add(_bRevert);
	        buttons.Controls.Add(_bOpen);
	        buttons.Controls.Add(_bDelete);
	        foot.Controls.Add(buttons, 1, 0);
	        root.Controls.Add(foot, 0, 2);

	        Controls.Add(root);
	        ResumeLayout();
	    }

	    /// <summary>
	    /// Four columns: a 96-pixel label column, a 210-pixel input column, an auto column and a
	    /// fill column. The flag checkboxes sit in the fill column across all three rows. The
	    /// pattern box only allows picking from the list, while the trace box also accepts free
	    /// text.
	    /// </summary>
	    private TabPage BuildSemanticsPage()
	    {
	        TabPage page = new TabPage();
	        page.Name = "page.sem";
	        page.Tag = "sem";
	        page.Padding = new Padding(6);
	        page.BackColor = Theme.Bg;

	        TableLayoutPanel table = new TableLayoutPanel();
	        table.Dock = DockStyle.Fill;
	        table.ColumnCount = 4;
	        table.RowCount = 3;
	        table.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 96F));
	        table.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 210F));
	        table.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
	        table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
	        table.RowStyles.Add(new RowStyle(SizeType.Absolute, 30F));
	        table.RowStyles.Add(new RowStyle(SizeType.Absolute, 30F));
	        table.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));

	        _semPatternLabel = UiKit.FieldLabel("");
	        _semPattern = new ComboBox();
	        _semPattern.DropDownStyle = ComboBoxStyle.DropDownList;
	        _semPattern.Dock = DockStyle.Fill;
	        table.Controls.Add(_semPatternLabel, 0, 0);
	        table.Controls.Add(_semPattern, 1, 0);

	        _semTraceLabel = UiKit.FieldLabel("");
	        _semTrace = new ComboBox();
	        _semTrace.DropDownStyle = ComboBoxStyle.DropDown;
	        _semTrace.Dock = DockStyle.Fill;
	        table.Controls.Add(_semTraceLabel, 0, 1);
	        table.Controls.Add(_semTrace, 1, 1);

	        _semTagsLabel = UiKit.FieldLabel("");
	        _semTags = UiKit.TextBox("");
	        _semTags.Dock = DockStyle.Fill;
	        table.Controls.Add(_semTagsLabel, 0, 2);
	        table.Controls.Add(_semTags, 1, 2);
	        table.SetColumnSpan(_semTags, 3);

	        FlowLayoutPanel flags = new FlowLayoutPanel();
	        flags.Dock = DockStyle.Fill;
	        flags.AutoScroll = true;
	        flags.WrapContents = true;
	        // One checkbox per flag definition, tagged with its Id. Flags that carry a number get
	        // a small value box placed directly after their checkbox in the flow.
	        for (int i = 0; i < StuffSemantics.Flags.Length; i++)
	        {
	            StuffFlagDef def = StuffSemantics.Flags[i];
	            CheckBox box = new CheckBox();
	            box.AutoSize = true;
	            box.Margin = new Padding(2, 6, 10, 3);
	            box.Tag = def.Id;
	            _semChecks[def.Id] = box;
	            flags.Controls.Add(box);
	            if (def.NeedsValue)
	            {
	                TextBox value = UiKit.TextBox("");
	                value.Width = 58;
	                value.Margin = new Padding(0, 4, 12, 3);
	                _semValues[def.Id] = value;
	                flags.Controls.Add(value);
	            }
	        }
	        table.Controls.Add(flags, 3, 0);
	        table.SetColumnSpan(flags, 1);
	        table.SetRowSpan(flags, 3);

	        page.Controls.Add(table);
	        return page;
	    }

	    /// <summary>
	    /// Disables the whole page when there is no document or the document is binary. Index 0 of
	    /// the pattern list is a "keep" entry and the known patterns follow at offset one. Each
	    /// flag is enabled only if its AppliesTo matches the file family: "any" always, "gun" for
	    /// gun or weapon files, "ammo" for ammo files. A flag that does not apply is shown
	    /// unchecked and is ignored when edits are collected.
	    /// </summary>
	    private void FillSemantics()
	    {
	        if (_semPattern == null) { return; }
	        bool any = _doc != null && !_doc.IsBinary;
	        _semPage.Enabled = any;
	        if (!any) { return; }

	        _semPatternLabel.Text = Loc.T("stuff.sem.pattern");
	        _semTraceLabel.Text = Loc.T("stuff.sem.trace");
	        _semTagsLabel.Text = Loc.T("stuff.sem.tags");

	        string pattern = StuffSemantics.GetPattern(_doc);
	        _semPattern.Items.Clear();
	        _semPattern.Items.Add(Loc.T("stuff.sem.keep"));
	        for (int i = 0; i < StuffSemantics.AmmoPatterns.Length; i++)
	        {
	            _semPattern.Items.Add(StuffSemantics.PatternLabel(StuffSemantics.AmmoPatterns[i]));
	        }
	        _semPatternLoaded = pattern;
	        // A loaded pattern that matches none of AmmoPatterns, or an empty one, leaves "keep"
	        // selected. A match at AmmoPatterns[2] selects item 3, because of the offset.
	        int selected = 0;
	        for (int i = 0; i < StuffSemantics.AmmoPatterns.Length; i++)
	        {
	            if (string.Equals(StuffSemantics.AmmoPatterns[i], pattern, StringComparison.OrdinalIgnoreCase)) { selected = i + 1; break; }
	        }
	        _semPattern.SelectedIndex = selected;

	        _semTrace.Items.Clear();
	        // The trace list offers the effects found on disk, but the text is set to whatever the
	        // file holds, even if that value is not in the list.
	        foreach (string effect in TraceEffects()) { _semTrace.Items.Add(effect); }
	        _semTraceLoaded = StuffSemantics.GetTraceView(_doc);
	        _semTrace.Text = _semTraceLoaded;

	        _semTagsLoaded = string.Join(" ", StuffSemantics.GetTagWords(_doc).ToArray());
	        _semTags.Text = _semTagsLoaded;

	        string family = _doc.FileFamily;
	        for (int i = 0; i < StuffSemantics.Flags.Length; i++)
	        {
	            StuffFlagDef def = StuffSemantics.Flags[i];
	            CheckBox box = _semChecks[def.Id];
	            bool applies = def.AppliesTo == "any"
	                || (def.AppliesTo == "gun" && (family == "gun" || family == "weapon"))
	                || (def.AppliesTo == "ammo" && family == "ammo");
	            box.Text = Loc.T(def.LocKey);
	            box.Enabled = applies;
	            box.Checked = applies && StuffSemantics.IsOn(_doc, def);
	            TextBox value;
	            if (_semValues.TryGetValue(def.Id, out value))
	            {
	                // A value box is editable only while its flag applies and is checked. The
	                // handler keeps it in step when the user toggles the checkbox.
	                value.Enabled = applies && box.Checked;
	                value.Text = StuffSemantics.GetValue(_doc, def.ValueKey);
	                box.CheckedChanged += delegate { value.Enabled = box.Enabled && box.Checked; };
	            }
	        }
	    }

	    /// <summary>
	    /// Scans resource\texture\fx under the mod directory first and then the game directory, for
	    /// top-level files named trace*.tga. Each file becomes a path such as
	    /// "/texture/fx/trace_red", with the extension dropped. Missing folders and listing errors
	    /// are skipped, repeats from the second root are dropped, and the result is sorted without
	    /// regard to case.
	    /// </summary>
	    private List<string> TraceEffects()
	    {
	        List<string> list = new List<string>();
	        string[] roots = new string[] { _ctx == null ? "" : _ctx.ModDir, _ctx == null ? "" : _ctx.GameDir };
	        for (int r = 0; r < roots.Length; r++)
	        {
	            if (roots[r].Length == 0) { continue; }
	            string dir = Path.Combine(roots[r], "resource\\texture\\fx");
	            if (!Directory.Exists(dir)) { continue; }
	            string[] files;
	            try { files = Directory.GetFiles(dir, "trace*.tga", SearchOption.TopDirectoryOnly); }
	            catch { continue; }
	            for (int i = 0; i < files.Length; i++)
	            {
	                string effect = "/texture/fx/" + Path.GetFileNameWithoutExtension(files[i]);
	                if (!list.Contains(effect)) { list.Add(effect); }
	            }
	        }
	        list.Sort(StringComparer.OrdinalIgnoreCase);
	        return list;
	    }

	    /// <summary>
	    /// Only appends edits to the list; saving is left to SaveEdits. Pattern, trace and tags are
	    /// queued only when they differ from the values recorded in FillSemantics. Flags are
	    /// compared against the document itself.
	    /// </summary>
	    private void CollectSemanticEdits(List<TextEdit> edits)
	    {
	        if (_doc == null || _semPattern == null) { return; }

	        int sel = _semPattern.SelectedIndex;
	        // "keep" (index 0) or no selection resolves to the loaded pattern, so no edit is
	        // queued. A non-empty pattern has to differ case-insensitively to be written, so the
	        // pattern can be changed but never cleared from here.
	        string pattern = sel <= 0 ? _semPatternLoaded : PatternOfItem(_semPattern.SelectedItem as string);
	        if (!string.Equals(pattern, _semPatternLoaded, StringComparison.OrdinalIgnoreCase) && pattern.Length > 0)
	        {
	            StuffSemantics.SetPattern(_doc, pattern, edits);
	        }

	        // The trace is trimmed and compared exactly. Any difference, including an emptied box,
	        // goes to SetTraceView.
	        string trace = (_semTrace.Text ?? "").Trim();
	        if (!string.Equals(trace, _semTraceLoaded, StringComparison.Ordinal))
	        {
	            StuffSemantics.SetTraceView(_doc, trace, edits);
	        }

	        string tagsText = (_semTags.Text ?? "").Trim();
	        if (!string.Equals(tagsText, _semTagsLoaded, StringComparison.Ordinal))
	        {
	            List<string> tags = new List<string>();
	            // Words may be separated by spaces, commas or semicolons, and surrounding quotes
	            // are stripped. Repeats are dropped case-sensitively and first-seen order is kept.
	            // For example, foo, "bar";foo becomes foo bar.
	            foreach (string word in tagsText.Split(new char[] { ' ', ',', ';' }, StringSplitOptions.RemoveEmptyEntries))
	            {
	                string w = word.Trim().Trim('"');
	                if (w.Length > 0 && !tags.Contains(w)) { tags.Add(w); }
	            }
	            StuffSemantics.SetTagWords(_doc, tags, edits);
	        }

	        for (int i = 0; i < StuffSemantics.Flags.Length; i++)
	        {
	            StuffFlagDef def = StuffSemantics.Flags[i];
	            CheckBox box = _semChecks[def.Id];
	            if (!box.Enabled) { continue; }
	            bool wasOn = StuffSemantics.IsOn(_doc, def);
	            // A flag without a value is skipped when its checked state matches the document. A
	            // flag with a value is always passed to SetFlag, because only its number may have
	            // changed.
	            if (box.Checked == wasOn && !def.NeedsValue) { continue; }
	            string value = "";
	            TextBox vbox;
	            if (_semValues.TryGetValue(def.Id, out vbox)) { value = (vbox.Text ?? "").Trim(); }
	            // A checked flag whose value is not a plain decimal is skipped without any
	            // message, so the rest of the save still goes ahead.
	            if (box.Checked && def.NeedsValue && !Numeric.IsMatch(value)) { continue; }
	            StuffSemantics.SetFlag(_doc, def, box.Checked, value, edits);
	        }
	    }

	    /// <summary>
	    /// Returns the trimmed text after the first "= pattern " in the label, or the whole label
	    /// if that marker is missing. For example, "AP round = pattern ap" gives "ap". A null or
	    /// empty item gives "".
	    /// </summary>
	    private static string PatternOfItem(string item)
	    {
	        if (string.IsNullOrEmpty(item)) { return ""; }
	        int at = item.IndexOf("= pattern ");
	        if (at >= 0) { return item.Substring(at + "= pattern ".Length).Trim(); }
	        return item;
	    }

	    /// <summary>
	    /// A scrolling top-down column of curve editors, plus a label that FillCurves shows instead
	    /// when the document has no curves.
	    /// </summary>
	    private TabPage BuildCurvePage()
	    {
	        TabPage page = new TabPage();
	        page.Name = "page.curve";
	        page.Tag = "curve";
	        page.Padding = new Padding(4);
	        page.BackColor = Theme.Bg;
	        _curveHost = new FlowLayoutPanel();
	        _curveHost.Dock = DockStyle.Fill;
	        _curveHost.AutoScroll = true;
	        _curveHost.WrapContents = false;
	        _curveHost.FlowDirection = FlowDirection.TopDown;
	        _curveEmpty = UiKit.Label("");
	        _curveEmpty.AutoSize = false;
	        _curveEmpty.Dock = DockStyle.Fill;
	        _curveEmpty.ForeColor = Theme.Muted;
	        _curveEmpty.Visible = false;
	        page.Controls.Add(_curveHost);
	        page.Controls.Add(_curveEmpty);
	        return page;
	    }

	    /// <summary>
	    /// Clears the boxes, rows and letter state before anything else, so values from the
	    /// previous document cannot be collected. The lettered damage curve gets one box per stored
	    /// value, captioned a), b), and so on. Each table returned by TablesIn gets its own grid:
	    /// x, y, a remove button, and an add button in the fourth column, with the localized title
	    /// spanning row 0.
	    /// </summary>
	    private void FillCurves()
	    {
	        if (_curveHost == null) { return; }
	        _curveHost.Controls.Clear();
	        _letterBoxes.Clear();
	        _curveRows.Clear();
	        _letterLoaded = new string[0];
	        _letterName = "";

	        bool any = _doc != null && !_doc.IsBinary;
	        _curvePage.Enabled = any;
	        if (!any) { return; }

	        int shown = 0;

	        if (StuffCurves.HasLetterCurve(_doc, "damage"))
	        {
	            _letterName = "damage";
	            _letterLoaded = StuffCurves.ReadLetterCurve(_doc, "damage");
	            FlowLayoutPanel strip = new FlowLayoutPanel();
	            strip.AutoSize = true;
	            strip.Margin = new Padding(0, 2, 0, 8);
	            strip.Controls.Add(CurveLabel(Loc.T("stuff.curve.damage")));
	            for (int i = 0; i < _letterLoaded.Length; i++)
	            {
	                TextBox box = UiKit.TextBox(_letterLoaded[i]);
	                box.Width = 64;
	                box.Margin = new Padding(3, 1, 9, 1);
	                _letterBoxes.Add(box);
	                strip.Controls.Add(LetterCaption((char)('a' + i)));
	                strip.Controls.Add(box);
	            }
	            _curveHost.Controls.Add(strip);
	            shown++;
	        }

	        foreach (string key in StuffCurves.TablesIn(_doc))
	        {
	            List<CurvePoint> points = StuffCurves.ReadTable(_doc, key);
	            TableLayoutPanel table = new TableLayoutPanel();
	            table.AutoSize = true;
	            table.ColumnCount = 4;
	            table.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 74F));
	            table.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 74F));
	            table.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 44F));
	            table.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
	            table.Margin = new Padding(0, 2, 0, 8);
	            table.Controls.Add(CurveLabel(Loc.T("stuff.curve." + key)), 0, 0);
	            Control titleWidget = table.GetControlFromPosition(0, 0);
	            if (titleWidget != null) { table.SetColumnSpan(titleWidget, 4); }

	            // Loaded points start at grid row 1, below the title. Each remove button takes its
	            // point's two boxes out of the grid and drops the point from _curveRows, so it is
	            // not written back on save.
	            for (int i = 0; i < points.Count; i++)
	            {
	                TextBox x = UiKit.TextBox(points[i].X);
	                x.Width = 66;
	                TextBox y = UiKit.TextBox(points[i].Y);
	                y.Width = 66;
	                CurveRow row = new CurveRow();
	                row.Key = key;
	                row.X = x;
	                row.Y = y;
	                _curveRows.Add(row);
	                table.Controls.Add(x, 0, 1 + i);
	                table.Controls.Add(y, 1, 1 + i);
	                Button remove = UiKit.Button("×");
	                remove.Width = 30;
	                remove.Margin = new Padding(6, 1, 0, 1);
	                CurveRow mine = row;
	                remove.Click += delegate
	                {
	                    table.Controls.Remove(mine.X);
	                    table.Controls.Remove(mine.Y);
	                    _curveRows.Remove(mine);
	                    RethumbCurveRows(table, mine);
	                };
	                table.Controls.Add(remove, 2, 1 + i);
	            }

	            Button add = UiKit.Button(Loc.T("stuff.curve.add"));
	            add.AutoSize = true;
	            string capturedKey = key;
	            TableLayoutPanel capturedTable = table;
	            // New points start at "0"/"0" so that they pass the Numeric check. Each is placed
	            // at the row index held in RowCount, after which RowCount is increased and a fixed
	            // 26-pixel style is added for that row.
	            add.Click += delegate
	            {
	                TextBox x = UiKit.TextBox("0");
	                x.Width = 66;
	                TextBox y = UiKit.TextBox("0");
	                y.Width = 66;
	                CurveRow row = new CurveRow();
	                row.Key = capturedKey;
	                row.X = x;
	                row.Y = y;
	                _curveRows.Add(row);
	                int at = capturedTable.RowCount;
	                capturedTable.RowCount++;
	                capturedTable.RowStyles.Add(new RowStyle(SizeType.Absolute, 26F));
	                capturedTable.Controls.Add(x, 0, at);
	                capturedTable.Controls.Add(y, 1, at);
	                Button rm = UiKit.Button("×");
	                rm.Width = 30;
	                rm.Margin = new Padding(6, 1, 0, 1);
	                rm.Click += delegate
	                {
	                    capturedTable.Controls.Remove(row.X);
	                    capturedTable.Controls.Remove(row.Y);
	                    _curveRows.Remove(row);
	                };
	                capturedTable.Controls.Add(rm, 2, at);
	            };
	            table.Controls.Add(add, 3, 1);
	            _curveHost.Controls.Add(table);
	            shown++;
	        }

	        // The empty message appears only when the document has neither the lettered damage
	        // curve nor any curve table.
	        _curveEmpty.Visible = shown == 0;
	        _curveEmpty.Text = shown == 0 ? Loc.T("stuff.curve.none") : "";
	    }

	    private static void RethumbCurveRows(TableLayoutPanel table, CurveRow removed) { }

	    private static Label CurveLabel(string text)
	    {
	        Label l = UiKit.Label(text);
	        l.AutoSize = true;
	        l.Margin = new Padding(0, 4, 8, 2);
	        l.ForeColor = Theme.Text;
	        return l;
	    }

	    private static Label LetterCaption(char letter)
	    {
	        Label l = UiKit.Label(letter.ToString() + ")");
	        l.AutoSize = true;
	        l.Margin = new Padding(0, 5, 2, 0);
	        l.ForeColor = Theme.Muted;
	        return l;
	    }

	    /// <summary>Queues the curve edits; returns the name of a curve with a cell that is not a number, else "".</summary>
	    private string CollectCurveEdits(List<TextEdit> edits)
	    {
	        // The lettered curve is written only when exactly five boxes exist. Its cells may be
	        // empty, but a non-empty non-number aborts with the curve name. Table cells must be
	        // numbers, empty included. Points are grouped case-insensitively by table key and each
	        // group is written once. A table whose points were all removed forms no group, so
	        // WriteTable is not called for it.
	        if (_doc == null) { return ""; }

	        if (_letterName.Length > 0 && _letterBoxes.Count == 5)
	        {
	            string[] curve = new string[5];
	            for (int i = 0; i < 5; i++)
	            {
	                string value = (_letterBoxes[i].Text ?? "").Trim();
	                if (value.Length > 0 && !Numeric.IsMatch(value)) { return _letterName; }
	                curve[i] = value;
	            }
	            StuffCurves.WriteLetterCurve(_doc, _letterName, curve, edits);
	        }

	        Dictionary<string, List<CurvePoint>> grouped = new Dictionary<string, List<CurvePoint>>(StringComparer.OrdinalIgnoreCase);
	        for (int i = 0; i < _curveRows.Count; i++)
	        {
	            CurveRow row = _curveRows[i];
	            string x = (row.X.Text ?? "").Trim();
	            string y = (row.Y.Text ?? "").Trim();
	            if (!Numeric.IsMatch(x) || !Numeric.IsMatch(y)) { return row.Key; }

	            List<CurvePoint> list;
	            if (!grouped.TryGetValue(row.Key, out list))
	            {
	                list = new List<CurvePoint>();
	                grouped[row.Key] = list;
	            }
	            CurvePoint point = new CurvePoint();
	            point.X = x;
	            point.Y = y;
	            list.Add(point);
	        }

	        foreach (KeyValuePair<string, List<CurvePoint>> pair in grouped)
	        {
	            StuffCurves.WriteTable(_doc, pair.Key, pair.Value, edits);
	        }
	        return "";
	    }

	    /// <summary>
	    /// A category picker, a name picker, a read-only monospaced preview, a hint and an append
	    /// button. Changing the category reloads the names, and changing the name reloads the
	    /// preview. The first time the page is entered the names are loaded; after that, entering
	    /// only refreshes the preview, because the loaded document may have changed.
	    /// </summary>
	    private TabPage BuildOfficialPage()
	    {
	        TabPage page = new TabPage();
	        page.Name = "page.official";
	        page.Tag = "official";
	        page.Padding = new Padding(6);
	        page.BackColor = Theme.Bg;

	        TableLayoutPanel table = new TableLayoutPanel();
	        table.Dock = DockStyle.Fill;
	        table.ColumnCount = 4;
	        table.RowCount = 3;
	        table.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 96F));
	        table.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 210F));
	        table.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
	        table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
	        table.RowStyles.Add(new RowStyle(SizeType.Absolute, 30F));
	        table.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
	        table.RowStyles.Add(new RowStyle(SizeType.Absolute, 34F));

	        _offCat = new ComboBox();
	        _offCat.DropDownStyle = ComboBoxStyle.DropDownList;
	        _offCat.Dock = DockStyle.Fill;
	        _offCat.SelectedIndexChanged += delegate { FillOfficialNames(); };
	        string[] cats = new string[] { "gun", "mgun", "shell", "ammo", "rocket", "bullet", "filling" };
	        for (int i = 0; i < cats.Length; i++) { _offCat.Items.Add(cats[i]); }
	        // This selection fires FillOfficialNames while _offName does not exist yet; the null
	        // guard at the top of that method makes it return early.
	        _offCat.SelectedIndex = 0;

	        _offName = new ComboBox();
	        _offName.DropDownStyle = ComboBoxStyle.DropDownList;
	        _offName.Dock = DockStyle.Fill;
	        _offName.SelectedIndexChanged += delegate { ShowOfficialBody(); };
	        _offHint = UiKit.Label("");
	        _offHint.AutoSize = true;
	        _offHint.Margin = new Padding(3, 8, 3, 2);

	        _offPreview = UiKit.TextBox("", true);
	        _offPreview.Multiline = true;
	        _offPreview.ReadOnly = true;
	        _offPreview.ScrollBars = ScrollBars.Both;
	        _offPreview.WordWrap = false;
	        _offPreview.Dock = DockStyle.Fill;
	        _offPreview.Font = UiKit.MonoFont;
	        _offPreview.Margin = new Padding(3, 3, 3, 3);

	        _bAppendOfficial = UiKit.Button("");
	        _bAppendOfficial.Click += delegate { AppendOfficial(); };

	        table.Controls.Add(_offCat, 1, 0);
	        table.Controls.Add(_offName, 3, 0);
	        table.Controls.Add(_offPreview, 0, 1);
	        table.SetColumnSpan(_offPreview, 4);
	        table.Controls.Add(_offHint, 0, 2);
	        table.SetColumnSpan(_offHint, 2);
	        table.Controls.Add(_bAppendOfficial, 3, 2);

	        page.Controls.Add(table);
	        page.Enter += delegate
	        {
	            if (_offName != null && _offName.Items.Count == 0) { FillOfficialNames(); }
	            else { ShowOfficialBody(); }
	        };
	        return page;
	    }

	    /// <summary>
	    /// Reuses the cached catalog while the game directory is unchanged, compared
	    /// case-insensitively, unless refresh is requested. The old catalog is disposed before a
	    /// new one is loaded. A missing directory, a load exception or a catalog that reports not
	    /// Ok all yield null, and the callers treat null as "no official data".
	    /// </summary>
	    private OfficialCatalog OfficialFor(bool refresh)
	    {
	        string key = _ctx == null ? "" : (_ctx.GameDir ?? "");
	        if (!refresh && _offCatalog != null && string.Equals(_offCatalogKey, key, StringComparison.OrdinalIgnoreCase))
	        {
	            return _offCatalog;
	        }
	        if (_offCatalog != null)
	        {
	            try { _offCatalog.Dispose(); } catch { }
	            _offCatalog = null;
	        }
	        _offCatalogKey = key;
	        if (key.Length == 0) { return null; }
	        try { _offCatalog = OfficialCatalog.Load(key, ""); } catch { _offCatalog = null; }
	        if (_offCatalog != null && !_offCatalog.Ok)
	        {
	            try { _offCatalog.Dispose(); } catch { }
	            _offCatalog = null;
	        }
	        return _offCatalog;
	    }

	    /// <summary>
	    /// Repopulates the names for the current category. Selecting index 0 fires
	    /// SelectedIndexChanged, which shows the preview. An empty list calls ShowOfficialBody
	    /// directly so the old preview is cleared.
	    /// </summary>
	    private void FillOfficialNames()
	    {
	        if (_offName == null) { return; }
	        _offName.Items.Clear();
	        OfficialCatalog catalog = OfficialFor(false);
	        if (catalog == null)
	        {
	            _offHint.Text = Loc.T("stuff.official.none", Cat());
	            if (_bAppendOfficial != null) { _bAppendOfficial.Enabled = false; }
	            return;
	        }
	        List<string> names = catalog.StuffNames(Cat());
	        for (int i = 0; i < names.Count; i++) { _offName.Items.Add(names[i]); }
	        if (_offName.Items.Count > 0) { _offName.SelectedIndex = 0; }
	        else { ShowOfficialBody(); }
	    }

	    /// <summary>
	    /// Falls back to "gun", the first category, when nothing is selected yet.
	    /// </summary>
	    private string Cat()
	    {
	        if (_offCat == null || _offCat.SelectedItem == null) { return "gun"; }
	        return _offCat.SelectedItem.ToString();
	    }

	    /// <summary>
	    /// A read exception leaves the preview empty, and its message is appended in parentheses to
	    /// the "none" hint. The append button is enabled only when the body is non-empty and an
	    /// editable, non-binary document is loaded.
	    /// </summary>
	    private void ShowOfficialBody()
	    {
	        if (_offPreview == null) { return; }
	        OfficialCatalog catalog = OfficialFor(false);
	        string body = "";
	        string verifyError = "";
	        if (catalog != null && _offName != null && _offName.SelectedItem != null)
	        {
	            try { body = catalog.ReadStuff(_offName.SelectedItem.ToString()); }
	            catch (Exception ex) { body = ""; verifyError = ex.Message; }
	        }
	        _offPreview.Text = body == null ? "" : body;
	        bool can = body != null && body.Length > 0 && _doc != null;
	        if (_bAppendOfficial != null) { _bAppendOfficial.Enabled = can && !_doc.IsBinary; }
	        _offHint.Text = can
	            ? Loc.T("stuff.official.hint", Cat(), _offName.SelectedItem.ToString())
	            : Loc.T("stuff.official.none", Cat()) + (verifyError.Length > 0 ? " (" + verifyError + ")" : "");
	    }

	    /// <summary>
	    /// Reads the entry again instead of using the preview text. It builds a block that starts
	    /// with a newline, then a "; name (category)" comment line, then the body normalized to the
	    /// host file's line endings. For example, entry x in category shell, added to an LF file,
	    /// gives "\n; x (shell)\n" followed by the body. The block is inserted as a zero-length
	    /// edit at the end of the text.
	    /// </summary>
	    private void AppendOfficial()
	    {
	        if (_doc == null || _offName == null || _offName.SelectedItem == null) { return; }
	        OfficialCatalog catalog = OfficialFor(false);
	        if (catalog == null) { return; }
	        string body;
	        try { body = catalog.ReadStuff(_offName.SelectedItem.ToString()); }
	        catch (Exception ex)
	        {
	            // A failed read is logged and nothing is appended.
	            Logger.Error("官方资料读取失败: " + _offName.SelectedItem, ex);
	            return;
	        }
	        if (body.Length == 0) { return; }

	        string crlf = StuffSample.HostUsesCrlf(_doc.Text) ? "\r\n" : "\n";
	        string block = crlf + "; " + _offName.SelectedItem + " (" + Cat() + ")" + crlf +
	                       StuffSample.Normalize(body, crlf == "\r\n");

	        List<TextEdit> edits = new List<TextEdit>();
	        TextEdit append = new TextEdit();
	        append.Start = _doc.Text.Length;
	        append.Length = 0;
	        append.Replacement = block;
	        edits.Add(append);

	        try
	        {
	            string backup;
	            _doc.Save(edits, out backup);
	            _ctx.Status(Loc.T("stuff.official.appended", _offName.SelectedItem.ToString(), Path.GetFileName(_doc.Path)));
	            // Reloads from disk so the editor's offsets refer to the text that now includes
	            // the appended block.
	            LoadSelected();
	        }
	        catch (Exception ex)
	        {
	            MessageBox.Show(this, ex.Message, Loc.T("app.title"), MessageBoxButtons.OK, MessageBoxIcon.Error);
	        }
	    }

	    /// <summary>
	    /// Two columns: a 112-pixel label column and a fill column. Rows hold the preset picker,
	    /// the name box, the multi-line body and a wrapping button strip. The labels carry their
	    /// localization key in Tag, and ApplyTexts translates them through it.
	    /// </summary>
	    private TabPage BuildPresetPage()
	    {
	        TabPage page = new TabPage();
	        page.Name = "page.preset";
	        page.Tag = "preset";
	        page.Padding = new Padding(6);
	        page.BackColor = Theme.Bg;

	        TableLayoutPanel table = new TableLayoutPanel();
	        table.Dock = DockStyle.Fill;
	        table.ColumnCount = 2;
	        table.RowCount = 4;
	        table.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 112F));
	        table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
	        table.RowStyles.Add(new RowStyle(SizeType.Absolute, 30F));
	        table.RowStyles.Add(new RowStyle(SizeType.Absolute, 30F));
	        table.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
	        table.RowStyles.Add(new RowStyle(SizeType.AutoSize));

	        _presetList = new ComboBox();
	        _presetList.DropDownStyle = ComboBoxStyle.DropDownList;
	        _presetList.Dock = DockStyle.Fill;
	        _presetList.SelectedIndexChanged += delegate { LoadPresetBody(); };
	        table.Controls.Add(PresetLabel("stuff.preset.pick"), 0, 0);
	        table.Controls.Add(_presetList, 1, 0);

	        _presetName = UiKit.TextBox("");
	        _presetName.Dock = DockStyle.Fill;
	        table.Controls.Add(PresetLabel("stuff.preset.name"), 0, 1);
	        table.Controls.Add(_presetName, 1, 1);

	        _presetText = new TextBox();
	        _presetText.Multiline = true;
	        _presetText.ScrollBars = ScrollBars.Both;
	        _presetText.Dock = DockStyle.Fill;
	        _presetText.Font = UiKit.MonoFont;
	        _presetText.BackColor = Theme.Surface;
	        table.Controls.Add(_presetText, 1, 2);
	        table.SetRowSpan(_presetText, 1);
	        table.Controls.Add(PresetLabel("stuff.preset.body"), 0, 2);

	        FlowLayoutPanel buttons = new FlowLayoutPanel();
	        buttons.Dock = DockStyle.Fill;
	        buttons.AutoSize = true;
	        buttons.WrapContents = true;
	        _bPresetApply = UiKit.Button("");
	        _bPresetApply.Click += delegate { ApplyPreset(); };
	        _bPresetCapture = UiKit.Button("");
	        _bPresetCapture.Click += delegate { CapturePreset(); };
	        _bPresetSave = UiKit.Button("");
	        _bPresetSave.Click += delegate { SavePreset(); };
	        _bPresetDelete = UiKit.Button("");
	        _bPresetDelete.Click += delegate { DeletePreset(); };
	        _presetHint = UiKit.Label("");
	        _presetHint.AutoSize = true;
	        _presetHint.ForeColor = Theme.Muted;
	        _presetHint.Margin = new Padding(2, 6, 6, 2);
	        buttons.Controls.Add(_bPresetApply);
	        buttons.Controls.Add(_bPresetCapture);
	        buttons.Controls.Add(_bPresetSave);
	        buttons.Controls.Add(_bPresetDelete);
	        buttons.Controls.Add(_presetHint);
	        table.Controls.Add(buttons, 1, 3);

	        // Fills the empty label cell beside the button strip.
	        Label spacer = new Label();
	        table.Controls.Add(spacer, 0, 3);

	        page.Controls.Add(table);
	        return page;
	    }

	    /// <summary>
	    /// Leaves the text empty. The key stored in Tag is what ApplyTexts later turns into the
	    /// caption.
	    /// </summary>
	    private static Label PresetLabel(string key)
	    {
	        Label l = UiKit.Label("");
	        l.Tag = key;
	        l.AutoSize = true;
	        l.Margin = new Padding(0, 7, 6, 2);
	        return l;
	    }

	    /// <summary>
	    /// Preset names come from settings, so the list does not depend on the document. The
	    /// previous selection is kept if it still exists; otherwise the first preset is selected.
	    /// Without an editable document the body, apply and capture are disabled, while save and
	    /// delete stay usable.
	    /// </summary>
	    private void FillPresets()
	    {
	        if (_presetList == null) { return; }
	        string current = _presetList.SelectedItem as string;
	        _presetList.Items.Clear();
	        List<string> names = _ctx.Settings == null ? new List<string>() : _ctx.Settings.PresetNames();
	        for (int i = 0; i < names.Count; i++) { _presetList.Items.Add(names[i]); }
	        if (current != null && names.Contains(current)) { _presetList.SelectedItem = current; }
	        else if (names.Count > 0) { _presetList.SelectedIndex = 0; }
	        _presetText.Enabled = _doc != null && !_doc.IsBinary;
	        _bPresetApply.Enabled = _presetText.Enabled;
	        _bPresetCapture.Enabled = _presetText.Enabled;
	        LoadPresetBody();
	    }

	    /// <summary>
	    /// With no selection the name and body boxes are cleared. Otherwise the selected preset's
	    /// name and stored text are copied into them.
	    /// </summary>
	    private void LoadPresetBody()
	    {
	        if (_ctx.Settings == null || _presetList.SelectedItem == null)
	        {
	            if (_presetList != null && _presetList.SelectedItem == null) { _presetText.Text = ""; _presetName.Text = ""; }
	            return;
	        }
	        string name = _presetList.SelectedItem as string;
	        _presetName.Text = name;
	        _presetText.Text = _ctx.Settings.GetPreset(name);
	    }

	    /// <summary>
	    /// Parses the body into items, and an empty parse only shows a notice. StuffPresets.Apply
	    /// queues the edits and reports how many values changed. If it reports failure, only the
	    /// status and any error text are shown and nothing is saved. On success the file is saved
	    /// and reloaded.
	    /// </summary>
	    private void ApplyPreset()
	    {
	        if (_doc == null) { return; }
	        List<PresetItem> items = StuffPresets.Parse(_presetText.Text);
	        if (items.Count == 0)
	        {
	            MessageBox.Show(this, Loc.T("stuff.preset.empty"), Loc.T("app.title"), MessageBoxButtons.OK, MessageBoxIcon.Information);
	            return;
	        }
	        List<TextEdit> edits = new List<TextEdit>();
	        int changed;
	        string error;
	        bool ok = StuffPresets.Apply(_doc, items, edits, out changed, out error);
	        if (!ok)
	        {
	            _ctx.Status(Loc.T("stuff.preset.nothing", changed));
	            if (error.Length > 0)
	            {
	                MessageBox.Show(this, error, Loc.T("app.title"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
	            }
	            return;
	        }
	        try
	        {
	            string backup;
	            _doc.Save(edits, out backup);
	            _ctx.Status(Loc.T("stuff.preset.applied", changed, Path.GetFileName(_doc.Path), backup));
	            LoadSelected();
	        }
	        catch (Exception ex)
	        {
	            MessageBox.Show(this, ex.Message, Loc.T("app.title"), MessageBoxButtons.OK, MessageBoxIcon.Error);
	        }
	    }

	    /// <summary>
	    /// Fills the body from the document's suggested keys without storing anything; SavePreset
	    /// persists it. When the name box is blank it defaults to the file name without extension.
	    /// </summary>
	    private void CapturePreset()
	    {
	        if (_doc == null) { return; }
	        List<string> keys = StuffPresets.SuggestedKeys(_doc);
	        if (keys.Count == 0)
	        {
	            _ctx.Status(Loc.T("stuff.preset.noKeys"));
	            return;
	        }
	        _presetText.Text = StuffPresets.Capture(_doc, keys);
	        if (_presetName.Text.Trim().Length == 0) { _presetName.Text = Path.GetFileNameWithoutExtension(_doc.Path); }
	        _ctx.Status(Loc.T("stuff.preset.captured", keys.Count));
	    }

	    /// <summary>
	    /// Stores and persists the preset under the trimmed name; an existing preset with that name
	    /// is replaced by whatever SetPreset does. The list is then rebuilt and the saved name
	    /// reselected.
	    /// </summary>
	    private void SavePreset()
	    {
	        if (_ctx.Settings == null) { return; }
	        string name = (_presetName.Text ?? "").Trim();
	        if (name.Length == 0)
	        {
	            MessageBox.Show(this, Loc.T("stuff.preset.needName"), Loc.T("app.title"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
	            return;
	        }
	        _ctx.Settings.SetPreset(name, _presetText.Text);
	        _ctx.Settings.Save();
	        FillPresets();
	        if (_presetList.Items.Contains(name)) { _presetList.SelectedItem = name; }
	        _ctx.Status(Loc.T("stuff.preset.saved", name));
	    }

	    /// <summary>
	    /// Deletes by the text in the name box, not by the list selection, after a Yes/No
	    /// confirmation. It then clears both boxes and rebuilds the list.
	    /// </summary>
	    private void DeletePreset()
	    {
	        if (_ctx.Settings == null) { return; }
	        string name = (_presetName.Text ?? "").Trim();
	        if (name.Length == 0) { return; }
	        if (MessageBox.Show(this, Loc.T("stuff.preset.confirmDelete", name), Loc.T("app.title"),
	            MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes) { return; }
	        _ctx.Settings.RemovePreset(name);
	        _ctx.Settings.Save();
	        _presetText.Text = "";
	        _presetName.Text = "";
	        FillPresets();
	    }

	    /// <summary>
	    /// Builds a tab holding a scrolling panel with a 2-column, auto-sizing, top-docked table
	    /// (168-pixel captions), plus a centered empty label. The table is returned for the Add*Row
	    /// methods, and the panel and label are returned through out parameters so visibility can
	    /// be switched between them.
	    /// </summary>
	    private TableLayoutPanel AddPage(string key, out Label empty, out Panel host)
	    {
	        TabPage page = new TabPage();
	        page.Name = "page." + key;
	        page.Padding = new Padding(4);
	        page.Tag = key;
	        host = new Panel();
	        host.Dock = DockStyle.Fill;
	        host.AutoScroll = true;
	        TableLayoutPanel table = new TableLayoutPanel();
	        table.AutoSize = true;
	        table.Dock = DockStyle.Top;
	        table.ColumnCount = 2;
	        table.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 168F));
	        table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
	        host.Controls.Add(table);
	        empty = UiKit.Label("");
	        empty.AutoSize = false;
	        empty.Dock = DockStyle.Fill;
	        empty.TextAlign = ContentAlignment.MiddleCenter;
	        empty.ForeColor = Theme.Muted;
	        empty.Visible = false;
	        page.Controls.Add(host);
	        page.Controls.Add(empty);
	        _tabs.TabPages.Add(page);
	        UiKit.StyleTabs(_tabs);
	        return table;
	    }

	    /// <summary>
	    /// Re-translates every caption. Tab titles come from "stuff.tab." plus each page's Tag.
	    /// When a catalog is already cached, the official names are reloaded, which resets that
	    /// selection. Preset labels are found by a string Tag one level inside the page's controls.
	    /// The final FillFromDoc rebuilds the parameter rows with translated captions, and this
	    /// replaces any values typed there but not saved.
	    /// </summary>
	    private void ApplyTexts()
	    {
	        _bRefresh.Text = Loc.T("btn.refresh");
	        _bSave.Text = Loc.T("btn.saveProps");
	        _bRevert.Text = Loc.T("stuff.revert");
	        _bOpen.Text = Loc.T("btn.open");
	        _bDelete.Text = Loc.T("stuff.deleteAmmo");
	        _list.Columns[0].Text = Loc.T("col.file");
	        _list.Columns[1].Text = Loc.T("col.size");
	        _hint.Text = Loc.T("stuff.editHint");
	        for (int i = 0; i < _tabs.TabPages.Count; i++)
	        {
	            _tabs.TabPages[i].Text = Loc.T("stuff.tab." + (string)_tabs.TabPages[i].Tag);
	        }
	        if (_bAppendOfficial != null)
	        {
	            _bAppendOfficial.Text = Loc.T("stuff.official.append");
	            if (_offCatalog != null) { FillOfficialNames(); }
	            else { _offHint.Text = Loc.T("stuff.official.none", Cat()); }
	        }
	        _basicEmpty.Text = Loc.T("stuff.noParams");
	        _numberEmpty.Text = Loc.T("stuff.noParams");
	        _textEmpty.Text = Loc.T("stuff.noParams");
	        _flagEmpty.Text = Loc.T("stuff.noParams");
	        if (_semPatternLabel != null)
	        {
	            _semPatternLabel.Text = Loc.T("stuff.sem.pattern");
	            _semTraceLabel.Text = Loc.T("stuff.sem.trace");
	            _semTagsLabel.Text = Loc.T("stuff.sem.tags");
	            for (int i = 0; i < StuffSemantics.Flags.Length; i++)
	            {
	                CheckBox box;
	                if (_semChecks.TryGetValue(StuffSemantics.Flags[i].Id, out box))
	                {
	                    box.Text = Loc.T(StuffSemantics.Flags[i].LocKey);
	                }
	            }
	        }
	        if (_bPresetApply != null)
	        {
	            _bPresetApply.Text = Loc.T("stuff.preset.apply");
	            _bPresetCapture.Text = Loc.T("stuff.preset.capture");
	            _bPresetSave.Text = Loc.T("stuff.preset.save");
	            _bPresetDelete.Text = Loc.T("stuff.preset.delete");
	            _presetHint.Text = Loc.T("stuff.preset.hint");
	            foreach (Control c in _presetPage.Controls)
	            {
	                foreach (Control child in c.Controls)
	                {
	                    Label l = child as Label;
	                    if (l != null && l.Tag is string) { l.Text = Loc.T((string)l.Tag); }
	                }
	            }
	        }
	        UpdateHeader();
	        if (_doc != null) { FillFromDoc(); }
	    }

	    /// <summary>
	    /// Remembers the selected file, rebuilds the list and reselects the same path, compared
	    /// case-insensitively. If that file is gone, the first item is selected. The finally block
	    /// always closes the update and clears _suppress, even if scanning throws, before the
	    /// single LoadSelected at the end.
	    /// </summary>
	    public void RefreshList()
	    {
	        string selected = SelectedPath();
	        _suppress = true;
	        _list.BeginUpdate();
	        try
	        {
	            _list.Items.Clear();
	            List<ModFileEntry> files = CollectFiles();
	            int pickIndex = -1;
	            for (int i = 0; i < files.Count; i++)
	            {
	                ModFileEntry f = files[i];
	                ListViewItem item = new ListViewItem(f.RelativePath);
	                item.SubItems.Add(UiKit.FormatSize(f.Size));
	                item.Tag = f;
	                _list.Items.Add(item);
	                if (string.Equals(f.FullPath, selected, StringComparison.OrdinalIgnoreCase)) { pickIndex = i; }
	            }
	            if (pickIndex < 0 && _list.Items.Count > 0) { pickIndex = 0; }
	            if (pickIndex >= 0)
	            {
	                _list.Items[pickIndex].Selected = true;
	                _list.Items[pickIndex].Focused = true;
	            }
	        }
	        finally
	        {
	            _list.EndUpdate();
	            _suppress = false;
	        }
	        LoadSelected();
	    }

	    /// <summary>
	    /// Returns an empty list when no mod folder is set. It gathers the weapon, ammo and shell
	    /// categories, lists a file found in several categories once by full path, and sorts by
	    /// relative path ignoring case.
	    /// </summary>
	    private List<ModFileEntry> CollectFiles()
	    {
	        List<ModFileEntry> list = new List<ModFileEntry>();
	        if (_ctx == null || _ctx.ModDir.Length == 0) { return list; }
	        Dictionary<string, bool> seen = new Dictionary<string, bool>(StringComparer.OrdinalIgnoreCase);
	        AddStuffFiles(list, seen, ModelTools.ListCategory(_ctx.ModDir, "weapon"));
	        AddStuffFiles(list, seen, ModelTools.ListCategory(_ctx.ModDir, "ammo"));
	        AddStuffFiles(list, seen, ModelTools.ListCategory(_ctx.ModDir, "shell"));
	        list.Sort(delegate(ModFileEntry a, ModFileEntry b) { return string.Compare(a.RelativePath, b.RelativePath, StringComparison.OrdinalIgnoreCase); });
	        return list;
	    }

	    /// <summary>
	    /// True for the .ammo and .weapon extensions, or for any file under resource\set\stuff\
	    /// after forward slashes are turned into backslashes and the path is lowercased. For
	    /// example, "Resource/Set/Stuff/gun/a.txt" qualifies.
	    /// </summary>
	    private static bool IsStuffFile(ModFileEntry f)
	    {
	        if (f == null) { return false; }
	        string ext = (f.Ext ?? "").ToLowerInvariant();
	        if (ext == ".ammo" || ext == ".weapon") { return true; }
	        string rel = (f.RelativePath ?? "").Replace('/', '\\').ToLowerInvariant();
	        return rel.StartsWith("resource\\set\\stuff\\");
	    }

	    /// <summary>
	    /// seen is shared across the category calls, so the first category that lists a path keeps
	    /// it.
	    /// </summary>
	    private static void AddStuffFiles(List<ModFileEntry> target, Dictionary<string, bool> seen, List<ModFileEntry> src)
	    {
	        for (int i = 0; i < src.Count; i++)
	        {
	            ModFileEntry f = src[i];
	            if (f == null || !IsStuffFile(f)) { continue; }
	            string key = f.FullPath;
	            if (seen.ContainsKey(key)) { continue; }
	            seen[key] = true;
	            target.Add(f);
	        }
	    }

	    /// <summary>
	    /// Setting Selected raises SelectedIndexChanged without _suppress, so the chosen file is
	    /// loaded at once, after RefreshList has already loaded the first item.
	    /// </summary>
	    public void SelectFile(string fullPath)
	    {
	        if (string.IsNullOrEmpty(fullPath)) { return; }
	        // 先刷新列表以包含 ModDir 中的条目，再在列表中查找匹配。
	        // 如果列表中不存在（例如外部路径），则添加伪条目供编辑。
	        RefreshList();
	        for (int i = 0; i < _list.Items.Count; i++)
	        {
	            ModFileEntry f = _list.Items[i].Tag as ModFileEntry;
	            if (f != null && string.Equals(f.FullPath, fullPath, StringComparison.OrdinalIgnoreCase))
	            {
	                _list.Items[i].Selected = true;
	                _list.Items[i].Focused = true;
	                _list.EnsureVisible(i);
	                return;
	            }
	        }
	        // 未找到则添加伪条目并选中。
	        if (File.Exists(fullPath))
	        {
	            // The added entry uses its full path as the displayed relative path. Its size
	            // stays 0 if FileInfo fails. The entry lasts only until the next RefreshList,
	            // because CollectFiles scans the mod folder only.
	            ModFileEntry pseudo = new ModFileEntry();
	            pseudo.FullPath = fullPath;
	            pseudo.RelativePath = fullPath;
	            pseudo.Ext = Path.GetExtension(fullPath).ToLowerInvariant();
	            pseudo.Text = true;
	            try
	            {
	                FileInfo fi = new FileInfo(fullPath);
	                pseudo.Size = fi.Length;
	            }
	            catch { }
	            ListViewItem item = new ListViewItem(pseudo.RelativePath);
	            item.SubItems.Add(UiKit.FormatSize(pseudo.Size));
	            item.Tag = pseudo;
	            _list.Items.Add(item);
	            item.Selected = true;
	            item.Focused = true;
	            _list.EnsureVisible(_list.Items.Count - 1);
	        }
	    }

	    /// <summary>
	    /// MultiSelect is off, so the first selected item is the only one.
	    /// </summary>
	    private ModFileEntry Selected()
	    {
	        if (_list.SelectedItems.Count == 0) { return null; }
	        return _list.SelectedItems[0].Tag as ModFileEntry;
	    }

	    private string SelectedPath()
	    {
	        ModFileEntry f = Selected();
	        return f == null ? "" : f.FullPath;
	    }

	    /// <summary>
	    /// Clears _doc and the rows before loading, so a failed load cannot leave the previous
	    /// file's values in place. Load errors are logged and shown in the hint. A binary file gets
	    /// the header, official preview and presets, but no editable tabs and no action buttons.
	    /// Text files fill every page and then enable the buttons.
	    /// </summary>
	    private void LoadSelected()
	    {
	        if (_suppress) { return; }
	        ModFileEntry f = Selected();
	        _doc = null;
	        ClearRows();
	        if (f == null)
	        {
	            UpdateHeader();
	            SetEmptyVisible(true);
	            SetButtons(false);
	            return;
	        }
	        try
	        {
	            _doc = StuffDocument.Load(f.FullPath);
	        }
	        catch (Exception ex)
	        {
	            Logger.Error("load stuff failed: " + f.FullPath, ex);
	            _doc = null;
	            _hint.Text = ex.Message;
	            SetEmptyVisible(true);
	            SetButtons(false);
	            return;
	        }
	        UpdateHeader();
	        ShowOfficialBody();
	        if (_doc.IsBinary)
	        {
	            _hint.Text = Loc.T("editor.binary");
	            SetEmptyVisible(true);
	            SetButtons(false);
	            FillPresets();
	            return;
	        }
	        _hint.Text = Loc.T("stuff.editHint");
	        FillFromDoc();
	        FillSemantics();
	        FillCurves();
	        FillPresets();
	        SetButtons(true);
	    }

	    private void SetButtons(bool on)
	    {
	        _bSave.Enabled = on;
	        _bRevert.Enabled = on;
	        _bOpen.Enabled = on;
	        _bDelete.Enabled = on;
	    }

	    /// <summary>
	    /// Showing the empty labels also hides the scroll hosts. Passing false hides only the
	    /// labels and leaves the hosts as they are, since FillFromDoc sets both itself.
	    /// </summary>
	    private void SetEmptyVisible(bool on)
	    {
	        _basicEmpty.Visible = on;
	        _numberEmpty.Visible = on;
	        _textEmpty.Visible = on;
	        _flagEmpty.Visible = on;
	        if (on)
	        {
	            _basicHost.Visible = false;
	            _numberHost.Visible = false;
	            _textHost.Visible = false;
	            _flagHost.Visible = false;
	        }
	    }

	    /// <summary>
	    /// Without a document the title is the selected file name, or the tab name if nothing is
	    /// selected, and the other lines are cleared. With one, the kind line is the localized
	    /// family, followed by " · " and the ammo type when it is present. An empty pattern or tag
	    /// value is shown as "-".
	    /// </summary>
	    private void UpdateHeader()
	    {
	        if (_doc == null)
	        {
	            ModFileEntry f = Selected();
	            _title.Text = f == null ? Loc.T("tab.stuff") : Path.GetFileName(f.FullPath);
	            _kind.Text = "";
	            _pattern.Text = "";
	            _tags.Text = "";
	            return;
	        }
	        _title.Text = Path.GetFileName(_doc.Path);
	        string family = _doc.FileFamily;
	        string kind = Loc.T("stuff.kind." + family);
	        string ammo = _doc.AmmoType;
	        if (ammo.Length > 0) { kind = kind + "  ·  " + ammo; }
	        _kind.Text = kind;
	        _pattern.Text = Loc.T("stuff.pattern") + ": " + (_doc.Pattern.Length == 0 ? "-" : _doc.Pattern);
	        _tags.Text = Loc.T("stuff.tags") + ": " + (_doc.Tags.Length == 0 ? "-" : _doc.Tags);
	    }

	    /// <summary>
	    /// Resets every table to zero rows and styles, so the next Add*Row call, which takes
	    /// RowCount++ as its row index, starts again at row 0.
	    /// </summary>
	    private void ClearRows()
	    {
	        _rows.Clear();
	        _basicTable.Controls.Clear();
	        _basicTable.RowStyles.Clear();
	        _basicTable.RowCount = 0;
	        _numberTable.Controls.Clear();
	        _numberTable.RowStyles.Clear();
	        _numberTable.RowCount = 0;
	        _textTable.Controls.Clear();
	        _textTable.RowStyles.Clear();
	        _textTable.RowCount = 0;
	        _flagTable.Controls.Clear();
	        _flagTable.RowStyles.Clear();
	        _flagTable.RowCount = 0;
	        _basicHost.Visible = true;
	        _numberHost.Visible = true;
	        _textHost.Visible = true;
	        _flagHost.Visible = true;
	        _basicEmpty.Visible = false;
	        _numberEmpty.Visible = false;
	        _textEmpty.Visible = false;
	        _flagEmpty.Visible = false;
	    }

	    /// <summary>
	    /// The basic tab takes, per alias group, the first unused numeric parameter. The numbers
	    /// tab gets the remaining Number and Numbers parameters under their own keys, the text tab
	    /// the remaining Text and Ident parameters, and the flags tab every Flag. The search filter
	    /// is applied again at the end, so new rows respect the current term.
	    /// </summary>
	    private void FillFromDoc()
	    {
	        ClearRows();
	        if (_doc == null) { return; }
	        HashSet<StuffParam> used = new HashSet<StuffParam>();
	        for (int i = 0; i < Common.Length; i++)
	        {
	            StuffParam p = FindFirst(Common[i], used);
	            if (p == null) { continue; }
	            AddValueRow(_basicTable, p, Loc.T(CommonLabels[i]));
	            used.Add(p);
	        }
	        for (int i = 0; i < _doc.Params.Count; i++)
	        {
	            StuffParam p = _doc.Params[i];
	            if (used.Contains(p)) { continue; }
	            if (p.Kind != StuffParamKind.Number && p.Kind != StuffParamKind.Numbers) { continue; }
	            AddValueRow(_numberTable, p, p.Key);
	        }
	        for (int i = 0; i < _doc.Params.Count; i++)
	        {
	            StuffParam p = _doc.Params[i];
	            if (used.Contains(p)) { continue; }
	            if (p.Kind != StuffParamKind.Text && p.Kind != StuffParamKind.Ident) { continue; }
	            AddTextRow(_textTable, p);
	        }
	        for (int i = 0; i < _doc.Params.Count; i++)
	        {
	            StuffParam p = _doc.Params[i];
	            if (p.Kind != StuffParamKind.Flag) { continue; }
	            AddFlagRow(_flagTable, p);
	        }
	        _basicEmpty.Visible = _basicTable.Controls.Count == 0;
	        _numberEmpty.Visible = _numberTable.Controls.Count == 0;
	        _textEmpty.Visible = _textTable.Controls.Count == 0;
	        _flagEmpty.Visible = _flagTable.Controls.Count == 0;
	        _basicHost.Visible = !_basicEmpty.Visible;
	        _numberHost.Visible = !_numberEmpty.Visible;
	        _textHost.Visible = !_textEmpty.Visible;
	        _flagHost.Visible = !_flagEmpty.Visible;
	        FilterRows();
	    }

	    /// <summary>
	    /// Alias order wins over file order: each alias is checked against the whole parameter list
	    /// before the next alias is tried. With ["speed", "muzzleVelocity"], a speed entry late in
	    /// the file beats an earlier muzzleVelocity. A parameter with a matching name that is not
	    /// numeric is passed over.
	    /// </summary>
	    private StuffParam FindFirst(string[] keys, HashSet<StuffParam> used)
	    {
	        for (int k = 0; k < keys.Length; k++)
	        {
	            for (int i = 0; i < _doc.Params.Count; i++)
	            {
	                StuffParam p = _doc.Params[i];
	                if (used.Contains(p)) { continue; }
	                if (!string.Equals(p.Key, keys[k], StringComparison.OrdinalIgnoreCase)) { continue; }
	                if (p.Kind != StuffParamKind.Number && p.Kind != StuffParamKind.Numbers) { continue; }
	                return p;
	            }
	        }
	        return null;
	    }

	    /// <summary>
	    /// Creates one right-aligned box per value, separated by ".." labels. Boxes[k] corresponds
	    /// to Values[k], which lets SaveEdits map each changed box to that value's text span. A
	    /// parameter holding 10 and 20 shows as [10] .. [20].
	    /// </summary>
	    private void AddValueRow(TableLayoutPanel table, StuffParam p, string label)
	    {
	        int row = table.RowCount++;
	        table.RowStyles.Add(new RowStyle(SizeType.Absolute, 25F));
	        Label caption = new Label();
	        caption.Text = label;
	        caption.Dock = DockStyle.Fill;
	        caption.TextAlign = ContentAlignment.MiddleLeft;
	        table.Controls.Add(caption, 0, row);
	        FlowLayoutPanel host = new FlowLayoutPanel();
	        host.Dock = DockStyle.Fill;
	        host.AutoSize = true;
	        host.WrapContents = false;
	        Row r = new Row();
	        r.Param = p;
	        r.Boxes = new TextBox[p.Values.Count];
	        for (int i = 0; i < p.Values.Count; i++)
	        {
	            if (i > 0)
	            {
	                Label sep = new Label();
	                sep.Text = "..";
	                sep.AutoSize = true;
	                sep.Margin = new Padding(2, 5, 2, 0);
	                sep.ForeColor = Theme.Muted;
	                host.Controls.Add(sep);
	            }
	            TextBox box = new TextBox();
	            box.Text = p.Values[i].Text;
	            box.Width = 92;
	            box.TextAlign = HorizontalAlignment.Right;
	            box.Margin = new Padding(1, 2, 4, 1);
	            r.Boxes[i] = box;
	            host.Controls.Add(box);
	        }
	        table.Controls.Add(host, 1, row);
	        r.Caption = caption;
	        r.Host = host;
	        _rows.Add(r);
	    }

	    /// <summary>
	    /// Only the first value is edited. The key "aimtype", in any case, gets an editable combo
	    /// that suggests adaptive and direct; every other key gets a plain text box.
	    /// </summary>
	    private void AddTextRow(TableLayoutPanel table, StuffParam p)
	    {
	        int row = table.RowCount++;
	        table.RowStyles.Add(new RowStyle(SizeType.Absolute, 25F));
	        Label caption = new Label();
	        caption.Text = p.Key;
	        caption.Dock = DockStyle.Fill;
	        caption.TextAlign = ContentAlignment.MiddleLeft;
	        table.Controls.Add(caption, 0, row);
	        Row r = new Row();
	        r.Param = p;
	        if (string.Equals(p.Key, "aimtype", StringComparison.OrdinalIgnoreCase))
	        {
	            ComboBox box = new ThemedComboBox();
	            box.Dock = DockStyle.Fill;
	            box.DropDownStyle = ComboBoxStyle.DropDown;
	            box.Margin = new Padding(1, 2, 2, 1);
	            box.Items.Add("adaptive");
	            box.Items.Add("direct");
	            box.Text = p.FirstValue;
	            r.Combo = box;
	            table.Controls.Add(box, 1, row);
	        }
	        else
	        {
	            TextBox box = new TextBox();
	            box.Dock = DockStyle.Fill;
	            box.Text = p.FirstValue;
	            box.Margin = new Padding(1, 2, 2, 1);
	            r.Text = box;
	            table.Controls.Add(box, 1, row);
	        }
	        r.Caption = caption;
	        r.Host = r.Combo != null ? (Control)r.Combo : (Control)r.Text;
	        _rows.Add(r);
	    }

	    /// <summary>
	    /// Starts checked because the flag is present in the file. Unchecking it makes SaveEdits
	    /// delete the flag's whole block, and checking it again before saving restores it.
	    /// </summary>
	    private void AddFlagRow(TableLayoutPanel table, StuffParam p)
	    {
	        int row = table.RowCount++;
	        table.RowStyles.Add(new RowStyle(SizeType.Absolute, 23F));
	        CheckBox box = new CheckBox();
	        box.Text = p.Key;
	        box.Checked = true;
	        box.AutoSize = true;
	        box.Margin = new Padding(2, 2, 2, 1);
	        table.Controls.Add(box, 0, row);
	        table.SetColumnSpan(box, 2);
	        Row r = new Row();
	        r.Param = p;
	        r.Check = box;
	        r.Caption = box;
	        r.Host = box;
	        _rows.Add(r);
	    }

	    /// <summary>
	    /// Walks every row, hidden ones included, and queues only values that changed. The first
	    /// invalid value records its key, moves focus to it and stops the walk. Semantic and curve
	    /// edits are collected only when no row failed. Nothing is saved if anything is invalid or
	    /// if nothing changed. After a save the document reloads, so the next edits use fresh
	    /// offsets.
	    /// </summary>
	    private void SaveEdits()
	    {
	        if (_doc == null) { return; }
	        List<TextEdit> edits = new List<TextEdit>();
	        string bad = "";
	        for (int i = 0; i < _rows.Count; i++)
	        {
	            Row r = _rows[i];
	            if (r.Boxes != null)
	            {
	                for (int k = 0; k < r.Boxes.Length && k < r.Param.Values.Count; k++)
	                {
	                    // The comparison uses trimmed text against the stored text, exactly. So
	                    // "1.0" against a stored "1" counts as a change and is rewritten.
	                    string value = (r.Boxes[k].Text ?? "").Trim();
	                    if (string.Equals(value, r.Param.Values[k].Text, StringComparison.Ordinal)) { continue; }
	                    if (!Numeric.IsMatch(value))
	                    {
	                        bad = r.Param.Key;
	                        r.Boxes[k].Focus();
	                        break;
	                    }
	                    TextEdit e = new TextEdit();
	                    e.Start = r.Param.Values[k].Start;
	                    e.Length = r.Param.Values[k].Length;
	                    e.Replacement = value;
	                    edits.Add(e);
	                }
	            }
	            else if (r.Text != null)
	            {
	                // Not trimmed, and may be empty. Any double quote is refused.
	                string value = r.Text.Text ?? "";
	                if (string.Equals(value, r.Param.FirstValue, StringComparison.Ordinal)) { continue; }
	                if (value.IndexOf('"') >= 0)
	                {
	                    bad = r.Param.Key;
	                    r.Text.Focus();
	                    break;
	                }
	                TextEdit e = new TextEdit();
	                e.Start = r.Param.Values[0].Start;
	                e.Length = r.Param.Values[0].Length;
	                e.Replacement = value;
	                edits.Add(e);
	            }
	            else if (r.Combo != null)
	            {
	                string value = (r.Combo.Text ?? "").Trim();
	                if (string.Equals(value, r.Param.FirstValue, StringComparison.Ordinal)) { continue; }
	                // Must be a single identifier: a letter or underscore followed by letters,
	                // digits or underscores. An empty value is refused.
	                if (value.Length == 0 || !System.Text.RegularExpressions.Regex.IsMatch(value, "^[A-Za-z_][A-Za-z0-9_]*$"))
	                {
	                    bad = r.Param.Key;
	                    r.Combo.Focus();
	                    break;
	                }
	                TextEdit e = new TextEdit();
	                e.Start = r.Param.Values[0].Start;
	                e.Length = r.Param.Values[0].Length;
	                e.Replacement = value;
	                edits.Add(e);
	            }
	            else if (r.Check != null && !r.Check.Checked)
	            {
	                TextEdit e = new TextEdit();
	                e.Start = r.Param.BlockStart;
	                e.Length = r.Param.BlockLength;
	                e.Replacement = "";
	                edits.Add(e);
	            }
	            if (bad.Length > 0) { break; }
	        }
	        if (bad.Length == 0)
	        {
	            CollectSemanticEdits(edits);
	            bad = CollectCurveEdits(edits);
	        }
	        if (bad.Length > 0)
	        {
	            MessageBox.Show(this, Loc.T("stuff.badValue", bad), Loc.T("app.title"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
	            return;
	        }
	        if (edits.Count == 0)
	        {
	            _ctx.Status(Loc.T("msg.propsNoChange"));
	            return;
	        }
	        try
	        {
	            string backup;
	            _doc.Save(edits, out backup);
	            _ctx.Status(Loc.T("msg.propsSaved", backup));
	            LoadSelected();
	        }
	        catch (Exception ex)
	        {
	            MessageBox.Show(this, Loc.T("msg.fileSaveFailed", _doc == null ? "" : Path.GetFileName(_doc.Path), ex.Message), Loc.T("app.title"), MessageBoxButtons.OK, MessageBoxIcon.Error);
	        }
	    }

	    /// <summary>
	    /// Hands the file to the external opener and warns when it reports failure.
	    /// </summary>
	    private void OpenSelected()
	    {
	        ModFileEntry f = Selected();
	        if (f == null) { return; }
	        if (!GameLauncher.OpenFile(f.FullPath))
	        {
	            MessageBox.Show(this, Loc.T("msg.externalOpenFailed", f.FullPath), Loc.T("app.title"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
	        }
	    }

	    /// <summary>
	    /// Asks first, with No as the default button, and then moves the file to the recycle bin
	    /// instead of deleting it for good. After success the document is dropped and the list
	    /// rescanned, which selects the first remaining file.
	    /// </summary>
	    private void DeleteSelected()
	    {
	        ModFileEntry f = Selected();
	        if (f == null) { return; }
	        if (MessageBox.Show(this, Loc.T("msg.deleteFileConfirm", f.RelativePath), Loc.T("app.title"),
	            MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2) != DialogResult.Yes) { return; }
	        if (!UiKit.MoveToRecycleBin(f.FullPath))
	        {
	            MessageBox.Show(this, Loc.T("msg.deleteFailed", f.FullPath), Loc.T("app.title"), MessageBoxButtons.OK, MessageBoxIcon.Error);
	            return;
	        }
	        _ctx.Status(Loc.T("msg.deleteFileDone"));
	        _doc = null;
	        RefreshList();
	    }
	}
}
