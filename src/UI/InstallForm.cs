/*
 * A modal dialog that loads an install package, lets the user pick a target mod folder, a model
 * group subfolder and a unit display name, and previews the resulting file plan before anything is
 * written. Edits to the game, mod and group fields each call Replan, which builds a target and
 * plan through PackageInstaller, fills the list and conflict label, and fills the name box unless
 * the user has typed in it. Install rebuilds the plan from the fields as they are at click time
 * and validates them. It may ask about optional files and cross-version drops, then applies the
 * plan inside a progress dialog. Afterwards it registers the unit name, can open a reinforcement
 * editor, and saves the chosen mod and group to settings. Three bool fields coordinate the event
 * handlers so plan rebuilding and name filling do not fight each other.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using TortaNor.Core;

namespace TortaNor.UI
{
    /// <summary>
    /// The dialog result is OK only when Install reaches its end; the close button sets Cancel.
    /// </summary>
    internal sealed class InstallForm : Form
    {
        /// <summary>
        /// Read for defaults (mod name, model subfolder, export folder) and written back and saved
        /// only after a successful install.
        /// </summary>
        private readonly Settings _settings;
        private readonly GameInfo _game;
        /// <summary>
        /// The mod and group dropdowns are built from this constructor value, while plans are built
        /// from the game box text.
        /// </summary>
        private readonly string _gameDir;

        private TextBox _pkgBox;
        private TextBox _gameBox;
        private ComboBox _modBox;
        private ComboBox _groupBox;
        private TextBox _nameBox;
        private Label _lblPkg, _lblGame, _lblMod, _lblModel, _lblName, _lblPlan, _lblInfo, _lblConflicts;
        private Button _bBrowsePkg, _bBrowseGame, _bInstall, _bClose;
        private ListView _plan;

        /// <summary>
        /// Null until LoadPackage succeeds, and reset to null when a load fails; Replan shows
        /// nothing while it is null.
        /// </summary>
        private QuanoliaPackage _pkg;
        /// <summary>
        /// Set while Replan builds and shows a plan, and cleared in its finally block; Replan
        /// returns at once when it is set, so nested calls raised by control events during that
        /// work are ignored.
        /// </summary>
        private bool _loading;
        /// <summary>
        /// Becomes true once the name box changes outside Replan, which stops Replan from
        /// overwriting the user's text; loading a new package resets it.
        /// </summary>
        private bool _nameEdited;
        /// <summary>
        /// True only while Replan writes the suggested name, so the name box's TextChanged handler
        /// does not mistake that write for a user edit.
        /// </summary>
        private bool _settingName;
        /// <summary>
        /// Asks for the reinforcement editor after install; Replan disables and unchecks it
        /// whenever the mod name is blank.
        /// </summary>
        private CheckBox _chkReinforce;

        public InstallForm(Settings settings, GameInfo game, string gameDir)
        {
            _settings = settings;
            _game = game;
            _gameDir = gameDir;
            // The controls must exist before ApplyTexts sets their captions, and ApplyTexts also
            // fills the mod list.
            BuildUi();
            ApplyTexts();
            // A saved mod name overrides the one FillModList picked; its TextChanged handler
            // refills the groups if the group box is still blank and rebuilds the plan.
            if (!string.IsNullOrEmpty(settings.ModName)) _modBox.Text = settings.ModName;
            // Runs after the mod is settled because group suggestions come from that mod's folder.
            FillGroupList();
            Replan();
        }

        /// <summary>
        /// Builds a 3-column grid: a fixed 215 px label column, a stretching field column and an
        /// auto-sized column for browse buttons.
        /// </summary>
        private void BuildUi()
        {
            Font = UiKit.UiFont;
            UiKit.StyleForm(this);
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(760, 600);
            MinimumSize = new Size(640, 520);
            ShowInTaskbar = false;

            var root = new TableLayoutPanel
            {
                Dock = DockStyle.Fill, Padding = new Padding(10), ColumnCount = 3, RowCount = 11
            };
            root.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 215));
            root.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            root.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            // Rows 0 to 5 are fixed at 30 px (package, info, game, mod, group, checkbox), row 6
            // (name) auto-sizes, rows 7 and 8 hold the conflict and plan labels, row 9 takes the
            // remaining height for the plan list, and row 10 holds the buttons.
            for (int i = 0; i < 6; i++) root.RowStyles.Add(new RowStyle(SizeType.Absolute, 30));
            root.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            root.RowStyles.Add(new RowStyle(SizeType.Absolute, 30));
            root.RowStyles.Add(new RowStyle(SizeType.Absolute, 30));
            root.RowStyles.Add(new RowStyle(SizeType.Percent, 100)); // plan list
            root.RowStyles.Add(new RowStyle(SizeType.Absolute, 44));

            _lblPkg = UiKit.FieldLabel(""); _pkgBox = UiKit.TextBox("", true);
            _pkgBox.Dock = DockStyle.Fill;
            _bBrowsePkg = UiKit.Button(""); _bBrowsePkg.Click += (s, e) => BrowsePackage();
            root.Controls.Add(_lblPkg, 0, 0); root.Controls.Add(_pkgBox, 1, 0); root.Controls.Add(_bBrowsePkg, 2, 0);

            // Spans the field and button columns under the package path and shows either the
            // pick-file hint or the loaded package summary.
            _lblInfo = UiKit.Label(""); _lblInfo.AutoSize = false; _lblInfo.Dock = DockStyle.Fill; _lblInfo.ForeColor = Theme.Muted;
            root.Controls.Add(_lblInfo, 1, 1); root.SetColumnSpan(_lblInfo, 2);

            _lblGame = UiKit.FieldLabel(""); _gameBox = UiKit.TextBox(_gameDir, false);
            // The game box is read-only and its browse button is hidden, so the game folder
            // normally stays the constructor value; the TextChanged hook still rebuilds the plan
            // if BrowseGame assigns a new one.
            _gameBox.Dock = DockStyle.Fill; _gameBox.ReadOnly = true; _gameBox.TabStop = false;
            _gameBox.TextChanged += (s, e) => Replan();
            _bBrowseGame = UiKit.Button(""); _bBrowseGame.Click += (s, e) => BrowseGame();
            _bBrowseGame.Visible = false;
            root.Controls.Add(_lblGame, 0, 2); root.Controls.Add(_gameBox, 1, 2); root.Controls.Add(_bBrowseGame, 2, 2);

            _lblMod = UiKit.FieldLabel("");
            _modBox = new ThemedComboBox { Dock = DockStyle.Fill, Margin = new Padding(3, 3, 6, 3), DropDownStyle = ComboBoxStyle.DropDown };
            // Group suggestions are refreshed only while the group box is blank, so a group the
            // user already chose survives a mod change; the null check covers mod text changes
            // made before the group box exists.
            _modBox.TextChanged += (s, e) => { if (_groupBox != null && _groupBox.Text.Trim().Length == 0) FillGroupList(); Replan(); };
            root.Controls.Add(_lblMod, 0, 3); root.Controls.Add(_modBox, 1, 3); root.SetColumnSpan(_modBox, 2);

            _lblModel = UiKit.FieldLabel(""); _lblModel.Width = 205;
            _groupBox = new ThemedComboBox
                { Dock = DockStyle.Fill, Margin = new Padding(3, 3, 6, 3), DropDownStyle = ComboBoxStyle.DropDown };
            _groupBox.TextChanged += (s, e) => Replan();
            root.Controls.Add(_lblModel, 0, 4); root.Controls.Add(_groupBox, 1, 4); root.SetColumnSpan(_groupBox, 2);

            // Checked by default, but at this point the mod text is empty, so UpdateReinforceState
            // below leaves it disabled until a mod name appears.
            _chkReinforce = new CheckBox { AutoSize = false, Dock = DockStyle.Fill, Checked = true };
            _chkReinforce.CheckedChanged += (s, e) => UpdateReinforceState();
            root.Controls.Add(_chkReinforce, 1, 5); root.SetColumnSpan(_chkReinforce, 2);

            _lblName = UiKit.FieldLabel("");
            root.Controls.Add(_lblName, 0, 6);
            _nameBox = UiKit.TextBox("", false);
            _nameBox.Dock = DockStyle.Fill;
            // Programmatic writes by Replan are bracketed by _settingName, so only other changes
            // count as user edits.
            _nameBox.TextChanged += (s, e) => { if (!_settingName) _nameEdited = true; };
            root.Controls.Add(_nameBox, 1, 6);
            root.SetColumnSpan(_nameBox, 2);

            _lblConflicts = UiKit.Label("");
            _lblConflicts.AutoSize = false;
            _lblConflicts.Dock = DockStyle.Fill;
            _lblConflicts.ForeColor = Theme.Danger;
            root.Controls.Add(_lblConflicts, 1, 7);
            root.SetColumnSpan(_lblConflicts, 2);

            _lblPlan = UiKit.Label("");
            _lblPlan.AutoSize = false; _lblPlan.Dock = DockStyle.Fill; _lblPlan.TextAlign = ContentAlignment.BottomLeft;
            root.Controls.Add(_lblPlan, 0, 8); root.SetColumnSpan(_lblPlan, 3);

            // Two columns, path and size; their headers are localized in ApplyTexts.
            _plan = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true, GridLines = false };
            _plan.Columns.Add("", 500); _plan.Columns.Add("", 100);
            root.Controls.Add(_plan, 0, 9); root.SetColumnSpan(_plan, 3);

            // Right-to-left flow places the first added button, Install, at the far right and
            // Close to its left.
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.RightToLeft };
            _bInstall = UiKit.Button(""); _bInstall.Click += (s, e) => Install();
            _bClose = UiKit.Button(""); _bClose.Click += (s, e) =>
            {
                DialogResult = DialogResult.Cancel;
                Close();
            };
            buttons.Controls.Add(_bInstall);
            buttons.Controls.Add(_bClose);
            root.Controls.Add(buttons, 0, 10); root.SetColumnSpan(buttons, 3);

            Controls.Add(root);
            // Enter runs Install and Escape runs the close handler, which sets Cancel before
            // closing.
            AcceptButton = _bInstall;
            CancelButton = _bClose;
            _chkReinforce.Checked = true;
            UpdateReinforceState();
        }

        private Label MakeOptLabel()
        {
            var l = UiKit.Label("");
            l.AutoSize = true;
            l.Margin = new Padding(8, 7, 2, 0);
            return l;
        }

        /// <summary>
        /// Only toggles Enabled, based on a non-blank trimmed mod name; unlike Replan it never
        /// changes Checked.
        /// </summary>
        private void UpdateReinforceState()
        {
            if (_chkReinforce == null) return;
            _chkReinforce.Enabled = _modBox != null && _modBox.Text.Trim().Length > 0;
        }

        /// <summary>
        /// Every caption comes from a Loc.T key, then the mod list and plan are refreshed; Replan
        /// overwrites the plan header set here once a plan exists.
        /// </summary>
        private void ApplyTexts()
        {
            Text = Loc.T("dlg.installTitle");
            _lblPkg.Text = Loc.T("label.package");
            _lblGame.Text = Loc.T("label.gameDir");
            _lblMod.Text = Loc.T("label.modTargetDir");
            _lblModel.Text = Loc.T("label.installGroup");
            _lblName.Text = Loc.T("lbl.unitName");
            _lblPlan.Text = Loc.T("label.installPlan");
            _bBrowsePkg.Text = Loc.T("btn.browse");
            _bBrowseGame.Text = Loc.T("btn.browse");
            _bInstall.Text = Loc.T("btn.install");
            _bClose.Text = Loc.T("btn.cancel");
            _plan.Columns[0].Text = Loc.T("list.col.path");
            _plan.Columns[1].Text = Loc.T("list.col.size");
            _chkReinforce.Text = Loc.T("chk.reinforce");
            FillModList();
            // The summary written by LoadPackage is kept when a package is already loaded.
            if (_pkg == null) _lblInfo.Text = Loc.T("dlg.installPickFileHint");
            Replan();
        }

        /// <summary>Mod folders already present in the game.</summary>
        private void FillModList()
        {
            if (_modBox == null) return;
            // The typed text is captured before Items.Clear so the final assignment can restore
            // it.
            string current = _modBox.Text;
            _modBox.Items.Clear();
            if (System.IO.Directory.Exists(_gameDir))
            {
                var profile = GameRegistry.Detect(_gameDir);
                var dirs = GameProfile.FindModDirectories(profile, _gameDir);
                for (int i = 0; i < dirs.Count; i++)
                {
                    string name = new System.IO.DirectoryInfo(dirs[i]).Name;
                    // With a blank box, a folder matching the saved mod name case-insensitively is
                    // chosen, using the folder's own spelling.
                    if (current.Length == 0 &&
                        string.Equals(name, _settings.ModName, StringComparison.OrdinalIgnoreCase))
                        current = name;
                    _modBox.Items.Add(name);
                }
            }
            // Fallback order: "Mod_Diy" if listed (exact-case item match), else the first folder,
            // else "Mod_Diy" as a new name; for example folders [Alpha, Beta] with nothing saved
            // give "Alpha".
            if (current.Length == 0)
            {
                if (_modBox.Items.Contains("Mod_Diy")) current = "Mod_Diy";
                else if (_modBox.Items.Count > 0) current = _modBox.Items[0].ToString();
                else current = "Mod_Diy";
            }
            _modBox.Text = current;
        }

        private string GroupValue()
        {
            // Trims spaces, then leading and trailing slashes: " /tank\\ " becomes "tank"; returns
            // "" before the group box exists.
            return _groupBox != null ? _groupBox.Text.Trim().Trim('\\', '/') : "";
        }

        /// <summary>
        /// Keeps the current group text, or else the saved model subfolder, and lists the
        /// subfolders that already exist under the selected mod's directory.
        /// </summary>
        private void FillGroupList()
        {
            if (_groupBox == null) return;
            string current = _groupBox.Text.Trim();
            if (current.Length == 0 && _settings != null) current = (_settings.ModelSubdir ?? "").Trim();

            _groupBox.Items.Clear();

            // Prefer subfolders that already exist under the selected mod directory.
            string modName = _modBox != null ? _modBox.Text.Trim() : "";
            if (modName.Length > 0)
            {
                var game = GameRegistry.Detect(_gameDir);
                if (game != null)
                {
                    var profile = GameProfile.For(game);
                    string modDir = profile.FindModDirectory(_gameDir, modName);
                    // When no existing mod directory is found, the computed mod path is listed
                    // instead, so a new mod simply yields no suggestions.
                    if (modDir.Length == 0) modDir = profile.ModDirectory(_gameDir, modName, false);
                    var groups = ModelTools.ListGroups(modDir);
                    for (int i = 0; i < groups.Count; i++) _groupBox.Items.Add(groups[i]);
                }
            }

            // With nothing typed or saved, the first existing group is used, and "tank" is used
            // when the mod has none.
            if (current.Length == 0)
            {
                if (_groupBox.Items.Count > 0)
                    current = _groupBox.Items[0].ToString();
                else
                    current = "tank";
            }
            _groupBox.Text = current;
        }

        /// <summary>Preselect a model subfolder.</summary>
        internal void PresetGroup(string group)
        {
            // Null or empty input is ignored; otherwise the same slash trimming as GroupValue is
            // applied before replanning.
            if (_groupBox == null || string.IsNullOrEmpty(group)) return;
            _groupBox.Text = group.Trim().Trim('\\', '/');
            Replan();
        }

        private void BrowsePackage()
        {
            using (var dlg = new OpenFileDialog())
            {
                dlg.Title = Loc.T("dlg.installPickFile");
                // Filter pairs are "description|patterns"; the localized hint is the first
                // description and an all-files entry follows.
                dlg.Filter = Loc.T("dlg.installPickFileHint") + "|*.mow_quanolia;*.mow_bak;*.zip;*.7z;*.rar|All files|*.*";
                // The dialog opens in the last export folder only when one is saved and still
                // exists.
                if (_settings.ExportDirectory.Length > 0 && System.IO.Directory.Exists(_settings.ExportDirectory))
                    dlg.InitialDirectory = _settings.ExportDirectory;
                if (dlg.ShowDialog(this) != DialogResult.OK) return;
                LoadPackage(dlg.FileName);
            }
        }

        internal void LoadPackageFile(string path)
        {
            // Entry point for callers that already have a path; errors are reported inside
            // LoadPackage rather than thrown.
            LoadPackage(path);
        }

        /// <summary>Load a package with a pre-selected target mod.</summary>
        internal void PresetTarget(string packagePath, string modName)
        {
            // The mod is set before loading so the plan built after the load targets that mod.
            if (!string.IsNullOrEmpty(modName)) _modBox.Text = modName;
            LoadPackage(packagePath);
        }

        /// <summary>
        /// On success it stores the package, shows its name, section count, payload size and
        /// format, and replans; on any exception it returns to the no-package state, logs and shows
        /// the error.
        /// </summary>
        private void LoadPackage(string path)
        {
            try
            {
                Cursor = Cursors.WaitCursor;
                UiKit.Pump();
                string format;
                _pkg = PackageIo.LoadPackage(path, out format);
                _pkgBox.Text = path;
                string fmtLabel = string.Empty;
                // The format tag appears only for formats other than "raw" (case-insensitive); for
                // example "zip" adds "  [zip]".
                if (format.Length > 0 && !string.Equals(format, "raw", StringComparison.OrdinalIgnoreCase))
                    fmtLabel = "  [" + format + "]";
                _lblInfo.Text = Loc.T("label.package") + ": " + _pkg.DisplayName + "  |  " +
                                Loc.T("label.entriesCount", _pkg.Sections.Count, UiKit.FormatSize(_pkg.TotalPayload)) +
                                fmtLabel;
                // Only the first loaded package's folder is remembered when no export folder is
                // saved yet; later loads do not change it.
                if (_settings.ExportDirectory.Length == 0)
                    _settings.ExportDirectory = System.IO.Path.GetDirectoryName(path);
                // Reset before Replan so the name box is refilled with the suggestion for the new
                // package.
                _nameEdited = false;
                Replan();
            }
            catch (Exception ex)
            {
                // The package is cleared before Replan so the plan list and the conflict label end
                // up empty.
                _pkg = null;
                _pkgBox.Text = "";
                _lblInfo.Text = Loc.T("dlg.installPickFileHint");
                _lblPlan.Text = Loc.T("label.installPlan");
                Replan();
                Logger.Error("load package failed", ex);
                MessageBox.Show(this, Loc.T("msg.readFailed", ex.Message), Text,
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                // Restores the cursor on both the success and the failure path.
                Cursor = Cursors.Default;
            }
        }

        private void BrowseGame()
        {
            using (var dlg = new FolderBrowserDialog { Description = Loc.T("label.gameDir"), ShowNewFolderButton = false })
            {
                string cur = _gameBox.Text;
                // Opens in the current game folder only if that path still exists.
                if (cur.Length > 0 && System.IO.Directory.Exists(cur)) dlg.SelectedPath = cur;
                if (dlg.ShowDialog(this) == DialogResult.OK)
                {
                    // Setting the text already triggers Replan through TextChanged; the explicit
                    // call repeats it after the mod list is rebuilt.
                    _gameBox.Text = dlg.SelectedPath;
                    FillModList();
                    Replan();
                }
            }
        }

        /// <summary>
        /// Each call rebuilds the preview: it syncs the checkbox, needs a package and a game
        /// folder, then fills rows, the header, the conflict count and the suggested name; errors
        /// go to the conflict label.
        /// </summary>
        private void Replan()
        {
            if (_plan == null || _loading) return;
            _plan.Items.Clear();
            _lblConflicts.Text = "";
            bool modSelected = _modBox.Text.Trim().Length > 0;
            if (_chkReinforce != null)
            {
                _chkReinforce.Enabled = modSelected;
                // Unchecking is one-way: entering a mod again re-enables the checkbox but leaves
                // it unchecked.
                if (!modSelected) _chkReinforce.Checked = false;
            }
            // Without a package or a game folder the list stays empty after being cleared above.
            if (_pkg == null || _gameBox.Text.Trim().Length == 0) return;

            try
            {
                // Set inside the try so the finally block always clears it, even when planning
                // throws.
                _loading = true;
                var target = PackageInstaller.BuildTarget(_gameBox.Text.Trim(), _modBox.Text.Trim(),
                    _pkg.PackageName, GroupValue());
                var plan = PackageInstaller.Plan(_pkg, target);

                long total = 0;
                int optionalCount = 0;
                for (int i = 0; i < plan.Planned.Count; i++)
                {
                    var p = plan.Planned[i];
                    string path = p.FullPath;
                    // Directory hints show no size; special rows that carry in-memory data show
                    // the length of that data instead of their Size.
                    string sizeText = p.IsDirectoryHint ? "" : UiKit.FormatSize(p.Size);
                    if (p.SpecialKind.Length > 0 && p.Data != null) sizeText = UiKit.FormatSize(p.Data.Length);
                    var item = new ListViewItem(path);
                    item.SubItems.Add(sizeText);
                    // Special rows are blue and optional rows are grey; only optional rows add to
                    // the optional count, and a special row is never counted as optional.
                    if (p.SpecialKind.Length > 0)
                        item.ForeColor = Color.SteelBlue;
                    else if (p.Optional)
                    {
                        item.ForeColor = Theme.Muted;
                        optionalCount++;
                    }
                    _plan.Items.Add(item);
                    // The header total sums Size over every row, including directory hints and
                    // special rows whose shown size came from Data.
                    total += p.Size;
                }

                var conflicts = PackageInstaller.ExistingConflicts(plan);
                if (conflicts.Count > 0)
                    _lblConflicts.Text = Loc.T("msg.planConflicts", conflicts.Count);

                // Header example: three planned rows with one optional gives the plan label, "
                // (3, <total>)", then the localized optional count and the game version when the
                // target has one.
                _lblPlan.Text = Loc.T("label.installPlan") + "  (" +
                                plan.Planned.Count + ", " +
                                UiKit.FormatSize(total) + ")" +
                                (optionalCount > 0 ? "  ·  " + Loc.T("lbl.optionalCount", optionalCount) : "") +
                                (target.GameVersion.Length > 0 ? "  ·  " + target.GameVersion : "");

                // The suggested name is the unit folder under entity, or the package name when no
                // entity .def is planned.
                if (_nameBox != null && !_nameEdited)
                {
                    string id = FindUnitFolder(plan, target, _pkg.PackageName);
                    _settingName = true;
                    _nameBox.Text = id;
                    _settingName = false;
                }
            }
            catch (Exception ex)
            {
                Logger.Error("plan failed", ex);
                _lblConflicts.Text = ex.Message;
            }
            finally { _loading = false; }
        }

        /// <summary>Find the unit definition in the plan and return its base id (without extension).</summary>
        private static string FindUnitId(InstallResult plan, InstallTarget target, string fallback)
        {
            // Returns the first required entity .def's file name without extension, so
            // "...\resource\entity\X\tk_t01.def" gives "tk_t01"; with no match it returns the
            // fallback, or "" when that is null.
            string def = FindUnitDef(plan);
            if (def.Length > 0)
            {
                string baseName = System.IO.Path.GetFileNameWithoutExtension(def);
                if (baseName.Length > 0) return baseName;
            }
            return fallback ?? "";
        }

        /// <summary>Full path of the first required .def file under resource\entity in the plan.</summary>
        private static string FindUnitDef(InstallResult plan)
        {
            // The match needs backslash separators and is case-insensitive; rows that are optional
            // or special are skipped, and "" is returned when nothing matches.
            string entityDir = "\\resource\\entity\\";
            for (int i = 0; i < plan.Planned.Count; i++)
            {
                var p = plan.Planned[i];
                if (p.Optional || p.SpecialKind.Length > 0) continue;
                string full = p.FullPath ?? "";
                if (full.EndsWith(".def", StringComparison.OrdinalIgnoreCase) &&
                    full.IndexOf(entityDir, StringComparison.OrdinalIgnoreCase) >= 0)
                    return full;
            }
            return "";
        }

        /// <summary>
        /// The unit ID we should key on: the folder name under entity (e.g. "释兵器测试" for
        /// entity\释兵器测试\tk_t01.def).
        /// </summary>
        private static string FindUnitFolder(InstallResult plan, InstallTarget target, string fallback)
        {
            string def = FindUnitDef(plan);
            if (def.Length > 0)
            {
                string dir = System.IO.Path.GetDirectoryName(def);
                if (!string.IsNullOrEmpty(dir))
                {
                    string folder = new System.IO.DirectoryInfo(dir).Name;
                    if (folder.Length > 0) return folder;
                }
            }
            return fallback ?? "";
        }

        /// <summary>
        /// Order: validate inputs, rebuild the plan, pick optional files, run the compat precheck,
        /// apply, register the name, offer reinforcements, then save settings and close.
        /// </summary>
        private void Install()
        {
            if (_pkg == null)
            {
                MessageBox.Show(this, Loc.T("msg.needPackage"), Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            string gameDir = _gameBox.Text.Trim();
            string modName = _modBox.Text.Trim();
            if (modName.Length == 0)
            {
                MessageBox.Show(this, Loc.T("msg.needModName"), Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            string group = GroupValue();
            if (group.Length == 0)
            {
                MessageBox.Show(this, Loc.T("msg.needModelGroup"), Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                _groupBox.Focus();
                return;
            }
            // GroupValue already strips edge slashes, so this rejects inner separators or a drive
            // colon: "a/b" and "c:x" are refused.
            if (group.IndexOfAny(new[] { '\\', '/', ':' }) >= 0)
            {
                MessageBox.Show(this, Loc.T("msg.badModelGroup"), Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                _groupBox.Focus();
                return;
            }

            try
            {
                // Rebuilt from the current fields rather than reusing the previewed plan, so the
                // install matches the values at click time.
                var target = PackageInstaller.BuildTarget(gameDir, modName, _pkg.PackageName, group);
                var plan = PackageInstaller.Plan(_pkg, target);

                bool hasOptional = false;
                for (int i = 0; i < plan.Planned.Count; i++)
                    if (plan.Planned[i].Optional) { hasOptional = true; break; }
                // Cancelling the optional-files dialog returns before anything is written;
                // otherwise only the selected optional entries stay in the plan.
                if (hasOptional)
                {
                    using (var dlg = new OptionalFilesForm(plan))
                    {
                        if (dlg.ShowDialog(this) != DialogResult.OK) return;
                        PackageInstaller.KeepOptional(plan, dlg.Selected);
                    }
                }

                Cursor = Cursors.WaitCursor;

                // Precheck failures are swallowed and treated as "no report", so the install goes
                // ahead; a confirmation appears only when the check ran and dropped at least one
                // item.
                if (target.Profile != null && target.Profile.NeedsCrossVersionCompat)
                {
                    CompatReport cp = null;
                    try
                    {
                        cp = VersionCompat.PrecheckPackage(_pkg, target.BaseDirectory, gameDir,
                            target.Profile.Engine);
                    }
                    catch { cp = null; }

                    if (cp != null && cp.Ran && cp.DroppedCount > 0)
                    {
                        // The default cursor is restored before asking; answering No returns
                        // before any file is written.
                        Cursor = Cursors.Default;
                        string msg = Loc.T("compat.precheckAsk", cp.DroppedCount) + "\r\n\r\n" + cp.ToText(12);
                        var ans = MessageBox.Show(this, msg, Loc.T("compat.dlgTitle"),
                            MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
                        if (ans != DialogResult.Yes) return;
                    }
                }

                InstallResult result = null;
                TortaNor.Core.CompatReport compat = null;
                // These locals are captured by the progress callback, which fills result and
                // compat for the code after Run to read.
                var capTarget = target;
                var capPlan = plan;
                string capGameDir = gameDir;
                bool crossVersion = target.Profile != null && target.Profile.NeedsCrossVersionCompat;
                // The trailing backslash is trimmed first so GetFileName returns the folder name:
                // "...\mods\Mod_Diy\" gives "Mod_Diy".
                string modLabel = System.IO.Path.GetFileName(target.BaseDirectory.TrimEnd('\\'));

                ProgressDialog.Run(this, Loc.T("busy.installing", modLabel), false, p =>
                {
                    p.Message = Loc.T("busy.installing", modLabel);
                    result = PackageInstaller.ApplyPlan(capTarget, capPlan, false);
                    // The compat pass is skipped when applying the plan reported errors.
                    if (result.HasErrors) return;

                    if (crossVersion)
                    {
                        p.Message = Loc.T("busy.compat");
                        compat = VersionCompat.Apply(capTarget.BaseDirectory, capGameDir,
                            capTarget.Profile.Engine);
                    }
                });

                if (result != null && result.HasErrors)
                {
                    // Only the first error is shown, with the total appended when there are more:
                    // three errors give the first error, then a new line and "...3".
                    string detail = result.Errors[0];
                    if (result.Errors.Count > 1) detail += "\r\n..." + result.Errors.Count;
                    MessageBox.Show(this, Loc.T("msg.installFailed", detail), Text,
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                string body = Loc.T("msg.installSuccessBody", result.Written.Count, target.BaseDirectory);
                // The compat summary and the report dialog appear only when the compat pass
                // reports changes (Touch).
                if (compat != null && compat.Touch)
                {
                    body += "\r\n\r\n" + Loc.T("compat.summary",
                        compat.MappedCount, compat.DroppedCount, compat.UnusedCount);
                }
                MessageBox.Show(this, body, Loc.T("msg.installSuccess"),
                    MessageBoxButtons.OK, MessageBoxIcon.Information);

                if (compat != null && compat.Touch)
                {
                    using (var dlg = new CompatReportForm(compat))
                        dlg.ShowDialog(this);
                }

                // Register the unit name in the mod's localization.
                string unitId = FindUnitId(plan, target, _pkg.PackageName);
                // The display name is the name box text, or else the unit folder name, while the
                // unit id comes from the .def file name.
                string unitName = _nameBox.Text.Trim();
                if (unitName.Length == 0)
                    unitName = FindUnitFolder(plan, target, _pkg.PackageName);

                // The name is registered only when both id and name are non-empty; a failure only
                // warns, and the install still counts as done.
                if (unitId.Length > 0 && unitName.Length > 0)
                {
                    string localeError;
                    bool localeOk = LocalizationInjector.SetName(
                        target.BaseDirectory, gameDir, unitId, unitName, out localeError);
                    if (!localeOk)
                        MessageBox.Show(this, Loc.T("msg.nameFailed", localeError), Text,
                            MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }

                if (_chkReinforce.Checked && modName.Length > 0)
                {
                    // The profile decides which reinforcement editor opens; its dialog result is
                    // ignored.
                    if (target.Profile != null && target.Profile.UsesConquestReinforcement)
                    {
                        using (var rd = new GohReinforceForm(
                            target.BaseDirectory, gameDir, unitId, group, "", unitName))
                        {
                            rd.ShowDialog(this);
                        }
                    }
                    else
                    {
                        using (var rd = new ReinforceForm(
                            target.BaseDirectory, gameDir, unitId, group, "", "", unitName))
                        {
                            rd.ShowDialog(this);
                        }
                    }
                }

                if (modName.Length > 0)
                    MessageBox.Show(this, Loc.T("msg.modNeedsEnabled", modName),
                        Text, MessageBoxButtons.OK, MessageBoxIcon.Information);

                // Settings are written only on this full success path, so any exception above
                // leaves the saved mod and group unchanged.
                _settings.ModName = modName;
                _settings.ModelSubdir = group;
                _settings.Save();
                DialogResult = DialogResult.OK;
                Close();
            }
            catch (Exception ex)
            {
                // Exceptions raised after ApplyPlan also land here, so files may already be on
                // disk when this failure message appears.
                Logger.Error("install failed", ex);
                MessageBox.Show(this, Loc.T("msg.installFailed", ex.Message), Text,
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally { Cursor = Cursors.Default; }
        }
    }
}
