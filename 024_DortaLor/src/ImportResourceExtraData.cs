using System.ComponentModel;

namespace DortaLor
{
    /// <summary>
    /// Options shown in the import wizard's grid and handed to the resource manager's add calls.
    /// </summary>
    public class ImportResourceExtraData
    {
        private bool m_Localized;

        [Description("Whether the resource is placed in the localized data of the module.")]
        public bool Localized
        {
            get { return m_Localized; }
            set { m_Localized = value; }
        }
    }

    /// <summary>
    /// Import data naming the materials a new material set holds.
    /// </summary>
    public class MaterialSetResourceExtraData : ImportResourceExtraData
    {
        private System.Collections.Generic.List<string> m_GUIDs = new System.Collections.Generic.List<string>();

        [Browsable(false)]
        public System.Collections.Generic.List<string> GUIDs
        {
            get { return m_GUIDs; }
            set { m_GUIDs = value; }
        }
    }
}
