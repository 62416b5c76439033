using System;
using System.Collections.Generic;

namespace DortaLor
{
    /// <summary>
    /// A logical resource package: one bank file (.lsb) in a "[PAK]_Name" folder of a module's
    /// content, and the resources loaded from it.
    /// </summary>
    public partial class ResourcePackage
    {
        public const string FolderPrefix = "[PAK]_";

        private readonly string m_Name;
        private readonly string m_File;
        private readonly List<Resource> m_Resources = new List<Resource>();
        private bool m_Dirty;

        public ResourcePackage(string name, string file)
        {
            m_Name = name;
            m_File = file;
        }

        public string GetName()
        {
            return m_Name;
        }

        /// <summary>
        /// The bank file the package is saved to.
        /// </summary>
        public string GetXMLFile()
        {
            return m_File;
        }

        public List<Resource> GetResources()
        {
            return m_Resources;
        }

        public bool Dirty
        {
            get { return m_Dirty; }
            set { m_Dirty = value; }
        }

        public override string ToString()
        {
            return m_Name;
        }
    }
}
