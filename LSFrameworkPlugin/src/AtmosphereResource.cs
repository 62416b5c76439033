/*
 * Wraps a native atmosphere resource with a read-only source file path, a fixed type ID, and icon
 * 3 when valid.
 */
using System;
using System.ComponentModel;

namespace DortaLor
{
    public class AtmosphereResource : Resource
    {
        /// <summary>
        /// The resource manager argument is not used; only the native pointer goes to the base.
        /// </summary>
        unsafe public AtmosphereResource(ResourceManager resourceManager, ls.AtmosphereResource* resource)
            : base((ls.Resource*)resource)
        {
        }

        [DisplayName("Source File")]
        [Description("The resource source file path.")]
        [ReadOnly(true)]
        public override string SourceFile
        {
            get { return base.SourceFile; }
            // Assignments are ignored, which matches the ReadOnly attribute.
            set { }
        }

        [DisplayName("Type ID")]
        [Description("The resource type ID.")]
        public override string TypeId
        {
            get { return "AtmosphereResource"; }
        }

        [Browsable(false)]
        public override int ImageIndex
        {
            get { return Valid ? 3 : 0; }
        }
    }
}
