/*
 * Wraps a native material set resource with a read-only source path, no dependencies, a fixed type
 * ID, and icon 7 when valid. The extra-data class carries a list of GUID strings alongside import
 * data.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace DortaLor
{
    public class MaterialSetResourceExtraData : ImportResourceExtraData
    {
        /// <summary>
        /// Null until set; the setter replaces the list reference rather than copying entries.
        /// </summary>
        private List<string> m_GUIDs;

        public List<string> GUIDs
        {
            get { return m_GUIDs; }
            set { m_GUIDs = value; }
        }
    }

    public class MaterialSetResource : Resource
    {
        unsafe public MaterialSetResource(ResourceManager resourceManager, ls.MaterialSetResource* resource)
            : base((ls.Resource*)resource)
        {
        }

        [DisplayName("Source File")]
        [ReadOnly(true)]
        [Description("The resource source file path.")]
        public override string SourceFile
        {
            get { return base.SourceFile; }
            // The empty setter keeps the read-only source path unchanged.
            set { }
        }

        public override void ListDependencies(List<string> dependencies)
        {
        }

        [Description("The resource type ID.")]
        [DisplayName("Type ID")]
        public override string TypeId
        {
            get { return "MaterialSetResource"; }
        }

        [Browsable(false)]
        public override int ImageIndex
        {
            get { return Valid ? 7 : 0; }
        }
    }
}
