/*
 * Lists the texture files of the selected model and runs file actions on them. Reload scans the
 * model's definition and mdl files for quoted image-like names, resolves each one against the
 * mod's resource\texture tree and the model folder, and adds the image files that sit directly in
 * the model folder. Each list item's Tag holds the path that the open, replace, lens, folder and
 * delete actions read back. The paint actions work on the per-model directory that
 * ModelTextureRoot builds. Install copies into the mod, pack zips that directory, and delete
 * removes one file only if it lies inside it. Captions come from Loc and are applied again
 * whenever Loc.Changed fires.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using TortaNor.Core;

namespace TortaNor.UI
{
    /// <summary>
    /// 贴图列表: 从模型定义里解析出引用的贴图 + 模型目录里的文件.
    /// 双击/“打开”文件调用系统默认程序, “替换文件”整张覆盖.
    /// </summary>
    internal sealed class TextureTabControl : UserControl
    {
        /// <summary>
        /// Supplies ModDir, Settings and the Status line that every action reports to.
        /// </summary>
        private readonly MainContext _ctx;
        /// <summary>
        /// Stays null until SetModel is called; Reload then leaves the list empty, and the paint
        /// actions check for null before touching _model.Name.
        /// </summary>
        private ModelEntry _model;

        private ListView _list;
        private Button _bOpen, _bReplace, _bRefresh, _bFolder, _bPaint, _bPackPaint, _bDelPaint, _bLens, _bNoLens;
        private Label _hint;

        public TextureTabControl(MainContext ctx)
        {
            _ctx = ctx;
            BuildUi();
            ApplyTexts();
            // Loc.Changed is a static event, so it holds a reference to this control; Dispose
            // unsubscribes so a closed tab is not kept alive and updated.
            Loc.Changed += OnLocChanged;
        }

        private void OnLocChanged(object sender, EventArgs e) { ApplyTexts(); }

        protected override void Dispose(bool disposing)
        {
            if (disposing) Loc.Changed -= OnLocChanged;
            base.Dispose(disposing);
        }

        private void BuildUi()
        {
            SuspendLayout();
            Dock = DockStyle.Fill;
            Padding = new Padding(2);

            TableLayoutPanel root = new TableLayoutPanel();
            root.Dock = DockStyle.Fill;
            root.ColumnCount = 1;
            root.RowCount = 2;
            root.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
            root.RowStyles.Add(new RowStyle(SizeType.AutoSize));

            _list = new ListView();
            _list.Dock = DockStyle.Fill;
            _list.View = View.Details;
            _list.FullRowSelect = true;
            _list.MultiSelect = false;
            _list.HideSelection = false;
            _list.GridLines = true;
            // The headers start blank and ApplyTexts fills them, so the constructor must run
            // BuildUi before ApplyTexts.
            _list.Columns.Add("", 320);
            _list.Columns.Add("", 300);
            _list.DoubleClick += delegate { OpenSelected(); };
            // This handler is attached before the lens buttons are created, which is why
            // UpdateLensButtons checks _bLens for null.
            _list.SelectedIndexChanged += delegate { UpdateLensButtons(); };
            root.Controls.Add(_list, 0, 0);

            FlowLayoutPanel bar = new FlowLayoutPanel();
            bar.Dock = DockStyle.Fill;
            bar.AutoSize = true;
            bar.WrapContents = true;
            _hint = new Label();
            _hint.AutoSize = true;
            _hint.Margin = new Padding(2, 8, 12, 2);
            _hint.ForeColor = Theme.Muted;
            _bOpen = UiKit.Button("");
            _bOpen.Click += delegate { OpenSelected(); };
            _bReplace = UiKit.Button("");
            _bReplace.Click += delegate { ReplaceSelected(); };
            _bRefresh = UiKit.Button("");
            _bRefresh.Click += delegate { Reload(); };
            _bFolder = UiKit.Button("");
            _bFolder.Click += delegate { OpenFolder(); };
            _bPaint = UiKit.Button("");
            _bPaint.Click += delegate { InstallPaint(); };
            _bPackPaint = UiKit.Button("");
            _bPackPaint.Click += delegate { PackPaint(); };
            _bDelPaint = UiKit.Button("");
            _bDelPaint.Click += delegate { DeletePaint(); };
            _bLens = UiKit.Button("");
            _bLens.Click += delegate { SetLens(true); };
            _bNoLens = UiKit.Button("");
            _bNoLens.Click += delegate { SetLens(false); };
            bar.Controls.Add(_hint);
            bar.Controls.Add(_bOpen);
            bar.Controls.Add(_bReplace);
            bar.Controls.Add(_bLens);
            bar.Controls.Add(_bNoLens);
            bar.Controls.Add(_bRefresh);
            bar.Controls.Add(_bFolder);
            bar.Controls.Add(_bPaint);
            bar.Controls.Add(_bPackPaint);
            bar.Controls.Add(_bDelPaint);
            root.Controls.Add(bar, 0, 1);

            Controls.Add(root);
            ResumeLayout();
        }

        private void ApplyTexts()
        {
            _list.Columns[0].Text = Loc.T("tex.file");
            _list.Columns[1].Text = Loc.T("tex.path");
            _bOpen.Text = Loc.T("btn.open");
            _bReplace.Text = Loc.T("btn.replaceFile");
            _bRefresh.Text = Loc.T("btn.refresh");
            _bFolder.Text = Loc.T("btn.openFolder");
            _bPaint.Text = Loc.T("paint.install");
            _bPackPaint.Text = Loc.T("paint.pack");
            _bDelPaint.Text = Loc.T("paint.delete");
            _bLens.Text = Loc.T("tex.toLens");
            _bNoLens.Text = Loc.T("tex.fromLens");
            // With nothing selected, this leaves both lens buttons disabled when the control first
            // appears.
            UpdateLensButtons();
            _hint.Text = Loc.T("tex.hint");
        }

        public void SetModel(ModelEntry model) { _model = model; Reload(); }

        public void Reload()
        {
            _list.BeginUpdate();
            try
            {
                _list.Items.Clear();
                // Returning inside the try still runs the finally, so EndUpdate is always paired
                // with BeginUpdate.
                if (_model == null) return;

                // The set is case-insensitive, so a texture referenced by both files, or
                // referenced and also found in the folder, appears once.
                HashSet<string> seen = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                List<string> names = new List<string>();
                CollectNames(_model.DefPath, names);
                // MdlPath is read through Length, so it must not be null; an empty string means
                // there is no mdl file to scan.
                if (_model.MdlPath.Length > 0) CollectNames(_model.MdlPath, names);

                string texRoot = Path.Combine(_ctx.ModDir, @"resource\texture");
                for (int i = 0; i < names.Count; i++)
                {
                    string n = names[i];
                    // IsImage also accepts .mtl, so material files referenced by the model are
                    // listed and can then be used by the lens buttons.
                    if (!IsImage(n)) continue;
                    // Resolve returns the first candidate path that exists, or "" if none does.
                    string resolved = Resolve(n, texRoot, _model.Folder);
                    if (resolved.Length > 0) seen.Add(resolved);
                    else seen.Add(n); // 没找到也列出来, 方便知道要去补
                }

                // 再扫一遍模型目录自身
                string[] dirFiles;
                // A missing or unreadable model folder adds no files instead of aborting the
                // reload.
                try { dirFiles = Directory.GetFiles(_model.Folder, "*.*", SearchOption.TopDirectoryOnly); }
                catch { dirFiles = new string[0]; }
                for (int i = 0; i < dirFiles.Length; i++)
                    if (IsImage(dirFiles[i])) seen.Add(dirFiles[i]);

                foreach (string full in seen)
                {
                    string rel = full;
                    // The path is shortened only when it lies strictly inside texRoot; for
                    // example, texRoot C:\m\resource\texture and full
                    // C:\m\resource\texture\common\a.dds give "common\a.dds". Unresolved names
                    // keep their raw form.
                    if (full.Length > texRoot.Length && full.StartsWith(texRoot, StringComparison.OrdinalIgnoreCase))
                        rel = full.Substring(texRoot.Length).TrimStart('\\', '/');
                    ListViewItem item = new ListViewItem(Path.GetFileName(full));
                    item.SubItems.Add(rel);
                    item.Tag = full;
                    // Any entry whose Tag is not an existing file is drawn red; this is how names
                    // that Resolve could not locate usually appear.
                    if (!File.Exists(full)) item.ForeColor = Color.IndianRed;
                    _list.Items.Add(item);
                }
            }
            finally { _list.EndUpdate(); }
        }

        /// <summary>
        /// Reads at most the first 2 MiB as ASCII, where non-ASCII bytes become '?'. It collects
        /// every double-quoted string that ends in one of the six extensions and turns backslashes
        /// into forward slashes, so "tex\a.dds" is added as tex/a.dds. If the file is missing or
        /// any error occurs, nothing is added.
        /// </summary>
        private static void CollectNames(string path, List<string> names)
        {
            if (string.IsNullOrEmpty(path) || !File.Exists(path)) return;
            try
            {
                byte[] b = File.ReadAllBytes(path);
                string text = Encoding.ASCII.GetString(b, 0, Math.Min(b.Length, 2 * 1024 * 1024));
                // The pattern is a quote, one or more non-quote characters, a dot and extension,
                // then a closing quote. Group 1 excludes the quotes, and IgnoreCase also matches
                // ".DDS".
                MatchCollection mc = Regex.Matches(text, "\"([^\"]+\\.(?:dds|tga|mtl|png|jpg|bmp))\"", RegexOptions.IgnoreCase);
                for (int i = 0; i < mc.Count; i++) names.Add(mc[i].Groups[1].Value.Replace('\\', '/'));
            }
            catch { }
        }

        private static bool IsImage(string path)
        {
            // The extension is lowercased before comparing; a path without an extension gives ""
            // and is rejected.
            string ext = Path.GetExtension(path).ToLowerInvariant();
            return ext == ".dds" || ext == ".tga" || ext == ".mtl" || ext == ".png" || ext == ".jpg" || ext == ".bmp";
        }

        /// <summary>
        /// Tries three locations in order: the texture root plus the relative path, the model
        /// folder plus the bare file name, and the model folder plus the relative path. For
        /// "common/x/a.dds" these are texRoot\common\x\a.dds, folder\a.dds and
        /// folder\common\x\a.dds. If the name is rooted, Path.Combine returns it unchanged.
        /// </summary>
        private static string Resolve(string name, string texRoot, string modelFolder)
        {
            string rel = name.Replace('/', '\\');
            string[] tries = new string[]
            {
                Path.Combine(texRoot, rel),
                Path.Combine(modelFolder, Path.GetFileName(rel)),
                Path.Combine(modelFolder, rel),
            };
            for (int i = 0; i < tries.Length; i++) if (File.Exists(tries[i])) return tries[i];
            return "";
        }

        private void OpenSelected()
        {
            // Only existing files are opened; red entries are ignored.
            if (_list.SelectedItems.Count == 0) return;
            string full = _list.SelectedItems[0].Tag as string;
            if (full != null && File.Exists(full)) GameLauncher.OpenFile(full);
        }

        /// <summary>当前选中的文件(只认 .mtl)</summary>
        private string SelectedMtl()
        {
            // Returns "" when there is no selection, the file is missing, or it is not .mtl;
            // callers test Length rather than null.
            if (_list.SelectedItems.Count == 0) return "";
            string full = _list.SelectedItems[0].Tag as string;
            if (string.IsNullOrEmpty(full) || !File.Exists(full)) return "";
            if (!full.ToLowerInvariant().EndsWith(".mtl")) return "";
            return full;
        }

        private void UpdateLensButtons()
        {
            string mtl = SelectedMtl();
            if (_bLens == null) return;
            string cur = "";
            if (mtl.Length > 0)
            {
                // If the material cannot be read or parsed, its type counts as unknown, which
                // disables both buttons below.
                try { cur = MtlMaterial.TypeOf(ModEditor.ReadText(mtl).Text); }
                catch { cur = ""; }
            }
            // A material with a known type other than "envmap" can be switched to lens, and only
            // an "envmap" material can be switched back. An unknown type ("") enables neither
            // button.
            _bLens.Enabled = mtl.Length > 0 && cur.Length > 0 && cur != "envmap";
            _bNoLens.Enabled = mtl.Length > 0 && cur == "envmap";
        }

        /// <summary>
        /// Converts the selected material's text with MtlMaterial, asks for confirmation showing
        /// the old and new type, writes it back through the same TextDocument that was read, then
        /// rebuilds the list.
        /// </summary>
        private void SetLens(bool toLens)
        {
            string mtl = SelectedMtl();
            if (mtl.Length == 0)
            {
                MessageBox.Show(this, Loc.T("tex.lensNeedMtl"), Loc.T("app.title"), MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            try
            {
                TextDocument doc = ModEditor.ReadText(mtl);
                string newText = toLens ? MtlMaterial.ToLens(doc.Text) : MtlMaterial.FromLens(doc.Text);
                // If the conversion leaves the text unchanged, the action only reports this and
                // writes nothing.
                if (newText == doc.Text)
                {
                    _ctx.Status(Loc.T("tex.lensNoChange", Path.GetFileName(mtl)));
                    return;
                }
                string oldType = MtlMaterial.TypeOf(doc.Text);
                string newType = MtlMaterial.TypeOf(newText);
                if (MessageBox.Show(this, Loc.T("tex.lensConfirm", Path.GetFileName(mtl), oldType, newType),
                    Loc.T("app.title"), MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes) return;

                ModEditor.WriteText(doc, newText);
                _ctx.Status(Loc.T("tex.lensDone", Path.GetFileName(mtl), oldType, newType));
                Reload();
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, ex.Message, Loc.T("app.title"), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Overwrites the selected file with the chosen file's bytes under the target's own name
        /// and path, whatever the source's extension. The list is not reloaded because its entries
        /// do not change.
        /// </summary>
        private void ReplaceSelected()
        {
            if (_list.SelectedItems.Count == 0) return;
            string full = _list.SelectedItems[0].Tag as string;
            // Red entries that do not exist cannot be replaced; only an existing target is
            // overwritten.
            if (string.IsNullOrEmpty(full) || !File.Exists(full)) return;
            using (OpenFileDialog dlg = new OpenFileDialog())
            {
                dlg.Filter = Loc.T("tex.filter");
                dlg.Title = Loc.T("btn.replaceFile");
                if (dlg.ShowDialog(this) != DialogResult.OK) return;
                try
                {
                    File.Copy(dlg.FileName, full, true);
                    _ctx.Status(Loc.T("msg.fileReplaced", Path.GetFileName(full)));
                }
                catch (Exception ex)
                {
                    MessageBox.Show(this, ex.Message, Loc.T("app.title"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        private void OpenFolder()
        {
            string folder;
            string sel = _list.SelectedItems.Count > 0 ? _list.SelectedItems[0].Tag as string : null;
            // Unresolved names are relative, so they fail IsPathRooted and fall through to the
            // model or mod texture folder.
            if (!string.IsNullOrEmpty(sel) && Path.IsPathRooted(sel))
                folder = new FileInfo(sel).DirectoryName;
            else
            {
                folder = ModelTextureRoot();
                if (folder.Length == 0 || !Directory.Exists(folder))
                    folder = Path.Combine(_ctx.ModDir, @"resource\texture");
            }
            // If no candidate folder exists, nothing is opened and no message is shown.
            if (Directory.Exists(folder)) GameLauncher.OpenFolder(folder);
        }

        /// <summary>当前选中 MOD 统一借鉴的模型贴图目录; 没有模型或 MOD 目录时返回空。</summary>
        private string ModelTextureRoot()
        {
            // For ModDir C:\m and model name abc, the result is
            // C:\m\resource\texture\common\model\abc. Whether the directory exists is not checked
            // here.
            if (_model == null || string.IsNullOrEmpty(_model.Name)) return "";
            if (string.IsNullOrEmpty(_ctx.ModDir)) return "";
            return Path.Combine(_ctx.ModDir, @"resource\texture\common\model\" + _model.Name);
        }

        private void InstallPaint()
        {
            if (_model == null)
            {
                MessageBox.Show(this, Loc.T("paint.noModel"), Loc.T("app.title"), MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            string modDir = _ctx.ModDir;
            if (string.IsNullOrEmpty(modDir))
            {
                MessageBox.Show(this, Loc.T("rein.noMod"), Loc.T("app.title"), MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            using (FolderBrowserDialog dlg = new FolderBrowserDialog())
            {
                dlg.Description = Loc.T("paint.install");
                string start = ModelTextureRoot();
                // The dialog opens in the model's texture directory only if it already exists.
                if (Directory.Exists(start)) dlg.SelectedPath = start;
                if (dlg.ShowDialog(this) != DialogResult.OK) return;
                string src = dlg.SelectedPath;
                string resourceTex = Path.Combine(modDir, @"resource\texture");
                string modelTex = ModelTextureRoot();

                try
                {
                    // The wait cursor is set and Pump is called so the cursor shows before the
                    // blocking copy; the finally restores it, including after the early return
                    // below.
                    this.Cursor = Cursors.WaitCursor;
                    UiKit.Pump();
                    int copied;
                    // The first matching layout wins. A chosen folder that contains "resource" is
                    // copied into the mod root, one with "texture" goes into mod\resource, and one
                    // with "common" goes into resource\texture. Otherwise the loose images are
                    // renamed into the model's directory. For example, X\texture\common\... lands
                    // in mod\resource\texture\common\....
                    if (Directory.Exists(Path.Combine(src, "resource")))
                        copied = UiKit.CopyDirectory(src, modDir);
                    else if (Directory.Exists(Path.Combine(src, "texture")))
                        copied = UiKit.CopyDirectory(src, Path.Combine(modDir, "resource"));
                    else if (Directory.Exists(Path.Combine(src, "common")))
                        copied = UiKit.CopyDirectory(src, resourceTex);
                    else
                        copied = CopyPaintImages(src, modelTex);
                    // A count of zero means nothing was copied; the list and status line are left
                    // as they were.
                    if (copied <= 0) { MessageBox.Show(this, Loc.T("paint.noFiles"), Loc.T("app.title"), MessageBoxButtons.OK, MessageBoxIcon.Information); return; }
                    Reload();
                    // The status names modelTex even when the files went through one of the
                    // structured branches.
                    _ctx.Status(Loc.T("paint.installed", copied, modelTex));
                }
                catch (Exception ex)
                {
                    Logger.Error("paint install failed", ex);
                    MessageBox.Show(this, Loc.T("msg.paintFailed", ex.Message), Loc.T("app.title"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                finally { this.Cursor = Cursors.Default; }
            }
        }

        /// <summary>
        /// Searches the source recursively but flattens every image into modelTex without its
        /// subfolders, overwriting existing files. The count is of copies made, so two sources
        /// mapped to one target name count twice.
        /// </summary>
        private int CopyPaintImages(string src, string modelTex)
        {
            string[] files = Directory.GetFiles(src, "*.*", SearchOption.AllDirectories);
            List<string> images = new List<string>();
            for (int i = 0; i < files.Length; i++) if (IsImage(files[i])) images.Add(files[i]);
            if (images.Count == 0) return 0;
            // CreateDirectory also creates any missing parent folders.
            if (!Directory.Exists(modelTex)) Directory.CreateDirectory(modelTex);
            // When there is exactly one image, PaintTargetName can give it the model's default
            // "_body_am" name.
            bool single = images.Count == 1;
            int copied = 0;
            for (int i = 0; i < images.Count; i++)
            {
                string file = images[i];
                string ext = Path.GetExtension(file).ToLowerInvariant();
                string target = PaintTargetName(Path.GetFileName(file), ext, single);
                File.Copy(file, Path.Combine(modelTex, target), true);
                copied++;
            }
            return copied;
        }

        /// <summary>
        /// The lowercased name is checked for each group as a substring, in order, and the first
        /// match wins. With model abc, "Skin_Body_NM.dds" becomes "abc_body_nm.dds". "0.jpg" and
        /// "0.png" keep their name. A single unmatched "foo.png" becomes "abc_body_am.png", and any
        /// other name is kept with its original case.
        /// </summary>
        private string PaintTargetName(string fileName, string ext, bool single)
        {
            string name = (fileName ?? "").ToLowerInvariant();
            string[] groups = new string[] { "body_am", "body_gmm", "body_nm", "body_x" };
            for (int i = 0; i < groups.Length; i++)
                if (name.IndexOf(groups[i], StringComparison.Ordinal) >= 0)
                    return _model.Name + "_" + groups[i] + ext;
            if (name == "0.jpg" || name == "0.png") return fileName;
            if (single) return _model.Name + "_body_am" + ext;
            return fileName;
        }

        /// <summary>
        /// Zips every file under the model's texture directory, recursively and not only images,
        /// into entries named common/model/&lt;name&gt;/&lt;relative path&gt;. If the archive is
        /// extracted and the folder holding "common" is chosen in InstallPaint, its "common" branch
        /// copies the files back into resource\texture.
        /// </summary>
        private void PackPaint()
        {
            string modelTex = ModelTextureRoot();
            if (_model == null || modelTex.Length == 0 || !Directory.Exists(modelTex))
            {
                MessageBox.Show(this, Loc.T("paint.noFiles"), Loc.T("app.title"), MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            string[] files = Directory.GetFiles(modelTex, "*.*", SearchOption.AllDirectories);
            if (files.Length == 0)
            {
                MessageBox.Show(this, Loc.T("paint.noFiles"), Loc.T("app.title"), MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            using (SaveFileDialog dlg = new SaveFileDialog())
            {
                dlg.Title = Loc.T("paint.pack");
                dlg.Filter = Loc.T("paint.filter");
                dlg.FileName = _model.Name + "_paint.zip";
                // The saved export directory is used as the starting folder only if it still
                // exists.
                if (_ctx.Settings != null && Directory.Exists(_ctx.Settings.ExportDirectory))
                    dlg.InitialDirectory = _ctx.Settings.ExportDirectory;
                if (dlg.ShowDialog(this) != DialogResult.OK) return;
                try
                {
                    this.Cursor = Cursors.WaitCursor;
                    UiKit.Pump();
                    List<string> names = new List<string>();
                    List<byte[]> data = new List<byte[]>();
                    string prefix = "common/model/" + _model.Name + "/";
                    for (int i = 0; i < files.Length; i++)
                    {
                        // This relies on GetFiles returning paths that begin with modelTex as
                        // given. With modelTex ...\abc, the file ...\abc\sub\a.dds becomes
                        // "sub/a.dds" and then "common/model/abc/sub/a.dds".
                        string rel = files[i].Substring(modelTex.Length).TrimStart('\\', '/').Replace('\\', '/');
                        names.Add(prefix + rel);
                        // Every file is held in memory until the whole archive is written.
                        data.Add(File.ReadAllBytes(files[i]));
                    }
                    ZipStore.CreateFromEntries(dlg.FileName, names, data);
                    _ctx.Status(Loc.T("paint.packDone", data.Count, dlg.FileName));
                }
                catch (Exception ex)
                {
                    Logger.Error("paint pack failed", ex);
                    MessageBox.Show(this, Loc.T("msg.paintFailed", ex.Message), Loc.T("app.title"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                finally { this.Cursor = Cursors.Default; }
            }
        }

        private void DeletePaint()
        {
            if (_list.SelectedItems.Count == 0)
            {
                MessageBox.Show(this, Loc.T("paint.selectFile"), Loc.T("app.title"), MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            string target = _list.SelectedItems[0].Tag as string;
            string modelTex = ModelTextureRoot();
            // Both paths are normalised to backslashes and the prefix ends in a separator, so for
            // model abc a file in ...\model\abc2\ is refused. Unresolved relative names are
            // refused as well.
            if (string.IsNullOrEmpty(target) || modelTex.Length == 0 ||
                !target.Replace('/', '\\').StartsWith(modelTex.Replace('/', '\\').TrimEnd('\\') + "\\", StringComparison.OrdinalIgnoreCase))
            {
                MessageBox.Show(this, Loc.T("paint.deleteBlocked"), Loc.T("app.title"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            // The default button is No, so pressing Enter does not delete.
            if (MessageBox.Show(this, Loc.T("paint.deleteConfirm", Path.GetFileName(target)),
                Loc.T("app.title"), MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2) != DialogResult.Yes) return;
            try
            {
                // An entry that is already missing is not deleted but still reloads the list and
                // reports success.
                if (File.Exists(target)) File.Delete(target);
                Reload();
                _ctx.Status(Loc.T("paint.deleteDone", Path.GetFileName(target)));
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, Loc.T("msg.paintFailed", ex.Message), Loc.T("app.title"), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
    }
}
