/*
 * Shows a ModPreflight report for a mod folder together with a summary of the game's own log, and
 * lets the user repair the fixable issues and re-check. ProgressDialog runs a delegate on a
 * background thread behind a modal marquee with an elapsed-seconds counter, then returns the
 * delegate's result or rethrows its exception on the caller's thread. Repair ties the two
 * together: after a confirmation it runs ModPreflight.Repair and then ModPreflight.Check inside
 * ProgressDialog.Run, and re-renders with the fresh report and a footer. Repaired tells the caller
 * whether the last repair run fixed anything.
 */
using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using TortaNor.Core;

namespace TortaNor.UI
{
    internal sealed class PreflightForm : Form
    {
        private readonly TextBox _text;
        private readonly Button _bRepair, _bCopy, _bClose;
        /// <summary>
        /// _baseTitle is the localized title, reused as the caption of every message box.
        /// </summary>
        private readonly string _modDir, _gameDir, _baseTitle;
        /// <summary>
        /// Written on the worker thread during Repair; each run overwrites it with whether that run
        /// fixed at least one issue.
        /// </summary>
        private bool _repaired;

        public bool Repaired { get { return _repaired; } }

        public PreflightForm(string modDir, string gameDir, ModPreflight.Report report)
        {
            // Null paths become empty strings, so Compose and the Length checks never see null.
            _modDir = modDir ?? ""; _gameDir = gameDir ?? "";
            Font = UiKit.UiFont;
            UiKit.StyleForm(this);
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(720, 480);
            MinimumSize = new Size(520, 360);
            ShowInTaskbar = false;
            MinimizeBox = false;
            _baseTitle = Loc.T("dlg.preflightTitle");
            Text = _baseTitle;

            _text = new TextBox();
            _text.Multiline = true;
            _text.ReadOnly = true;
            _text.ScrollBars = ScrollBars.Both;
            _text.WordWrap = false;
            _text.Dock = DockStyle.Fill;
            _text.BackColor = Theme.Surface;
            _text.ForeColor = Theme.Text;
            // A fixed-width font keeps the padded label columns of the header aligned.
            _text.Font = new Font("Consolas", 9f, FontStyle.Regular, GraphicsUnit.Point);

            var bar = new FlowLayoutPanel();
            bar.Dock = DockStyle.Bottom;
            bar.Height = 44;
            bar.Padding = new Padding(8, 8, 8, 6);
            bar.FlowDirection = FlowDirection.RightToLeft;
            _bClose = UiKit.Button(Loc.T("btn.close")); _bClose.Size = new Size(92, 26);
            _bClose.Click += delegate { Close(); };
            _bCopy = UiKit.Button(Loc.T("btn.copyAll")); _bCopy.Size = new Size(120, 26);
            _bCopy.Click += delegate { Copy(); };
            _bRepair = UiKit.Button(Loc.T("preflight.repair")); _bRepair.Size = new Size(170, 26);
            _bRepair.Font = new Font(UiKit.UiFont, FontStyle.Bold);
            // Render disables this button when the report is null or has no fixable issue, so
            // Repair only dereferences report.Issues when it has something to fix.
            _bRepair.Click += delegate { Repair(report); };
            // RightToLeft puts Close rightmost, then Copy, with Repair leftmost.
            bar.Controls.Add(_bClose);
            bar.Controls.Add(_bCopy);
            bar.Controls.Add(_bRepair);
            Controls.Add(_text);
            Controls.Add(bar);
            // Enter and Escape both close the form; Repair is never the default, so repairing
            // always takes an explicit click.
            AcceptButton = _bClose;
            CancelButton = _bClose;

            Render(report, "");
            // Once the form is visible, the caret moves to the start and scrolls so the top of the
            // report shows; any failure here is ignored.
            Shown += delegate { try { _text.SelectionStart = 0; _text.SelectionLength = 0; _text.ScrollToCaret(); } catch { } };
        }

        private void Render(ModPreflight.Report report, string footer)
        {
            // The footer is added after a blank line, and only when it is non-empty.
            _text.Text = Compose(report) + (footer.Length > 0 ? "\r\n\r\n" + footer : "");
            _text.SelectionStart = 0; _text.SelectionLength = 0;
            int fixable = 0;
            if (report != null)
                for (int i = 0; i < report.Issues.Count; i++) if (report.Issues[i].Fixable) fixable++;
            // The Repair button is enabled exactly when at least one issue is Fixable.
            _bRepair.Enabled = fixable > 0;
        }

        private string Compose(ModPreflight.Report report)
        {
            StringBuilder sb = new StringBuilder();
            // The literal spaces after each label pad the colons toward a shared column in the
            // monospace box.
            sb.Append(Loc.T("preflight.mod")).Append("    : ").Append(_modDir).Append("\r\n");
            sb.Append(Loc.T("preflight.game")).Append("   : ").Append(_gameDir.Length > 0 ? _gameDir : "—").Append("\r\n");
            // A null report shows only the mod and game lines, with no scan count and no game log.
            if (report == null) return sb.ToString();
            sb.Append(Loc.T("preflight.scanned")).Append(" : ").Append(report.FilesScanned).Append("\r\n\r\n");
            string body = ModPreflight.ToText(report);
            // With no issues, the output is the localized "clean" line plus any non-blank ToText
            // body, then the game log.
            if (report.Issues.Count == 0)
            {
                sb.Append(Loc.T("preflight.clean"));
                if (body.Trim().Length > 0) sb.Append("\r\n").Append(body.Trim());
                AppendGameLog(sb);
                return sb.ToString();
            }
            int fixable = 0;
            for (int i = 0; i < report.Issues.Count; i++) if (report.Issues[i].Fixable) fixable++;
            sb.Append(body.Trim()).Append("\r\n\r\n");
            // The message receives the total and the fixable count; for example, 5 issues of which
            // 2 are fixable pass (5, 2).
            sb.Append(Loc.T("preflight.found", report.Issues.Count, fixable));
            AppendGameLog(sb);
            return sb.ToString();
        }

        // The game's own log: rejected MODs and recorded crashes.
        private void AppendGameLog(StringBuilder sb)
        {
            GameLogProbe.Entry e = null;
            // Any exception from the probe is swallowed, and a null entry omits the whole section.
            try { e = GameLogProbe.ForGameDir(_gameDir); } catch { }
            if (e == null) return;
            sb.Append("\r\n\r\n").Append(Loc.T("sysinfo.gamelog")).Append("\r\n");
            GameInfo gi = GameLogProbe.MatchGame(e);
            // A recognised game prints its year and localized name; otherwise the raw product,
            // version and edition print when a product is present; otherwise no line is written.
            if (gi != null) sb.Append("  ").Append(gi.Year).Append("  ").Append(gi.LocalizedName).Append("\r\n");
            else if (e.Product.Length > 0) sb.Append("  ").Append(e.Product).Append("  v").Append(e.Version).Append("  ").Append(e.Edition).Append("\r\n");
            if (e.ExePath.Length > 0) sb.Append("  exe      : ").Append(e.ExePath).Append("\r\n");
            sb.Append("  written  : ").Append(e.Written.ToString("yyyy-MM-dd HH:mm:ss")).Append("\r\n");
            // The mod count is printed only when it is not negative.
            if (e.AvailableMods >= 0) sb.Append("  mods     : 扫到 ").Append(e.AvailableMods).Append(" 个\r\n");
            int i, n = e.Mods.Count;
            // At most 8 mod lines and 4 exception lines are listed; a log with 20 rejected mods
            // shows its first 8.
            for (i = 0; i < n && i < 8; i++)
            {
                GameLogProbe.ModLine m = e.Mods[i];
                sb.Append("  MOD      : ").Append(m.Name);
                string why = GameLogProbe.Explain(m);
                if (why.Length > 0) sb.Append("  —  ").Append(why);
                sb.Append("\r\n");
            }
            for (i = 0; i < e.Exceptions.Count && i < 4; i++)
                sb.Append("  ! ").Append(e.Exceptions[i]).Append("\r\n");
            // A placeholder line is added when the log holds neither rejected mods nor exceptions.
            if (e.Mods.Count == 0 && e.Exceptions.Count == 0)
                sb.Append("  （这一份日志里没有 MOD 被拒绝、也没有崩溃记录）");
        }

        private void Repair(ModPreflight.Report report)
        {
            int fixable = 0;
            for (int i = 0; i < report.Issues.Count; i++) if (report.Issues[i].Fixable) fixable++;
            // The count is recomputed here, so a click with nothing fixable does nothing.
            if (fixable == 0) return;

            // Button2 (No) is the default, so pressing Enter does not start a repair.
            DialogResult dr = MessageBox.Show(this,
                Loc.T("preflight.repairConfirm", fixable),
                _baseTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
            if (dr != DialogResult.Yes) return;

            // Both actions stay disabled while the work runs; Copy comes back afterwards, and
            // Repair comes back either through the failure path or through Render's fixable count.
            _bRepair.Enabled = false; _bCopy.Enabled = false;
            ModPreflight.Report after = null;
            try
            {
                // The delegate runs on ProgressDialog's worker thread; Message posts its text to
                // the UI thread, and _repaired and after are read only after Run returns, which
                // happens after the dialog has closed.
                ProgressDialog.Run(this, _baseTitle, false, delegate(ProgressDialog pd)
                {
                    pd.Message = Loc.T("preflight.running");
                    int left;
                    int fixed_ = ModPreflight.Repair(_modDir, report, out left);
                    pd.Message = Loc.T("preflight.scanned") + "…";
                    _repaired = fixed_ > 0;
                    // The same mod and game folders are re-scanned, so the redisplay shows what
                    // remains.
                    after = ModPreflight.Check(_modDir, _gameDir);
                });
            }
            catch (Exception ex) { Logger.Error("preflight repair failed", ex); after = null; }
            _bCopy.Enabled = true;
            // after stays null when Run threw (the exception is logged above), so the original
            // report is redrawn with a failure footer and Repair is re-enabled.
            if (after == null) { Render(report, Loc.T("preflight.repairFailed")); _bRepair.Enabled = true; return; }
            // For example, 3 remaining issues produce the "remaining" message with 3; zero
            // produces allFixed.
            string footer = after.Issues.Count == 0
                ? Loc.T("preflight.allFixed")
                : Loc.T("preflight.remaining", after.Issues.Count);
            Render(after, footer);
        }

        private void Copy()
        {
            // Any clipboard exception is shown as a warning instead of propagating.
            try { Clipboard.SetText(_text.Text); MessageBox.Show(this, Loc.T("msg.copyDone"), _baseTitle, MessageBoxButtons.OK, MessageBoxIcon.Information); }
            catch (Exception ex) { MessageBox.Show(this, ex.Message, _baseTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning); }
        }
    }

    // Modal, indeterminate, cancellable progress dialog.
    internal sealed class ProgressDialog : Form
    {
        private readonly Label _text;
        private readonly Label _elapsedLabel;
        private readonly ProgressBar _bar;
        private readonly Button _cancel;
        private readonly Timer _tick;
        private readonly System.Diagnostics.Stopwatch _clock = new System.Diagnostics.Stopwatch();
        /// <summary>
        /// Volatile because Finish writes it on the worker thread, while the timer and
        /// OnFormClosing read it on the UI thread.
        /// </summary>
        private volatile bool _finished;
        /// <summary>
        /// The cancel button only sets this flag; the work delegate has to poll CancelRequested
        /// itself, since nothing here stops the worker.
        /// </summary>
        private bool _cancelRequested;

        private ProgressDialog(string title, bool cancellable)
        {
            // The stopwatch starts at construction, so the elapsed time includes the setup before
            // Shown.
            _clock.Start();
            SuspendLayout();
            Text = title;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false; MinimizeBox = false; ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(392, 96);
            Font = UiKit.UiFont;
            BackColor = Theme.Bg;
            ForeColor = Theme.Text;

            _text = new Label();
            _text.AutoSize = false;
            _text.Location = new Point(14, 14);
            _text.Size = new Size(364, 20);
            _text.Text = "";

            _bar = new ProgressBar();
            _bar.Style = ProgressBarStyle.Marquee;
            _bar.MarqueeAnimationSpeed = 30;
            _bar.Location = new Point(14, 40);
            _bar.Size = new Size(364, 14);

            _elapsedLabel = new Label();
            _elapsedLabel.AutoSize = false;
            _elapsedLabel.Location = new Point(14, 62);
            _elapsedLabel.Size = new Size(180, 18);
            _elapsedLabel.ForeColor = Theme.Muted;
            _elapsedLabel.Text = "0.0 s";

            _cancel = UiKit.Button(Loc.T("btn.cancel"));
            // DialogResult.None keeps a click from closing the modal dialog.
            _cancel.DialogResult = DialogResult.None;
            _cancel.Enabled = cancellable;
            _cancel.Visible = cancellable;          // an uncancellable spinner shows no dead button
            _cancel.Size = new Size(88, 26);
            _cancel.Location = new Point(290, 58);
            // A single use: the button disables itself and switches its text to "cancelling".
            _cancel.Click += delegate
            {
                _cancelRequested = true;
                _cancel.Enabled = false;
                _cancel.Text = Loc.T("busy.cancelling");
            };

            Controls.Add(_text);
            Controls.Add(_bar);
            Controls.Add(_elapsedLabel);
            Controls.Add(_cancel);

            _tick = new Timer();
            // A 100 ms tick matches the tenth-of-a-second display; for example, 1234 ms shows "1.2
            // s".
            _tick.Interval = 100;
            _tick.Tick += delegate
            {
                // Updates stop once the work has finished.
                if (_finished) return;
                _elapsedLabel.Text = (_clock.ElapsedMilliseconds / 1000.0).ToString("0.0") + " s";
            };
            ResumeLayout(true);
        }

        public string Message
        {
            set
            {
                // A null message is ignored, and the previous text stays.
                if (value == null) return;
                // Once the handle exists, the text is posted with BeginInvoke without waiting; if
                // there is no handle yet or posting throws, the label is set directly.
                if (IsHandleCreated)
                {
                    try { BeginInvoke(new MethodInvoker(delegate { _text.Text = value; })); return; }
                    catch { }
                }
                _text.Text = value;
            }
        }

        public bool CancelRequested { get { return _cancelRequested; } }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // The work is still running; the close button must not close the dialog.
            if (!_finished && e.CloseReason == CloseReason.UserClosing) { e.Cancel = true; return; }
            base.OnFormClosing(e);
        }

        private void Finish()
        {
            // Set before closing, so OnFormClosing lets the close through and the timer stops
            // updating.
            _finished = true;
            try
            {
                // Finish runs on the worker thread, so Close is posted to the UI thread; the
                // direct Close is only a fallback when there is no handle or posting throws.
                if (IsHandleCreated && !IsDisposed) { BeginInvoke(new MethodInvoker(Close)); return; }
            }
            catch { }
            Close();
        }

        /// <summary>
        /// Blocks the caller in a modal loop while work runs on a background thread, then returns
        /// work's value or rethrows whatever it threw.
        /// </summary>
        public static T Run<T>(IWin32Window owner, string title, bool cancellable, Func<ProgressDialog, T> work)
        {
            var dlg = new ProgressDialog(title, cancellable);
            T result = default(T);
            Exception error = null;
            var worker = new System.Threading.Thread(delegate()
            {
                try { result = work(dlg); }
                catch (Exception ex) { error = ex; }
                finally { dlg.Finish(); }
            });
            // A background thread does not keep the process alive if the application exits while
            // it is running.
            worker.IsBackground = true;
            // The worker starts only after the dialog is shown, so the handle exists when Finish
            // posts Close.
            dlg.Shown += delegate { dlg._tick.Start(); worker.Start(); };
            // ShowDialog pumps messages until the Close posted by Finish arrives.
            try { dlg.ShowDialog(owner); }
            finally { try { dlg._tick.Stop(); dlg._tick.Dispose(); dlg.Dispose(); } catch { } }
            // The worker's exception is rethrown on the caller's thread; `throw error` restarts
            // its stack trace here.
            if (error != null) throw error;
            return result;
        }

        public static void Run(IWin32Window owner, string title, bool cancellable, Action<ProgressDialog> work)
        {
            // The Action overload wraps work in a Func that returns null and discards the result.
            Run<object>(owner, title, cancellable, delegate(ProgressDialog d) { work(d); return null; });
        }
    }
}
