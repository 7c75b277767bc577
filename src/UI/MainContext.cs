/*
 * Holds the state the main window's pages share: settings, game directory, profile, selected mod,
 * game info and mode flags. It also raises the events pages subscribe to for refreshing. ModDir
 * derives the selected mod's folder from the game directory through the game's profile. The notify
 * methods log handler exceptions instead of passing them to the caller, and Status forwards text
 * to the status-bar delegate while swallowing its exceptions.
 */
using System;
using System.IO;
using TortaNor.Core;

namespace TortaNor.UI
{
    /// <summary>主窗口共享状态：游戏目录、档案、当前 profile 与复制模式。按钮靠它拿到全局上下文。</summary>
    internal sealed class MainContext
    {
        public Settings Settings;
        public string GameDir = "";
        public string ProfileName = "";
        /// <summary>当前选中的 mod 名；模型/贴图功能操作这个 mod。</summary>
        public string SelectedModName = "";
        public GameInfo Game;
        public bool CopyMode;
        public bool DevMode;

        public event EventHandler Changed;          // 游戏目录/档案变化
        public event EventHandler ModListChanged;   // mod 列表变化 -> 各页刷新 mod 下拉

        /// <summary>
        /// For example, a GameDir of C:\Game gives C:\Game\mods. An unset GameDir gives an empty
        /// string.
        /// </summary>
        public string ModsRoot { get { return string.IsNullOrEmpty(GameDir) ? "" : Path.Combine(GameDir, "mods"); } }
        public string ModDir
        {
            get
            {
                // Empty when either the game directory or the mod name is unset. Pages such as
                // IncPage treat an empty ModDir as no mod selected.
                if (string.IsNullOrEmpty(GameDir) || string.IsNullOrEmpty(SelectedModName)) return "";
                return GameProfile.For(Game).FindModDirectory(GameDir, SelectedModName);
            }
        }
        /// <summary>
        /// Unlike ModsRoot, this also checks that the directory exists on disk.
        /// </summary>
        public bool HasGame { get { return !string.IsNullOrEmpty(GameDir) && Directory.Exists(GameDir); } }

        public void NotifyChanged()
        {
            // An exception from one handler stops the handlers after it in the invocation list. It
            // is only logged.
            if (Changed != null)
                try { Changed(this, EventArgs.Empty); } catch (Exception ex) { Logger.Error("page refresh failed", ex); }
        }

        public void NotifyModListChanged()
        {
            if (ModListChanged != null)
                try { ModListChanged(this, EventArgs.Empty); } catch (Exception ex) { Logger.Error("mod list refresh failed", ex); }
        }

        /// <summary>状态栏消息落点。</summary>
        public Action<string> StatusSink;
        public Action ToggleSidePanel;
        public void Status(string text)
        {
            if (StatusSink != null) { try { StatusSink(text); } catch { /* 写状态栏不能掀掉调用方 */ } }
        }
    }
}
