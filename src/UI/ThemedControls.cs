/*
 * Draws menus, status bars, combo boxes and tab headers in the Theme colours when the skin is not
 * "system", and leaves the Windows drawing alone when it is. Each class checks Theme.Skin once,
 * when it is constructed. After that, the renderer's table and the tab headers read the colours at
 * paint time, while the combo box copies them once.
 */
using System.Drawing;
using System.Windows.Forms;

namespace TortaNor.UI
{
    // The controls whose own drawing ignores BackColor/ForeColor. Under the "system" skin each
    // keeps the Windows look; the other skins draw with the Theme colours.

    /// <summary>Menus, context menus and the status bar (installed as ToolStripManager.Renderer).</summary>
    internal sealed class ThemeRenderer : ToolStripProfessionalRenderer
    {
        /// <summary>
        /// The table is fixed here, so switching to or from "system" needs a new renderer
        /// installed.
        /// </summary>
        public ThemeRenderer() : base(Theme.Skin == "system" ? new ProfessionalColorTable() : new SkinColors()) { }

        protected override void OnRenderItemText(ToolStripItemTextRenderEventArgs e)
        {
            // Set before the base call, which draws with e.TextColor; disabled items take Muted.
            if (Theme.Skin != "system") e.TextColor = e.Item.Enabled ? Theme.Text : Theme.Muted;
            base.OnRenderItemText(e);
        }

        protected override void OnRenderArrow(ToolStripArrowRenderEventArgs e)
        {
            if (Theme.Skin != "system") e.ArrowColor = Theme.Text;
            base.OnRenderArrow(e);
        }

        /// <summary>
        /// Each gradient's two ends share one colour, so strips paint flat in Bg, drop-downs and
        /// their image margin in Surface, and hovered items and check backgrounds in Accent.
        /// </summary>
        private sealed class SkinColors : ProfessionalColorTable
        {
            public override Color MenuStripGradientBegin { get { return Theme.Bg; } }
            public override Color MenuStripGradientEnd { get { return Theme.Bg; } }
            public override Color StatusStripGradientBegin { get { return Theme.Bg; } }
            public override Color StatusStripGradientEnd { get { return Theme.Bg; } }
            public override Color ToolStripDropDownBackground { get { return Theme.Surface; } }
            public override Color ImageMarginGradientBegin { get { return Theme.Surface; } }
            public override Color ImageMarginGradientMiddle { get { return Theme.Surface; } }
            public override Color ImageMarginGradientEnd { get { return Theme.Surface; } }
            public override Color MenuBorder { get { return Theme.Muted; } }
            public override Color MenuItemBorder { get { return Theme.Accent; } }
            public override Color MenuItemSelected { get { return Theme.Accent; } }
            public override Color MenuItemSelectedGradientBegin { get { return Theme.Accent; } }
            public override Color MenuItemSelectedGradientEnd { get { return Theme.Accent; } }
            public override Color MenuItemPressedGradientBegin { get { return Theme.Surface; } }
            public override Color MenuItemPressedGradientMiddle { get { return Theme.Surface; } }
            public override Color MenuItemPressedGradientEnd { get { return Theme.Surface; } }
            public override Color CheckBackground { get { return Theme.Accent; } }
            public override Color CheckSelectedBackground { get { return Theme.Accent; } }
            public override Color SeparatorDark { get { return Theme.Muted; } }
            public override Color SeparatorLight { get { return Theme.Surface; } }
        }
    }

    /// <summary>A combo box in the field colours (flat, so Windows does not paint it light).</summary>
    internal sealed class ThemedComboBox : ComboBox
    {
        public ThemedComboBox()
        {
            // The colours are copied once here, so a later Theme.Apply does not reach this box.
            if (Theme.Skin == "system") return;
            FlatStyle = FlatStyle.Flat;
            BackColor = Theme.Surface;
            ForeColor = Theme.Text;
        }
    }

    /// <summary>A tab control whose headers are drawn in the page colours, the selected one in the accent.</summary>
    internal sealed class ThemedTabControl : TabControl
    {
        public ThemedTabControl()
        {
            // OnDrawItem is only called for owner-drawn tabs, so under "system" Windows draws the
            // headers.
            if (Theme.Skin != "system") DrawMode = TabDrawMode.OwnerDrawFixed;
        }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            // Example: with three tabs and SelectedIndex 1, the middle header is filled with
            // Accent and the other two with Bg.
            using (var back = new SolidBrush(e.Index == SelectedIndex ? Theme.Accent : Theme.Bg))
                e.Graphics.FillRectangle(back, e.Bounds);
            // NoPrefix shows an ampersand in the tab text as written, not as a mnemonic underline.
            TextRenderer.DrawText(e.Graphics, TabPages[e.Index].Text, Font, e.Bounds, Theme.Text,
                TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.NoPrefix);
            // Runs after the fill and the text, so any DrawItem handlers draw over them.
            base.OnDrawItem(e);
        }
    }
}
