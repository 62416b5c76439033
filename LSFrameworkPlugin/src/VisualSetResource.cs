/*
 * Wraps a native visual set resource and exposes the last preview visual used, which is read and
 * written directly on the native resource and hidden from the property grid. The source path is
 * read-only, dependency and reference queries report nothing, and the icon is 14 when valid.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using AlnoTix;

namespace DortaLor
{
    public class VisualSetResource : Resource
    {
        unsafe public VisualSetResource(ResourceManager resourceManager, ls.VisualSetResource* resource)
            : base((ls.Resource*)resource)
        {
        }

        [Browsable(false)]
        unsafe public string LastUsedPreviewVisual
        {
            get
            {
                ls.VisualSetResource* resource = (ls.VisualSetResource*)GetResource();
                if (resource != null)
                {
                    // Returns null when there is no native resource, but a stored null comes back
                    // as an empty string: setting null and then reading gives "".
                    return new string(NativeMethods.GetCString(NativeMethods.GetLastUsedPreviewVisual(resource)));
                }
                return null;
            }
            set
            {
                // Without a native resource there is nowhere to keep it.
                ls.VisualSetResource* resource = (ls.VisualSetResource*)GetResource();
                if (resource != null)
                {
                    // Writes into the native string in place, through the pointer returned by
                    // GetLastUsedPreviewVisual.
                    NativeMethods.GetLastUsedPreviewVisual(resource)->assign(value ?? string.Empty);
                }
            }
        }

        [Description("The resource source file path.")]
        [ReadOnly(true)]
        [DisplayName("Source File")]
        public override string SourceFile
        {
            get { return base.SourceFile; }
            set { }
        }

        public override void ListDependencies(List<string> dependencies)
        {
        }

        public override void FindResourceReferences(IResource resource, ref List<IReference> references)
        {
        }

        [Description("The resource type ID.")]
        [DisplayName("Type ID")]
        public override string TypeId
        {
            get { return "VisualSetResource"; }
        }

        [Browsable(false)]
        public override int ImageIndex
        {
            get { return Valid ? 14 : 0; }
        }
    }
}
