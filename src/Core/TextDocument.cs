using System.IO;
using System.Text;

namespace TortaNor.Core
{
    /// <summary>
    /// Lightweight text document wrapper that preserves encoding and preamble.
    /// </summary>
    public sealed class TextDocument
    {
        public bool Exists;
        public bool IsBinary;
        public long OriginalSize;
        public string Path = "";
        public Encoding Encoding = ByteUtil.Ansi;
        public byte[] Preamble = new byte[0];
        public string EncodingName = "ANSI";
        public string Text = "";
    }
}
