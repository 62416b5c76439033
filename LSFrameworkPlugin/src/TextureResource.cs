/*
 * Wraps a native texture resource for the property grid. The key name and the cube and virtual
 * type checks are read by stepping back 4 bytes from the shared resource pointer to the native
 * texture object. Streaming is the one editable native property here. Its setter writes the flag
 * to the texture and to the resource manager's indexed entry, then marks the package dirty and
 * saves at once. Clone and the icon index follow the same pattern as the other resource wrappers.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Security.Permissions;
using AlnoTix;
using VisualHint.SmartPropertyGrid;
using System.Windows.Forms;

namespace DortaLor
{
    public class TextureResource : Resource
    {
        public TextureResource(TextureResource other)
            : base(other)
        {
        }

        /// <summary>
        /// A null native pointer stays null, so the base marks the wrapper invalid.
        /// </summary>
        public unsafe TextureResource(ResourceManager resourceManager, ls.TextureResource* resource)
            : base(resource != null ? &resource->Resource : null)
        {
        }

        public string TextureName
        {
            get
            {
                unsafe
                {
                    // Moves back 4 bytes from the embedded resource part to the start of the
                    // native texture object.
                    ls.TextureResource* returnValue = ((ls.TextureResource*)((m_Resource != null ? (byte*)m_Resource - 4 : null)));
                    return new string(ls_sr.ls.TextureResourceManaged.GetUKeyname(returnValue));
                }
            }
        }

        public bool IsCube
        {
            get
            {
                unsafe
                {
                    ls.TextureResource* returnValue = ((ls.TextureResource*)((m_Resource != null ? (byte*)m_Resource - 4 : null)));
                    // The native type code is compared as int against the CubeMap member of the
                    // engine enum.
                    return ((int)ls_sr.ls.TextureResourceManaged.getIs(returnValue) == ((int)ls.TextureResource.ETextureResource_Type.CubeMap));
                }
            }
        }

        public bool IsVirtual
        {
            get
            {
                unsafe
                {
                    ls.TextureResource* returnValue = ((ls.TextureResource*)((m_Resource != null ? (byte*)m_Resource - 4 : null)));
                    // Both checks compare the same single type code, so IsCube and IsVirtual are
                    // never true together.
                    return ((int)ls_sr.ls.TextureResourceManaged.getIs(returnValue) == ((int)ls.TextureResource.ETextureResource_Type.VirtualTexture2D));
                }
            }
        }

        /// <summary>
        /// These attributes show the flag as a checkbox in the property grid.
        /// </summary>
        [PropertyFeel("checkbox")]
        [PropertyLook(typeof(PropertyCheckboxLook))]
        public bool Streaming
        {
            get
            {
                unsafe
                {
                    ls.TextureResource* returnValue = ((ls.TextureResource*)((m_Resource != null ? (byte*)m_Resource - 4 : null)));
                    return ls_sr.ls.TextureResourceManaged.Streaming(returnValue);
                }
            }
            set
            {
                unsafe
                {
                    ls.TextureResource* res = ((ls.TextureResource*)((m_Resource != null ? (byte*)m_Resource - 4 : null)));
                    // Streaming is set both on the resource object and on the manager's entry
                    // found by key name. The entry is updated only when the name resolves to a
                    // real index, and -1 means no entry.
                    ls_sr.ls.TextureResourceManaged.setStreaming(res, value);

                    ls.ResourceManager* manager = ResourceManager.Instance.GetManager();
                    // The manager entry is looked up by the key name of this texture's own
                    // resource part.
                    int index = ls_sr.ls.ResourceManagerManaged.GetResourceIndex(manager, ls_sr.ls.ResourceManaged.getUKeyname(&res->Resource));
                    if (index != -1)
                    {
                        ls_sr.ls.ResourceManagerManaged.SetResourceStreaming(manager, index, value);
                    }

                    // Marks the owning package dirty, then saves immediately, so every checkbox
                    // toggle writes to disk.
                    Dirty = true;

                    ResourceManager.Instance.Save();
                }
            }
        }

        /// <summary>
        /// Only the getter is overridden, so assignments still go through the base setter, which
        /// sets the native source and marks the package dirty.
        /// </summary>
        [Editor(typeof(FileNameEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [FileDialogFilter("Textures (*.dds)|*.dds")]
        public override String SourceFile
        {
            get
            {
                return base.SourceFile;
            }
        }

        public override String TypeId
        {
            get 
            {
                return "TextureResource";
            }
        }

        [Browsable(false)]
        public override int ImageIndex
        {
            get
            {
                // Image list index 6 is used for a valid texture, and 0 for an invalid one.
                return Valid ? 6 : 0;
            }
        }
        
		public override AlnoTix.ISelectable Clone(bool bUpdateView)
        {
            // The base copy constructor makes a new native resource under its own GUID in the same
            // package.
            TextureResource newTextureResource = new TextureResource(this);
            ResourceManager.Instance.FlagResourcesUpdated();
            return newTextureResource;
        }

    }
}
