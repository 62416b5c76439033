/*
 * Wraps a native mesh proxy resource that reports no dependencies and no references, shows a
 * read-only source path, and uses icon 8 when valid.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using AlnoTix;

namespace DortaLor
{
    public class MeshProxyResource : Resource
    {
        /// <summary>
        /// The resource manager argument is not used.
        /// </summary>
        unsafe public MeshProxyResource(ResourceManager resourceManager, ls.MeshProxyResource* resource)
            : base((ls.Resource*)resource)
        {
        }

        [DisplayName("Source File")]
        [ReadOnly(true)]
        [Description("The resource source file path.")]
        public override string SourceFile
        {
            get { return base.SourceFile; }
            set { }
        }

        public override void ListDependencies(List<string> dependencies)
        {
        }

        /// <summary>
        /// Returns without touching the list, so this resource never appears in reference searches.
        /// </summary>
        public override void FindResourceReferences(IResource resource, ref List<IReference> references)
        {
        }

        [DisplayName("Type ID")]
        [Description("The resource type ID.")]
        public override string TypeId
        {
            get { return "MeshProxyResource"; }
        }

        [Browsable(false)]
        public override int ImageIndex
        {
            get { return Valid ? 8 : 0; }
        }
    }
}
