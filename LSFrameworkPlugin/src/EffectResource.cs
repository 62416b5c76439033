/*
 * Presents a native visual resource of effect type in the tools, with an .fxb file filter and its
 * own type id and image index. It also looks up the effect editor's .lsefx source by resource name
 * across the configured source folders.
 */
using System;
using System.ComponentModel;
using AlnoTix;

namespace DortaLor
{
    public class EffectResource : VisualResource
    {
        public EffectResource(EffectResource other)
            : base(other)
        {
        }

        /// <summary>
        /// Hands the native visual to VisualResource, which keeps its resource part;
        /// Resource.Create passes in the pointer 4 bytes before that part.
        /// </summary>
        public unsafe EffectResource(ResourceManager resourceManager, ls.VisualResource* resource)
            : base(resourceManager, resource)
        {
        }

        [FileDialogFilter("FX Studio bank (*.fxb)|*.fxb")]
        [Editor(typeof(FileNameEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public override String SourceFile
        {
            get
            {
                return base.SourceFile;
            }
            // Assignments are dropped here, so Reload, which assigns the source to itself, neither
            // reaches the native resource nor marks the package dirty for effects.
            set
            {
            }
        }

        /// <summary>
        /// The effect editor's source (.lsefx) of this effect: the first file named like the
        /// resource in the effect source folders, in load order; null when there is none.
        /// </summary>
        [Browsable(false)]
        public String EditorSourceFile
        {
            get
            {
                foreach (string folder in FrameworkPlugin.EffectEditorEffectsSourcePathsLoadOrdered)
                {
                    // Missing folders are skipped, because Directory.EnumerateFiles throws for a
                    // folder that doesn't exist.
                    if (!System.IO.Directory.Exists(folder))
                        continue;
                    // The search covers subfolders, and returning inside the loop stops at the
                    // first match, so earlier folders in load order win.
                    foreach (string file in System.IO.Directory.EnumerateFiles(folder, Name + ".lsefx", System.IO.SearchOption.AllDirectories))
                        return file;
                }
                return null;
            }
        }

        public override String TypeId
        {
            get 
            {
                return "EffectResource";
            }
        }


        [Browsable(false)]
        public override int ImageIndex
        {
            get
            {
                return Valid ? 2 : 0;
            }
        }


        public override AlnoTix.ISelectable Clone(bool bUpdateView)
        {
            EffectResource newVisualResource = new EffectResource(this);
            ResourceManager.Instance.FlagResourcesUpdated();
            return newVisualResource;
        }
        
    }
}
