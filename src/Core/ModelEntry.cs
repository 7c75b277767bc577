using System;

namespace TortaNor.Core
{
    /// <summary>
    /// One model row: a .def file under resource\entity with its sibling .mdl,
    /// as ModIndex and ModelTools.ListModels fill it.
    /// </summary>
    public sealed class ModelEntry
    {
        public string Name = "";
        public string DefPath = "";
        public string MdlPath = "";       // "" when there is no sibling .mdl
        public string Folder = "";
        public string Relative = "";      // path relative to the entity root
        public string Category = "";
        public string Group = "";         // folder above the model folder
        public bool IsTank;
        public long Size;                 // .def + .mdl bytes
        public DateTime Modified;
        public DateTime Created;

        private string _type;

        /// <summary>Vehicle type read from the .def on first use (ModelTools.DetectType).</summary>
        public string Type
        {
            get
            {
                if (_type == null) _type = ModelTools.DetectType(DefPath);
                return _type;
            }
        }

        /// <summary>Primary list order: models under an entity folder come first.</summary>
        public int SortKey { get { return IsTank ? 0 : 1; } }
    }
}
