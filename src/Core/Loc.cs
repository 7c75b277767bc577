/*
 * Keeps the registered language tables and the active language code. Language packs call Register,
 * the app calls Apply with the user's preference, and T resolves keys against the active table,
 * then English, then the key itself. Apply turns 'auto' into a code from the thread's UI culture,
 * uses English for unregistered codes, raises Changed only when the active code changes, and sets
 * the thread's UI culture to match.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;

namespace TortaNor.Core
{
    /// <summary>
    /// 多语言基础设施。语言包通过 <see cref="Register"/> 自注册一张字典。
    ///
    /// 回退顺序：当前语言 → 英文 → key 自身。
    /// </summary>
    internal static class Loc
    {
        /// <summary>偏好值：跟随系统。</summary>
        public const string Auto = "auto";
        /// <summary>回退语言。</summary>
        public const string Default = "en";

        /// <summary>当前生效的语言代码。</summary>
        public static string Current
        {
            get { return _current; }
        }

        /// <summary>已登记的语言；语言菜单按它生成。</summary>
        public static IList<LanguageInfo> Languages
        {
            get { return Langs; }
        }

        /// <summary>用户偏好（<see cref="Auto"/> 或具体语言代码）。</summary>
        public static string Preference
        {
            get { return _preference; }
        }

        /// <summary>语言切换时发生；窗体监听它并刷新文字。</summary>
        public static event EventHandler Changed;

        /// <summary>语言包由自身调用，把一张文案表挂到给定代码下。</summary>
        public static void Register(string code, string englishName, string nativeName, Dictionary<string, string> table)
        {
            // Tables is keyed case-insensitively, so registering a code again replaces its table;
            // Langs gets one entry appended per call, in call order.
            Tables[code] = table;
            Langs.Add(new LanguageInfo(code, englishName, nativeName));
        }

        /// <summary>
        /// 取一张已登记语言包的文案表；未登记时返回 null。
        /// </summary>
        internal static Dictionary<string, string> Table(string code)
        {
            Dictionary<string, string> t;
            return code != null && Tables.TryGetValue(code, out t) ? t : null;
        }

        /// <summary>
        /// 应用用户选择；未登记的语言落到英文。
        /// </summary>
        public static void Apply(string preference)
        {
            // A null or empty preference means Auto.
            _preference = string.IsNullOrEmpty(preference) ? Auto : preference;
            string want = _preference;
            if (string.Equals(want, Auto, StringComparison.OrdinalIgnoreCase))
            {
                want = DetectFromCulture(CurrentUiCulture());
            }
            // This covers both an unknown explicit code and a detected code with no pack: for
            // example, 'zh' detected with no 'zh' table gives 'en'.
            if (!Tables.ContainsKey(want)) want = Default;
            // _current is assigned before Changed fires, so handlers that call T see the new
            // language; exceptions from handlers are swallowed.
            if (!string.Equals(_current, want, StringComparison.OrdinalIgnoreCase))
            {
                _current = want;
                if (Changed != null) { try { Changed(null, EventArgs.Empty); } catch { } }
            }
            // Runs on every Apply, whether or not the code changed. Because it rewrites the
            // thread's UI culture, a later Apply(Auto) detects from the culture set here, not from
            // the one the thread started with.
            Try();
        }

        private static void Try()
        {
            try
            {
                // A code the runtime does not recognise as a culture throws; the catch leaves the
                // thread culture unchanged.
                CultureInfo culture = new CultureInfo(_current == Default ? Default : _current);
                Thread.CurrentThread.CurrentUICulture = culture;
            }
            catch { }
        }

        public static string CurrentUiCulture()
        {
            try { return Thread.CurrentThread.CurrentUICulture.Name; }
            catch { return ""; }
        }

        /// <summary>
        /// 把任意 culture name（"zh-CN"/"zh"/"en-US"/"en-GB"/…）归到最近的已登记语言;
        /// 落到英文回退。
        /// </summary>
        public static string DetectFromCulture(string cultureName)
        {
            if (string.IsNullOrEmpty(cultureName)) return Default;
            string n = cultureName.ToLowerInvariant();
            // Any Chinese culture maps to 'zh' before the registered list is checked, whether or
            // not a 'zh' pack exists.
            if (n.StartsWith("zh")) return "zh";
            for (int i = 0; i < Langs.Count; i++)
            {
                if (n == Langs[i].Code.ToLowerInvariant()) return Langs[i].Code;
                // A code matches exactly or as the prefix before '-', so 'en-GB' gives 'en'; the
                // code is returned in its registered casing.
                if (n.StartsWith(Langs[i].Code.ToLowerInvariant() + "-")) return Langs[i].Code;
            }
            return Default;
        }

        /// <summary>
        /// 按当前语言取 key 的文案；miss 回退英文，再 miss 返回 key 自身。
        /// 可选 <paramref name="args"/> 用于 <c>{0}</c>/<c>{1}</c> 占位。
        /// </summary>
        public static string T(string key, params object[] args)
        {
            if (string.IsNullOrEmpty(key)) return "";
            string s = Lookup(_current, key);
            // Each lookup misses when the language has no table or the key is absent.
            if (s == null) s = Lookup(Default, key);
            if (s == null) s = key;
            if (args != null && args.Length > 0)
            {
                // With args, placeholders are filled in, so '{0} files' with 3 gives '3 files'; a
                // malformed pattern leaves the text unformatted.
                try { s = string.Format(s, args); }
                catch { /* 主调传错占位时退回原文，绝不因格式化把 UI 弄垮 */ }
            }
            return s;
        }

        private static string Lookup(string code, string key)
        {
            Dictionary<string, string> t;
            if (code == null || !Tables.TryGetValue(code, out t)) return null;
            string v;
            return t.TryGetValue(key, out v) ? v : null;
        }

        public static string DisplayName(LanguageInfo info)
        {
            if (info == null) return "";
            return info.NativeName + " / " + info.EnglishName;
        }

        /// <summary>
        /// Language codes compare case-insensitively; key lookups inside a table use whatever
        /// comparer the pack's own dictionary has.
        /// </summary>
        private static readonly Dictionary<string, Dictionary<string, string>> Tables =
            new Dictionary<string, Dictionary<string, string>>(StringComparer.OrdinalIgnoreCase);
        private static readonly List<LanguageInfo> Langs = new List<LanguageInfo>();
        private static string _current = Default;
        private static string _preference = Auto;
    }

    public sealed class LanguageInfo
    {
        public string Code;
        public string EnglishName;
        public string NativeName;
        public LanguageInfo(string code, string englishName, string nativeName)
        {
            Code = code; EnglishName = englishName; NativeName = nativeName;
        }
    }
}
