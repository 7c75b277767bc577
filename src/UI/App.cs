/*
 * Starts the Windows Forms UI: sets rendering defaults, applies the theme, font and tool strip
 * renderer, then runs MainForm until it closes and returns 0.
 */
using System.Windows.Forms;
using TortaNor.Core;

namespace TortaNor.UI
{
    /// <summary>启动期：设置 Application 样式并跑主窗口。</summary>
    internal static class App
    {
        public static int Run(Settings settings)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // A null settings object falls back to the "system" theme and leaves the default font.
            Theme.Apply(settings == null ? "system" : settings.Theme);
            if (settings != null)
            {
                UiKit.ApplyFont(settings.FontFamily, settings.FontSize);
            }
            // 主题没进菜单/工具栏就像没换——所以在建窗口之前把渲染器挂上去。
            ToolStripManager.Renderer = new ThemeRenderer();
            BootTrace.Mark("主题与字体");
            Application.Run(new MainForm(settings));
            return 0;
        }
    }
}
