/*
 * Mutable record for one file: its relative and full paths, size, extension and three kind flags.
 */
using System.Windows.Forms;

namespace TortaNor.Core
{
    public sealed class ModFileEntry
    {
        public string RelativePath = "";
        public string FullPath = "";
        public long Size;
        public string Ext = "";
        public bool Text;
        public bool Image;
        public bool Model;
    }
}
