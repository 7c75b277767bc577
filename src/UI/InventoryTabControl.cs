/*
 * Edits the inventory box of the selected model's def file as plain text. SetModel and Reload read
 * the file through ModEditor, keep its text in _text and parse it into _inv with DefInventory.
 * Every button builds new text from _text with a DefInventory call and passes it to Write. Write
 * saves through ModEditor, reloads from disk and selects the same row again. Edits therefore
 * always start from the text as last read, not from what the list shows. Presets come from
 * WeaponMounts parsed from the same text.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using TortaNor.Core;

namespace TortaNor.UI
{
    /// <summary>
    /// "Tank inventory" sub-tab: the {item} lines, Size and Weight of the def's {extender "inventory"}
    /// box. Every change derives new text from the last read def through DefInventory, writes it
    /// with ModEditor and reloads.
    /// </summary>
    internal sealed class InventoryTabControl : UserControl
    {
        private readonly MainContext _ctx;
        private ModelEntry _model;
        /// <summary>
        /// This is null when there is no model, the file is missing or unreadable, or the file is
        /// binary. Write then does nothing and UpdateButtons disables editing.
        /// </summary>
        private TextDocument _doc;
        private DefInventory _inv;
        /// <summary>
        /// Holds the def text as last read, or "" when _doc is null. Every DefInventory edit and
        /// the no-change test in Write start from it.
        /// </summary>
        private string _text = "";

        private ListView _list;
        private ComboBox _preset;
        private TextBox _item, _size, _weight;
        private Label _hint, _lblPreset, _lblItem, _lblSize, _lblWeight;
        private Button _bAdd, _bModify, _bRemove, _bSave;

        public InventoryTabControl(MainContext ctx)
        {
            _ctx = ctx;
            BuildUi();
            ApplyTexts();
            // Loc.Changed is a static event, so Dispose removes this handler. Otherwise the event
            // would keep a reference to the disposed control.
            Loc.Changed += OnLocChanged;
        }

        private void OnLocChanged(object sender, EventArgs e)
        {
            ApplyTexts();
        }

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

            var root = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 1, RowCount = 3 };
            root.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
            root.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            root.RowStyles.Add(new RowStyle(SizeType.AutoSize));

            _list = new ListView
            {
                Dock = DockStyle.Fill,
                View = View.Details,
                FullRowSelect = true,
                MultiSelect = false,
                HideSelection = false,
                GridLines = true
            };
            // The header stays empty until ApplyTexts sets it, both at construction and on every
            // language change.
            _list.Columns.Add("", 560);
            _list.SelectedIndexChanged += delegate { UpdateButtons(); };
            // Double-click puts the item's text into the edit box.
            _list.DoubleClick += delegate
            {
                int i = SelectedIndex();
                // The row index matches _inv.Items because Reload adds one row per item, in the
                // same order.
                if (i >= 0) _item.Text = OneLine(_inv.Items[i].Raw);
            };
            root.Controls.Add(_list, 0, 0);

            _hint = UiKit.Label("");
            _hint.ForeColor = Theme.Muted;
            root.Controls.Add(_hint, 0, 1);

            var grid = new TableLayoutPanel { Dock = DockStyle.Fill, AutoSize = true, ColumnCount = 3, RowCount = 3 };
            grid.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            grid.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
            grid.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));

            _lblPreset = UiKit.FieldLabel("");
            _preset = new ThemedComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Dock = DockStyle.Fill };
            // A preset is a complete {item} snippet; picking one puts it into the edit box for Add.
            _preset.SelectedIndexChanged += delegate { if (_preset.SelectedItem != null) _item.Text = (string)_preset.SelectedItem; };
            grid.Controls.Add(_lblPreset, 0, 0);
            grid.Controls.Add(_preset, 1, 0);

            _lblItem = UiKit.FieldLabel("");
            _item = UiKit.TextBox("", false);
            _item.Dock = DockStyle.Fill;
            _item.Font = UiKit.MonoFont;
            var itemButtons = new FlowLayoutPanel { AutoSize = true, WrapContents = false, Margin = new Padding(0) };
            _bAdd = UiKit.Button(""); _bAdd.Click += delegate { Write(DefInventory.AddItem(_text, _item.Text)); };
            // SelectedIndex returns -1 when nothing is selected, but UpdateButtons enables Modify
            // and Remove only when a row is selected.
            _bModify = UiKit.Button(""); _bModify.Click += delegate { Write(DefInventory.ModifyItem(_text, SelectedIndex(), _item.Text)); };
            _bRemove = UiKit.Button(""); _bRemove.Click += delegate { Write(DefInventory.RemoveItem(_text, SelectedIndex())); };
            itemButtons.Controls.Add(_bAdd); itemButtons.Controls.Add(_bModify); itemButtons.Controls.Add(_bRemove);
            grid.Controls.Add(_lblItem, 0, 1);
            grid.Controls.Add(_item, 1, 1);
            grid.Controls.Add(itemButtons, 2, 1);

            _lblSize = UiKit.FieldLabel("");
            var box = new FlowLayoutPanel { AutoSize = true, WrapContents = false, Margin = new Padding(0) };
            _size = UiKit.TextBox("", false); _size.Width = 120;
            _lblWeight = UiKit.FieldLabel("");
            _weight = UiKit.TextBox("", false); _weight.Width = 120;
            box.Controls.Add(_size); box.Controls.Add(_lblWeight); box.Controls.Add(_weight);
            _bSave = UiKit.Button(""); _bSave.Click += delegate { SaveBox(); };
            grid.Controls.Add(_lblSize, 0, 2);
            grid.Controls.Add(box, 1, 2);
            grid.Controls.Add(_bSave, 2, 2);
            root.Controls.Add(grid, 0, 2);

            Controls.Add(root);
            ResumeLayout();
            UpdateButtons();
        }

        private void ApplyTexts()
        {
            _list.Columns[0].Text = Loc.T("inv.item");
            _hint.Text = Loc.T("inv.hint");
            _lblPreset.Text = Loc.T("inv.preset");
            _lblItem.Text = Loc.T("inv.item");
            _lblSize.Text = Loc.T("inv.size");
            _lblWeight.Text = Loc.T("inv.weight");
            _bAdd.Text = Loc.T("btn.add");
            _bModify.Text = Loc.T("btn.modify");
            _bRemove.Text = Loc.T("btn.remove");
            _bSave.Text = Loc.T("btn.save");
        }

        public void SetModel(ModelEntry model)
        {
            _model = model;
            Reload();
        }

        /// <summary>Re-reads the def and rebuilds the item list, the box values and the presets.</summary>
        public void Reload()
        {
            _list.Items.Clear();
            _preset.Items.Clear();
            _item.Text = "";
            _doc = null;
            _text = "";
            if (_model != null && File.Exists(_model.DefPath))
            {
                try { _doc = ModEditor.ReadText(_model.DefPath); }
                catch (Exception ex) { _doc = null; _ctx.Status(Path.GetFileName(_model.DefPath) + ": " + ex.Message); }
                // A binary def is treated as no document, so it is never rewritten as text.
                if (_doc != null && _doc.IsBinary) _doc = null;
            }
            if (_doc != null) _text = _doc.Text;
            // Load runs even when _text is "", so _inv is never null after Reload. Without a box,
            // BoxEnd below 0 disables the buttons.
            _inv = DefInventory.Load(_text);
            for (int i = 0; i < _inv.Items.Count; i++) _list.Items.Add(OneLine(_inv.Items[i].Raw));
            _size.Text = _inv.Size;
            _weight.Text = _inv.Weight;

            // Presets: one {item} per ammo the def's own weapons are filled with.
            List<WeaponMount> mounts = WeaponMounts.Parse(_text);
            for (int i = 0; i < mounts.Count; i++)
            {
                if (mounts[i].Ammo.Length == 0) continue;
                // A mount with no count defaults to 1. For example, ammo "ap" with an empty Count
                // gives {item "ap" 1}.
                string snippet = "{item \"" + mounts[i].Ammo + "\" " + (mounts[i].Count.Length > 0 ? mounts[i].Count : "1") + "}";
                // Two mounts with the same ammo and count produce one preset.
                if (!_preset.Items.Contains(snippet)) _preset.Items.Add(snippet);
            }
            UpdateButtons();
        }

        private int SelectedIndex()
        {
            return _list.SelectedIndices.Count > 0 ? _list.SelectedIndices[0] : -1;
        }

        private void UpdateButtons()
        {
            // BoxEnd of 0 or more means the def has an inventory box to edit.
            bool box = _doc != null && _inv != null && _inv.BoxEnd >= 0;
            bool sel = box && SelectedIndex() >= 0;
            _bAdd.Enabled = box;
            _bSave.Enabled = box;
            _preset.Enabled = box;
            _bModify.Enabled = sel;
            _bRemove.Enabled = sel;
        }

        private void SaveBox()
        {
            string t = _text;
            // Only a value whose trimmed text differs from the parsed one is rewritten. If neither
            // changed, t equals _text and Write reports that there is no change.
            if (_size.Text.Trim() != _inv.Size) t = DefInventory.SetSize(t, _size.Text);
            if (_weight.Text.Trim() != _inv.Weight) t = DefInventory.SetWeight(t, _weight.Text);
            Write(t);
        }

        private void Write(string newText)
        {
            if (_doc == null) return;
            // Identical text is reported as unchanged, and the file is not touched.
            if (string.Equals(newText, _text, StringComparison.Ordinal))
            {
                _ctx.Status(Loc.T("msg.propsNoChange"));
                return;
            }
            // The selected index is captured before Reload clears the list.
            int keep = SelectedIndex();
            try
            {
                string enc = ModEditor.WriteText(_doc, newText);
                // WriteText returns an encoding name, which is shown in the saved message.
                _ctx.Status(Loc.T("msg.fileSaved", Path.GetFileName(_model.DefPath), enc));
                Reload();
                // After removing the last item the old index may be past the end of the list, so
                // it is only selected again if it is still in range.
                if (keep >= 0 && keep < _list.Items.Count) _list.Items[keep].Selected = true;
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, Loc.T("msg.fileSaveFailed", Path.GetFileName(_model.DefPath), ex.Message),
                    Loc.T("app.title"), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private static string OneLine(string raw)
        {
            // Collapses all whitespace runs into single spaces. For example, {item "a"\r\n\t 2}
            // becomes {item "a" 2}.
            return Regex.Replace(raw ?? "", @"\s+", " ").Trim();
        }
    }
}
