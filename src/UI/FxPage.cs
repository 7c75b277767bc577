/*
 * Lists particle-effect and texture files from the current mod and game folders and lets the user
 * view, edit, copy and batch-convert them. RefreshLists clears both lists and the selection,
 * queues a thread-pool job that gathers the two file lists, and starts a UI timer. PollLoad takes
 * the job's result only when its token matches the newest request, then sizes the virtual lists.
 * ItemAt builds rows on demand and caches them per index. Selecting a row loads its bytes, as
 * editable text for particles or as an image preview for textures. Copy, save and convert write
 * through FxLibrary or FxTools and then reload the lists.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using TortaNor.Core;

namespace TortaNor.UI
{
    /// <summary>
    /// Page control that subscribes to the static Loc.Changed event and the context's Changed event
    /// in its constructor, and detaches both in Dispose.
    /// </summary>
    internal sealed class FxPage : UserControl
    {
        /// <summary>
        /// Supplies the mod and game folders, HasGame, the Changed event and the status-bar call
        /// that this page uses.
        /// </summary>
        private readonly MainContext _ctx;

        private Label _title, _dirLabel, _note;
        private ListView _particles, _textures;
        private TextBox _editor;
        private PictureBox _preview;
        private CheckBox _recursive;
        private Button _bOpen, _bConvert, _bCopy, _bSave, _bRefresh;
        private TextBox _result;

        // 粒子与贴图两份文件清单，列表通过虚拟模式按需取行，避免上千文件时卡死 UI
        private List<FxFile> _particleFiles = new List<FxFile>();
        /// <summary>
        /// The particle and texture lists are backed by these lists. Each cache is keyed by row
        /// index and is cleared whenever its list is replaced, because an old index would then
        /// point at a different file.
        /// </summary>
        private List<FxFile> _textureFiles = new List<FxFile>();
        private readonly Dictionary<int, ListViewItem> _particleCache = new Dictionary<int, ListViewItem>();
        private readonly Dictionary<int, ListViewItem> _textureCache = new Dictionary<int, ListViewItem>();
        /// <summary>
        /// File whose content the editor or preview currently shows. Null disables both the Copy
        /// and Save buttons.
        /// </summary>
        private FxFile _selected;
        /// <summary>
        /// Set while code clears selections or rebuilds lists, so the SelectedIndexChanged handlers
        /// do not load a file during that work.
        /// </summary>
        private bool _suppress;
        /// <summary>
        /// Incremented on every RefreshLists call. Example: two quick refreshes hand tokens 1 and 2
        /// to their jobs. A result tagged 1 is dropped, and the timer keeps polling until a result
        /// tagged 2 arrives.
        /// </summary>
        private int _loadToken;
        /// <summary>
        /// Written last by the worker thread and read by the timer on the UI thread. When it reads
        /// true, the three pending fields below are already set.
        /// </summary>
        private volatile bool _pendingDone;
        private int _pendingToken;
        private List<FxFile> _pendingParts;
        private List<FxFile> _pendingTexs;
        private readonly object _pendingLock = new object();
        /// <summary>
        /// Created on first use and then reused. Each RefreshLists call starts it again.
        /// </summary>
        private Timer _loadTimer;

        /// <summary>
        /// BuildUi must run first because ApplyTexts and RefreshLists write to the controls it
        /// creates. Event handlers are attached only after the first load has been queued.
        /// </summary>
        public FxPage(MainContext ctx)
        {
            _ctx = ctx;
            BuildUi();
            ApplyTexts();
            RefreshLists();
            Loc.Changed += OnLocChanged;
            _ctx.Changed += OnCtxChanged;
        }

        /// <summary>
        /// Rebuilds rows as well as labels, because cached rows hold the translated "game" source
        /// text.
        /// </summary>
        private void OnLocChanged(object sender, EventArgs e)
        {
            ApplyTexts();
            RefreshLists();
        }

        /// <summary>
        /// The mod or game folder may have changed, so both the folder label and the file lists are
        /// recomputed.
        /// </summary>
        private void OnCtxChanged(object sender, EventArgs e)
        {
            UpdateDir();
            RefreshLists();
        }

        /// <summary>
        /// Detaches the handlers so that later language or context changes no longer call into a
        /// disposed page.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                Loc.Changed -= OnLocChanged;
                _ctx.Changed -= OnCtxChanged;
                if (_loadTimer != null)
                {
                    _loadTimer.Stop();
                    _loadTimer.Dispose();
                    _loadTimer = null;
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Outer grid rows: title, folder label, main area filling the remaining height, and a
        /// fixed 132-pixel bottom area for conversion.
        /// </summary>
        private void BuildUi()
        {
            SuspendLayout();
            Dock = DockStyle.Fill;
            Padding = new Padding(10);

            // 外层：标题 / 目录 / 主体 / 转换区
            TableLayoutPanel outer = new TableLayoutPanel();
            outer.Dock = DockStyle.Fill;
            outer.ColumnCount = 1;
            outer.RowCount = 4;
            outer.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            outer.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            outer.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
            outer.RowStyles.Add(new RowStyle(SizeType.Absolute, 132));

            _title = UiKit.Label("");
            _title.Font = UiKit.TitleFont;
            outer.Controls.Add(_title, 0, 0);

            _dirLabel = UiKit.Label("");
            _dirLabel.AutoSize = true;
            _dirLabel.ForeColor = Theme.Muted;
            _dirLabel.AutoEllipsis = true;
            outer.Controls.Add(_dirLabel, 0, 1);

            // The left column is fixed at 330 pixels for the two lists. The right column takes the
            // rest.
            TableLayoutPanel mid = new TableLayoutPanel();
            mid.Dock = DockStyle.Fill;
            mid.ColumnCount = 2;
            mid.RowCount = 1;
            mid.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 330));
            mid.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));

            // 左：粒子 + 贴图 列表
            TableLayoutPanel left = new TableLayoutPanel();
            left.Dock = DockStyle.Fill;
            left.ColumnCount = 1;
            left.RowCount = 4;
            left.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            left.RowStyles.Add(new RowStyle(SizeType.Percent, 52));
            left.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            left.RowStyles.Add(new RowStyle(SizeType.Percent, 48));

            left.Controls.Add(GroupLabel("fx.group.particles"), 0, 0);
            _particles = MakeList();
            // A list in virtual mode needs this handler to supply every row it draws.
            _particles.RetrieveVirtualItem += OnRetrieveParticle;
            _particles.SelectedIndexChanged += delegate { SelectParticle(); };
            left.Controls.Add(_particles, 0, 1);

            left.Controls.Add(GroupLabel("fx.group.textures"), 0, 2);
            _textures = MakeList();
            _textures.RetrieveVirtualItem += OnRetrieveTexture;
            _textures.SelectedIndexChanged += delegate { SelectTexture(); };
            left.Controls.Add(_textures, 0, 3);

            mid.Controls.Add(left, 0, 0);

            // 右：编辑器 + 预览
            TableLayoutPanel right = new TableLayoutPanel();
            right.Dock = DockStyle.Fill;
            right.ColumnCount = 2;
            right.RowCount = 2;
            right.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            right.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 220));
            right.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
            right.RowStyles.Add(new RowStyle(SizeType.AutoSize));

            _editor = new TextBox();
            _editor.Multiline = true;
            _editor.ScrollBars = ScrollBars.Both;
            _editor.Dock = DockStyle.Fill;
            _editor.Font = UiKit.MonoFont;
            _editor.BackColor = Theme.Surface;
            _editor.WordWrap = false;
            right.Controls.Add(_editor, 0, 0);
            // The editor spans both right-hand rows. The 220-pixel column holds the preview at the
            // top and the button stack below it.
            right.SetRowSpan(_editor, 2);

            _preview = new PictureBox();
            _preview.Dock = DockStyle.Fill;
            _preview.SizeMode = PictureBoxSizeMode.Zoom;
            _preview.Margin = new Padding(6, 0, 0, 0);
            _preview.BackColor = Theme.Surface;
            right.Controls.Add(_preview, 1, 0);

            FlowLayoutPanel rightButtons = new FlowLayoutPanel();
            rightButtons.Dock = DockStyle.Fill;
            rightButtons.AutoSize = true;
            rightButtons.FlowDirection = FlowDirection.TopDown;
            rightButtons.WrapContents = false;

            _bCopy = UiKit.Button("");
            _bCopy.Click += delegate { CopySelectedToMod(); };
            _bSave = UiKit.Button("");
            _bSave.Click += delegate { SaveSelected(); };
            _bRefresh = UiKit.Button("");
            // Calls ModEditor.InvalidateFileCache and FxLibrary.ClearCache before reloading, so
            // the new listing does not reuse what those held.
            _bRefresh.Click += delegate
            {
                ModEditor.InvalidateFileCache();
                FxLibrary.ClearCache();
                RefreshLists();
            };

            _note = UiKit.Label("");
            _note.AutoSize = false;
            _note.Width = 214;
            _note.Height = 84;
            _note.ForeColor = Theme.Muted;

            rightButtons.Controls.Add(_bCopy);
            rightButtons.Controls.Add(_bSave);
            rightButtons.Controls.Add(_bRefresh);
            rightButtons.Controls.Add(_note);
            right.Controls.Add(rightButtons, 1, 1);

            mid.Controls.Add(right, 1, 0);
            outer.Controls.Add(mid, 0, 2);

            // 转换区
            FlowLayoutPanel convert = new FlowLayoutPanel();
            convert.AutoSize = true;
            convert.Dock = DockStyle.Fill;
            _bOpen = UiKit.Button("");
            _bOpen.Click += delegate { OpenDir(); };
            _recursive = new CheckBox();
            _recursive.AutoSize = true;
            _recursive.Margin = new Padding(10, 6, 6, 4);
            _bConvert = UiKit.Button("");
            _bConvert.Click += delegate { Convert(); };
            convert.Controls.Add(_bOpen);
            convert.Controls.Add(_recursive);
            convert.Controls.Add(_bConvert);

            _result = new TextBox();
            _result.Multiline = true;
            _result.ReadOnly = true;
            _result.ScrollBars = ScrollBars.Vertical;
            _result.Dock = DockStyle.Fill;
            _result.Font = UiKit.MonoFont;
            _result.BackColor = Theme.Surface;
            _result.Height = 96;
            _result.Margin = new Padding(0, 2, 0, 0);

            TableLayoutPanel bottom = new TableLayoutPanel();
            bottom.Dock = DockStyle.Fill;
            bottom.ColumnCount = 1;
            bottom.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            bottom.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
            bottom.Controls.Add(convert, 0, 0);
            bottom.Controls.Add(_result, 0, 1);
            outer.Controls.Add(bottom, 0, 3);

            Controls.Add(outer);
            ResumeLayout();
            // No file is selected yet, so this disables Copy and Save.
            UpdateButtons();
        }

        /// <summary>
        /// Stores the localization key in Tag so ApplyTexts can find these labels by their
        /// "fx.group." prefix and translate them again.
        /// </summary>
        private static Label GroupLabel(string key)
        {
            Label l = UiKit.Label("");
            l.Tag = key;
            l.AutoSize = true;
            l.Margin = new Padding(0, 6, 0, 2);
            l.Font = UiKit.TitleFont;
            l.Text = Loc.T(key);
            return l;
        }

        /// <summary>
        /// Single-select virtual list with three columns: name, size and source. Headers stay blank
        /// until RefreshColumnHeaders runs, and the list stays empty until a load completes.
        /// </summary>
        private static ListView MakeList()
        {
            ListView v = new ListView();
            v.Dock = DockStyle.Fill;
            v.View = View.Details;
            v.FullRowSelect = true;
            v.HideSelection = false;
            v.MultiSelect = false;
            v.VirtualMode = true;
            v.VirtualListSize = 0;
            v.Columns.Add("", 196);
            v.Columns.Add("", 60);
            v.Columns.Add("", 44);
            UiKit.StyleList(v);
            return v;
        }

        private void ApplyTexts()
        {
            _title.Text = Loc.T("fx.title");
            _bOpen.Text = Loc.T("btn.openFxDir");
            _recursive.Text = Loc.T("fx.recursive");
            _bConvert.Text = Loc.T("fx.convert");
            _bCopy.Text = Loc.T("fx.copyToMod");
            _bSave.Text = Loc.T("btn.save");
            _bRefresh.Text = Loc.T("btn.refresh");
            _note.Text = Loc.T("fx.note2");

            // Walks the whole control tree, including nested layout panels, because the group
            // labels sit inside the left grid.
            foreach (Control c in AllControls(this))
            {
                Label l = c as Label;
                if (l != null && l.Tag is string && ((string)l.Tag).StartsWith("fx.group.", StringComparison.Ordinal))
                {
                    l.Text = Loc.T((string)l.Tag);
                }
            }

            RefreshColumnHeaders();
            UpdateDir();
        }

        private void RefreshColumnHeaders()
        {
            _particles.Columns[0].Text = Loc.T("col.file");
            _particles.Columns[1].Text = Loc.T("col.size");
            _particles.Columns[2].Text = Loc.T("fx.source");
            _textures.Columns[0].Text = Loc.T("col.file");
            _textures.Columns[1].Text = Loc.T("col.size");
            _textures.Columns[2].Text = Loc.T("fx.source");
        }

        /// <summary>
        /// Prefers the mod's resource\texture\fx folder, then the game's, and otherwise falls back
        /// to ModDir itself, which may be empty. Example: a mod folder with no fx subfolder plus a
        /// game folder that has one gives the game path.
        /// </summary>
        private string FxDirectory()
        {
            if (_ctx.ModDir.Length > 0)
            {
                string mod = Path.Combine(_ctx.ModDir, @"resource\texture\fx");
                if (Directory.Exists(mod)) return mod;
            }
            if (_ctx.HasGame)
            {
                string g = Path.Combine(_ctx.GameDir, @"resource\texture\fx");
                if (Directory.Exists(g)) return g;
            }
            return _ctx.ModDir;
        }

        private void UpdateDir()
        {
            string dir = FxDirectory();
            // An empty folder path is shown as the localized "none" text.
            _dirLabel.Text = Loc.T("fx.folder") + ": " + (dir.Length > 0 ? dir : Loc.T("common.none"));
        }

        public void RefreshLists()
        {
            // Clearing SelectedIndices raises SelectedIndexChanged, so the flag keeps the
            // selection handlers from loading a file here.
            _suppress = true;
            try
            {
                _particles.SelectedIndices.Clear();
                _textures.SelectedIndices.Clear();
                _particleFiles = new List<FxFile>();
                _textureFiles = new List<FxFile>();
                _particleCache.Clear();
                _textureCache.Clear();
                _particles.VirtualListSize = 0;
                _textures.VirtualListSize = 0;
                _selected = null;
                _editor.Text = "";
                SetPreview(null);
                UpdateButtons();
            }
            finally
            {
                _suppress = false;
            }

            // The folder strings are captured now, so the worker uses the values from the time of
            // the request.
            string mod = _ctx == null ? "" : _ctx.ModDir;
            string game = _ctx == null ? "" : _ctx.GameDir;
            int token = ++_loadToken;
            System.Threading.ThreadPool.QueueUserWorkItem(delegate
            {
                List<FxFile> p = null;
                List<FxFile> t = null;
                try
                {
                    p = FxLibrary.ListParticles(mod, game);
                    t = FxLibrary.ListTextures(mod, game);
                }
                catch { }
                lock (_pendingLock)
                {
                    if (token > _pendingToken)
                    {
                        _pendingParts = p;
                        _pendingTexs = t;
                        _pendingToken = token;
                        // Set after the lists and token, so a poll that sees true finds all three already
                        // written.
                        _pendingDone = true;
                    }
                }
            });
            StartLoadTimer();
        }

        /// <summary>
        /// The Windows Forms timer ticks on the UI thread, so PollLoad can touch controls directly.
        /// It checks every 80 milliseconds.
        /// </summary>
        private void StartLoadTimer()
        {
            if (_loadTimer == null)
            {
                _loadTimer = new Timer();
                _loadTimer.Interval = 80;
                _loadTimer.Tick += delegate { PollLoad(); };
            }
            _loadTimer.Start();
        }

        /// <summary>
        /// Clears the done flag first. On a stale token it returns with the timer still running,
        /// waiting for the newest job. On a matching token it stops the timer and fills both lists.
        /// </summary>
        private void PollLoad()
        {
            if (!_pendingDone) return;
            _pendingDone = false;
            if (_pendingToken != _loadToken) return;
            if (_loadTimer != null) _loadTimer.Stop();

            _suppress = true;
            try
            {
                Fill(-1);
                _selected = null;
                _editor.Text = "";
                SetPreview(null);
                UpdateButtons();
            }
            finally
            {
                _suppress = false;
            }
        }

        /// <summary>
        /// A which value of 0 or less fills both lists, 1 fills only textures, and any other value
        /// fills nothing. Resetting VirtualListSize and invalidating makes the list request its
        /// rows again through ItemAt.
        /// </summary>
        private void Fill(int which)
        {
            if (which <= 0)
            {
                _particleFiles = _pendingParts ?? new List<FxFile>();
                _particleCache.Clear();
                _particles.VirtualListSize = _particleFiles.Count;
                _particles.Invalidate();
            }
            if (which <= 0 || which == 1)
            {
                _textureFiles = _pendingTexs ?? new List<FxFile>();
                _textureCache.Clear();
                _textures.VirtualListSize = _textureFiles.Count;
                _textures.Invalidate();
            }
        }

        private void OnRetrieveParticle(object sender, RetrieveVirtualItemEventArgs e)
        {
            e.Item = ItemAt(_particleFiles, _particleCache, e.ItemIndex);
        }

        private void OnRetrieveTexture(object sender, RetrieveVirtualItemEventArgs e)
        {
            e.Item = ItemAt(_textureFiles, _textureCache, e.ItemIndex);
        }

        /// <summary>
        /// An index outside the list gets a blank row rather than an exception. A size of 0 shows
        /// an empty size cell. Game files show the localized source text in muted color. Tag
        /// carries the FxFile.
        /// </summary>
        private static ListViewItem ItemAt(List<FxFile> files, Dictionary<int, ListViewItem> cache, int index)
        {
            if (index < 0 || index >= files.Count)
            {
                return new ListViewItem("");
            }
            ListViewItem cached;
            if (cache.TryGetValue(index, out cached))
            {
                return cached;
            }
            FxFile f = files[index];
            ListViewItem it = new ListViewItem(f.Name);
            it.SubItems.Add(f.Size > 0 ? UiKit.FormatSize(f.Size) : "");
            it.SubItems.Add(f.FromMod ? "MOD" : Loc.T("fx.source.game"));
            it.Tag = f;
            if (!f.FromMod)
            {
                it.ForeColor = Theme.Muted;
            }
            cache[index] = it;
            return it;
        }

        /// <summary>
        /// Shows the particle file's bytes as ANSI text in a writable editor and clears any texture
        /// preview.
        /// </summary>
        private void SelectParticle()
        {
            if (_suppress) return;
            FxFile f = Picked(_particles, _particleFiles);
            if (f == null) return;
            _selected = f;
            byte[] data = FxLibrary.ReadBytes(f);
            _editor.ReadOnly = false;
            _editor.Text = data.Length == 0 ? "" : ByteUtil.ToAnsi(data);
            SetPreview(null);
            UpdateButtons();
        }

        /// <summary>
        /// The editor becomes a read-only summary: the name, the byte size, and a "game" suffix for
        /// files outside the mod. The bytes themselves are decoded into the preview.
        /// </summary>
        private void SelectTexture()
        {
            if (_suppress) return;
            FxFile f = Picked(_textures, _textureFiles);
            if (f == null) return;
            _selected = f;
            byte[] data = FxLibrary.ReadBytes(f);
            _editor.ReadOnly = true;
            _editor.Text = f.Name + "\r\n" + (data.Length == 0 ? "" : UiKit.FormatSize(data.Length)) +
                           (f.FromMod ? "" : "  (" + Loc.T("fx.source.game") + ")");
            SetPreview(data);
            UpdateButtons();
        }

        /// <summary>
        /// Reads the first selected index and range-checks it against the current list, returning
        /// null if it falls outside.
        /// </summary>
        private static FxFile Picked(ListView v, List<FxFile> files)
        {
            if (v.SelectedIndices.Count == 0) return null;
            int i = v.SelectedIndices[0];
            if (i < 0 || i >= files.Count) return null;
            return files[i];
        }

        /// <summary>
        /// Detaches the old image before disposing it, so the PictureBox never holds a disposed
        /// image. Empty input or bytes that cannot be decoded leave the preview blank.
        /// </summary>
        private void SetPreview(byte[] image)
        {
            Image old = _preview.Image;
            _preview.Image = null;
            if (old != null) old.Dispose();
            if (image == null || image.Length == 0) return;
            try
            {
                using (MemoryStream ms = new MemoryStream(image))
                using (Image decoded = Image.FromStream(ms))
                {
                    _preview.Image = new Bitmap(decoded);
                }
            }
            catch
            {
                _preview.Image = null;
            }
        }

        /// <summary>
        /// Copy is allowed only for game files. Save is allowed for any file of Kind "particle",
        /// whether it comes from the mod or the game.
        /// </summary>
        private void UpdateButtons()
        {
            bool has = _selected != null;
            _bCopy.Enabled = has && !_selected.FromMod;
            _bSave.Enabled = has && _selected.Kind == "particle";
        }

        /// <summary>
        /// Asks before overwriting a file already at the mod path. On success it logs the target
        /// path and reloads, which also clears the current selection.
        /// </summary>
        private void CopySelectedToMod()
        {
            FxFile f = _selected;
            if (f == null || f.FromMod) return;
            if (File.Exists(FxLibrary.ModPathFor(_ctx.ModDir, f)))
            {
                if (MessageBox.Show(this, Loc.T("fx.existsInMod", FxLibrary.ModPathFor(_ctx.ModDir, f)),
                        Loc.T("app.title"), MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                {
                    return;
                }
            }
            string path, err;
            if (!FxLibrary.CopyToMod(_ctx.ModDir, f, true, out path, out err))
            {
                MessageBox.Show(this, Loc.T("msg.fileSaveFailed", f.Name, err), Loc.T("app.title"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            _result.AppendText(Loc.T("fx.copied", path) + "\r\n");
            RefreshLists();
        }

        /// <summary>
        /// Passes the editor text, the mod folder and the file to FxLibrary.SaveToMod. The full
        /// path goes to the log and only the file name to the status bar. The reload then clears
        /// the editor and selection.
        /// </summary>
        private void SaveSelected()
        {
            FxFile f = _selected;
            if (f == null || f.Kind != "particle") return;
            string path, err;
            if (!FxLibrary.SaveToMod(_ctx.ModDir, f, _editor.Text, true, out path, out err))
            {
                MessageBox.Show(this, Loc.T("msg.fileSaveFailed", f.Name, err), Loc.T("app.title"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            _result.AppendText(Loc.T("fx.savedFx", path) + "\r\n");
            _ctx.Status(Loc.T("fx.savedFx", Path.GetFileName(path)));
            RefreshLists();
        }

        private void OpenDir()
        {
            string dir = FxDirectory();
            // A false result from GameLauncher.OpenFolder is reported with the folder path, which
            // may be empty.
            if (!GameLauncher.OpenFolder(dir))
            {
                MessageBox.Show(this, Loc.T("msg.gameDirNotFound", dir), Loc.T("app.title"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Runs synchronously on the UI thread. The wait cursor, status text and UiKit.Pump come
        /// before the long call so they can be drawn before it blocks.
        /// </summary>
        private void Convert()
        {
            string dir = FxDirectory();
            if (dir.Length == 0 || !Directory.Exists(dir))
            {
                MessageBox.Show(this, Loc.T("msg.gameDirNotFound", dir), Loc.T("app.title"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            DialogResult r = MessageBox.Show(this, Loc.T("fx.confirm", dir), Loc.T("app.title"), MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            if (r != DialogResult.Yes) return;

            try
            {
                Cursor = Cursors.WaitCursor;
                _ctx.Status(Loc.T("label.progress"));
                UiKit.Pump();
                TortaNor.Core.FxTools.ConvertResult cr = TortaNor.Core.FxTools.ConvertDirectory(dir, _recursive.Checked);
                StringBuilder sb = new StringBuilder();
                sb.AppendLine(Loc.T("fx.converted", cr.Converted));
                sb.AppendLine(Loc.T("fx.skipped", cr.Skipped));
                // At most the first 50 error lines are shown, after the converted and skipped
                // counts.
                for (int i = 0; i < cr.Errors.Count && i < 50; i++) sb.AppendLine(cr.Errors[i]);
                _result.Text = sb.ToString();
                _ctx.Status(Loc.T("fx.converted", cr.Converted));
                // Clears the FxLibrary cache before reloading so the lists reflect what the
                // conversion did to the folder.
                FxLibrary.ClearCache();
                RefreshLists();
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, ex.Message, Loc.T("app.title"), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                // Restores the cursor whether the conversion succeeded, threw, or was shown as an
                // error.
                Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Yields controls lazily in depth-first order, each parent before its children.
        /// </summary>
        private static IEnumerable<Control> AllControls(Control parent)
        {
            foreach (Control c in parent.Controls)
            {
                yield return c;
                foreach (Control sub in AllControls(c))
                {
                    yield return sub;
                }
            }
        }
    }
}
