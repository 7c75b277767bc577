using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Text;
using System.IO;
using System.Windows.Forms;
using Microsoft.VisualBasic.FileIO;
using TortaNor.Core;

namespace TortaNor.UI
{
    /// <summary>
    /// What every form shares: the interface fonts (Settings FontFamily/FontSize), the control
    /// factories and Style* helpers in the colours of <see cref="Theme"/>, and a few shell actions.
    /// </summary>
    internal static class UiKit
    {
        private const string DefaultFamily = "Segoe UI";
        // 6 pt is the floor self-test J7 asks for; 16 pt is the largest size the settings offer.
        private const float MinSize = 6f, MaxSize = 16f;

        private static string _family;
        private static float _size;
        private static Font _ui, _title, _mono;

        static UiKit() { ApplyFont(DefaultFamily, 9f); }

        public static string ActiveFontFamily { get { return _family; } }
        public static float ActiveFontSize { get { return _size; } }
        public static Font UiFont { get { return _ui; } }
        public static Font TitleFont { get { return _title; } }
        public static Font MonoFont { get { return _mono; } }

        /// <summary>
        /// Sets the interface font. A family that is not installed falls back to Segoe UI and the
        /// size is kept within 6–16 pt. Where Segoe UI itself is missing (Mono, old Windows) the
        /// family is still reported as Segoe UI and the fonts are drawn with the system sans-serif.
        /// </summary>
        public static void ApplyFont(string family, float size)
        {
            List<string> installed = FontFamilies();
            _family = Installed(installed, family) ? family : DefaultFamily;
            _size = Math.Max(MinSize, Math.Min(MaxSize, size));
            string face = Resolve(installed, _family);
            _ui = new Font(face, _size);
            _title = new Font(face, _size + 2, FontStyle.Bold);
            _mono = new Font(Installed(installed, "Consolas") ? "Consolas" : FontFamily.GenericMonospace.Name, _size);
        }

        /// <summary>Installed families that have a regular style, in the system's order.</summary>
        public static List<string> FontFamilies()
        {
            var names = new List<string>();
            using (var fonts = new InstalledFontCollection())
                foreach (FontFamily f in fonts.Families)
                    if (f.IsStyleAvailable(FontStyle.Regular)) names.Add(f.Name);
            return names;
        }

        /// <summary>The family itself when installed, else the system sans-serif that stands in for it.</summary>
        public static string ResolveFamilyForPreview(string family)
        {
            return Resolve(FontFamilies(), family);
        }

        private static string Resolve(List<string> installed, string family)
        {
            return Installed(installed, family) ? family : FontFamily.GenericSansSerif.Name;
        }

        /// <summary>Gives every control of the open forms that still shows <paramref name="previous"/> the new UiFont.</summary>
        public static void ReapplyToOpenForms(Font previous)
        {
            foreach (Form f in Application.OpenForms) Reapply(f, previous);
        }

        private static void Reapply(Control c, Font previous)
        {
            if (c.Font.Equals(previous)) c.Font = _ui;
            foreach (Control child in c.Controls) Reapply(child, previous);
        }

        private static bool Installed(List<string> installed, string family)
        {
            return !string.IsNullOrEmpty(family)
                && installed.Exists(f => string.Equals(f, family, StringComparison.OrdinalIgnoreCase));
        }

        // ---------- control factories ----------

        /// <summary>A button that grows to its text; flat in the skin colours unless the skin is "system".</summary>
        public static Button Button(string text)
        {
            var b = new Button { Text = text, AutoSize = true };
            if (Theme.Skin != "system")
            {
                b.FlatStyle = FlatStyle.Flat;
                b.FlatAppearance.BorderColor = Theme.Muted;
                b.BackColor = Theme.Surface;
                b.ForeColor = Theme.Text;
            }
            return b;
        }

        public static Label Label(string text)
        {
            return new Label { Text = text, AutoSize = true, Anchor = AnchorStyles.Left };
        }

        /// <summary>The caption in front of a field: fills its layout cell, text centred on the row.</summary>
        public static Label FieldLabel(string text)
        {
            return new Label { Text = text, Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleLeft };
        }

        /// <summary>A text box in the skin colours; a read-only one sits on the page colour.</summary>
        public static TextBox TextBox(string text, bool readOnly = false)
        {
            return new TextBox { Text = text, ReadOnly = readOnly, BackColor = readOnly ? Theme.Bg : Theme.Surface, ForeColor = Theme.Text };
        }

        /// <summary>
        /// The page colours for the form and, under a skin other than "system", the field colours for
        /// every box and list put on it now or later (these keep the Windows colours otherwise).
        /// </summary>
        public static void StyleForm(Form f)
        {
            Colour(f, Theme.Bg);
            if (Theme.Skin != "system") Follow(f);
        }

        private static void Follow(Control c)
        {
            bool field = c is TextBoxBase || c is ListView || c is ListBox || c is ComboBox || c is UpDownBase;
            if (field && c.ForeColor == SystemColors.WindowText) Colour(c, Theme.Surface);
            c.ControlAdded += (s, e) => Follow(e.Control);
            foreach (Control child in c.Controls) Follow(child);
        }

        public static void StyleList(ListView v) { Colour(v, Theme.Surface); }
        public static void StyleMenu(MenuStrip m) { Colour(m, Theme.Bg); }
        public static void StyleStatus(StatusStrip s) { Colour(s, Theme.Bg); }

        /// <summary>Gives the pages already added the page colour (a TabPage otherwise draws white).</summary>
        public static void StyleTabs(TabControl t)
        {
            foreach (TabPage p in t.TabPages) Colour(p, Theme.Bg);
        }

        private static void Colour(Control c, Color back)
        {
            c.BackColor = back;
            c.ForeColor = Theme.Text;
        }

        // ---------- small helpers ----------

        /// <summary>Lets the window repaint during a long job on the UI thread.</summary>
        public static void Pump() { Application.DoEvents(); }

        public static void Beep() { System.Media.SystemSounds.Beep.Play(); }

        public static string FormatSize(long bytes) { return ByteUtil.DescribeBytes(bytes); }

        /// <summary>One line of input; null when cancelled.</summary>
        public static string Prompt(IWin32Window owner, string title, string label, string initial)
        {
            string value;
            return TextPrompt.Ask(owner, title, label, initial, out value) ? value : null;
        }

        /// <summary>Copies the tree, overwriting; returns the number of files copied.</summary>
        public static int CopyDirectory(string source, string destination) { return ModEditor.CopyTree(source, destination); }

        /// <summary>Sends a file or folder to the recycle bin (plainly deleted where there is none, as under Mono).</summary>
        public static bool MoveToRecycleBin(string path)
        {
            try
            {
                if (Directory.Exists(path)) FileSystem.DeleteDirectory(path, UIOption.OnlyErrorDialogs, RecycleOption.SendToRecycleBin);
                else FileSystem.DeleteFile(path, UIOption.OnlyErrorDialogs, RecycleOption.SendToRecycleBin);
                return true;
            }
            catch (Exception ex)
            {
                Logger.Error("recycle failed: " + path, ex);
                return false;
            }
        }

        /// <summary>Opens Explorer with the file or folder selected; a failure to start it is ignored.</summary>
        public static void Reveal(string path)
        {
            GameLauncher.Reveal(path);
        }

        /// <summary>Hands the address to the shell (the default browser).</summary>
        public static void OpenUrl(string url)
        {
            try { Process.Start(url); }
            catch { }
        }
    }
}
