using System;

namespace TortaNor.Core
{
    /// <summary>
    /// Sample text helpers: line endings are normalised per file, since LF and CRLF files are
    /// mixed, and a sample category is picked from a file's path.
    /// </summary>
    internal static class StuffSample
    {
        internal static string Normalize(string body, bool crlf)
        {
            if (string.IsNullOrEmpty(body)) return "";

            string text = body.Replace("\r\n", "\n");
            // One trailing newline wherever the text came from, so a blank gap does not grow
            // on every load–save round trip.
            text = text.TrimEnd('\n', '\r', ' ', '\t');
            if (text.Length == 0) return "";

            if (crlf) text = text.Replace("\n", "\r\n");
            return text + (crlf ? "\r\n" : "\n");
        }

        internal static bool HostUsesCrlf(string text)
        {
            return !string.IsNullOrEmpty(text) && text.IndexOf("\r\n", StringComparison.Ordinal) >= 0;
        }

        internal static string CategoryForPath(string path)
        {
            if (string.IsNullOrEmpty(path)) return "gun";

            string lower = path.Replace('\\', '/').ToLowerInvariant();

            // The folder right under stuff/ names the category; otherwise a known folder name
            // anywhere in the path does, and "gun" is the fallback.
            int at = lower.IndexOf("/stuff/");
            if (at >= 0)
            {
                string rest = lower.Substring(at + "/Stuff/".Length);
                int slash = rest.IndexOf('/');
                string seg = slash > 0 ? rest.Substring(0, slash) : "";
                if (seg.Length > 0) return seg;
            }

            string[] known = new string[] { "gun", "mgun", "shell", "rocket", "ammo", "bullet" };
            for (int i = 0; i < known.Length; i++)
                if (lower.IndexOf("/" + known[i] + "/", StringComparison.Ordinal) >= 0) return known[i];

            return "gun";
        }
    }
}
