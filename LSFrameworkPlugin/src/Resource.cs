/*
 * Base wrapper that ties a tool-side resource to a native resource pointer and reads or writes its
 * name, source, package and flags through native calls. Create picks the subclass from the native
 * type. For some types it hands over a pointer 4 bytes before the resource part, which those
 * subclasses turn back into the resource part. Copying asks the native manager for a new resource
 * and marks its package dirty. Edit rights, dirtiness and package lookup all go through
 * ResourceManager.Instance by package name.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using AlnoTix;
using IO = System.IO;
using Windows = System.Windows;
using System.Windows.Forms;
using VisualHint.SmartPropertyGrid;

namespace DortaLor
{
    ///<summary>
    ///The base class for all the resources used in the tools
    ///</summary>
    public abstract class Resource : IResource
    {
        /// <summary>
        /// Points at the resource part of the native object. Every native read and write in this
        /// class uses it, and it is null only when a null pointer was wrapped.
        /// </summary>
        protected unsafe ls.Resource* m_Resource;
        protected bool m_Valid;

        /// <summary>
        /// The GUID is read from the native resource and handed to the base before the pointer is
        /// stored; Valid is true exactly when the pointer is not null.
        /// </summary>
        protected unsafe Resource(ls.Resource* resource)
            : base(ls.Globals.Resource_GetGUID(resource))
        {
            m_Resource = resource;
            m_Valid = resource != null;
        }

        /// <summary>
        /// A copy is a new native resource of the other's package, copied from the other's under its
        /// own GUID.
        /// </summary>
        protected unsafe Resource(Resource other)
            : this(ls.Globals.ResourceManager_CopyResource(ResourceManager.Instance.GetManager(), other.m_Resource))
        {
            // Runs after the chained constructor has stored the new pointer. Dirty needs that
            // pointer, because it finds the package through PackageName, which is a native read.
            Dirty = true;
        }

        /// <summary>
        /// Wraps a native resource in the class of its type; null for types the tools don't show.
        /// </summary>
        public static unsafe Resource Create(ls.Resource* resource)
        {
            if (resource == null)
                return null;
            ResourceManager manager = ResourceManager.Instance;
            // Visual, effect and animation wrappers get the pointer moved back 4 bytes, and their
            // constructors take &resource->Resource of what they receive. For ANIMATION, resource
            // - 4 goes in and &animation->Resource comes out equal to resource again. Script,
            // visual set, animation set, material, material set and blueprint get the pointer
            // unchanged.
            switch (ls.Globals.Resource_GetType(resource))
            {
                case ls.EResourceType.VISUAL:
                    return new VisualResource(manager, (ls.VisualResource*)((byte*)resource - 4));
                case ls.EResourceType.EFFECT:
                    return new EffectResource(manager, (ls.VisualResource*)((byte*)resource - 4));
                case ls.EResourceType.RES_VISUALSET:
                    return new VisualSetResource(manager, (ls.VisualSetResource*)resource);
                case ls.EResourceType.AnimationSet:
                    return new AnimationSetResource(manager, (ls.AnimationSetResource*)resource);
                case ls.EResourceType.MATERIAL:
                    return new MaterialResource(manager, (ls.MaterialResource*)resource);
                case ls.EResourceType.MATERIALSET:
                    return new MaterialSetResource(manager, (ls.MaterialSetResource*)resource);
                case ls.EResourceType.TEXTURE:
                    return new TextureResource(manager, (ls.TextureResource*)((byte*)resource - 4));
                case ls.EResourceType.SOUND:
                    return new SoundResource(manager, (ls.SoundResource*)((byte*)resource - 4));
                case ls.EResourceType.PHYSICS:
                    return new PhysicsResource(manager, (ls.PhysicsResource*)((byte*)resource - 4));
                case ls.EResourceType.ANIMATION:
                    return new AnimationResource(manager, (ls.AnimationResource*)((byte*)resource - 4));
                case ls.EResourceType.SCRIPT:
                    return new ScriptResource(manager, resource);
                case ls.EResourceType.ANIMATIONBLUEPRINT:
                    return new AnimationBlueprintResource(manager, (ls.AnimationBlueprintResource*)resource);
                // Types without a wrapper give null, so callers must handle a null result as well
                // as a null input.
                default:
                    return null;
            }
        }

        public unsafe ls.EResourceType GetResourceType()
        {
            return ls.Globals.Resource_GetType(m_Resource);
        }

        [Browsable(false)]
        public bool OpenForEdit
        {
            get
            {
                return ResourceManager.Instance.CanEditPackage(PackageName);
            }
        }

        [Browsable(false)]
        public bool IsSafeToEdit
        {
            get
            {
                return ResourceManager.Instance.IsSafeToEditPackage(PackageName);
            }
        }

        [Browsable(false)]
        public virtual bool HasEditor
        {
            get
            {
                return false;
            }
        }

        [Browsable(false)]
        public bool Valid  // shadow of m_Valid
        {
            get
            {
                return m_Valid;
            }
        }

        [Browsable(false)]
        public bool Dirty
        {
            // Set-only. It marks the resource's package, not the resource, and does nothing when
            // the bank has no package of that name.
            set 
            {
                ResourcePackage package = ResourceManager.Instance.ResourceBank.GetPackage(PackageName);
                if (package != null)
                {
                    package.Dirty = value;
                }
            }
        }

        public bool Active
        {
            get
            {
                unsafe
                {
                    return ls_sr.ls.ResourceManaged.getBActive(m_Resource);
                }
            }
        }

        /// <summary>
        /// Gets the short name of the source file.
        /// </summary>
        /// <value>The name of the source file.</value>
        public virtual string SourceFileShortName
        {
            get
            {
                return IO.Path.GetFileName(SourceFile);
            }
        }

        /// <summary>
        /// Gets the full source file.
        /// </summary>
        /// <value>The name of the source file.</value>
        public virtual String SourceFile
        {
            get
            {
                unsafe
                {
                    // The source path is read from the native manager key of the resource, not
                    // from its file key, which is what FileName reads.
                    return new string(ls_sr.ls.sdk_manager_ResourceUKeyManaged.getSource(ls_sr.ls.ResourceManaged.getManager(m_Resource)));
                }
            }
            // Writes the new source into the native resource, then marks the package dirty.
            set
            {
                unsafe
                {
                    ls.Globals.Resource_SetSource(m_Resource, value);
                }
                Dirty = true;
            }
        }

        [ReadOnly(true)]
        public virtual String PackageName
        {
            get
            {
                unsafe
                {
                    return new string(ls_sr.ls.ResourceManaged.getPackageName(ls_sr.ls.ResourceManaged.getPackage(m_Resource)));
                }
            }
            // Writes the package name natively without marking any package dirty, unlike the
            // SourceFile setter.
            set
            {
                unsafe
                {
                    ls.Globals.Resource_SetPackage(m_Resource, value);
                }
            }
        }


        public unsafe ls.Resource* GetResource()
        {
            return m_Resource;
        }

        public virtual void ListDependencies(List<String> out_Feedback)
        {
        }

        public override String Name
        {
            get
            {
                unsafe
                {
                    return new string(ls_sr.ls.sdk_manager_ResourceUKeyManaged.getUKeyname(ls_sr.ls.ResourceManaged.getUKey(m_Resource)));
                }
            }
            // Like the package setter, this writes the name natively without marking a package
            // dirty.
            set
            {
                unsafe
                {
                    ls.Globals.Resource_SetName(m_Resource, value);
                }
            }
        }

        public override String FileName
        {
            get
            {
                unsafe
                {
                    return new string(ls_sr.ls.sdk_manager_ResourceUKeyManaged.getSource(ls_sr.ls.ResourceManaged.getFileKey(m_Resource)));
                }
            }
        }

        /// <summary>
        /// Both report false, so this class performs neither a rename nor a destroy itself.
        /// </summary>
        protected override bool DoRename(String newName)
        {
            return false;
        }

        protected override bool DoDestroy()
        {
            return false;
        }

        public override void UpdateTransform()
        {

        }
        /// <summary>
        /// Empty here; VisualResource overrides both with object and attachment counts.
        /// </summary>
        public virtual string Custom1
        {
            get
            {
                return "";
            }
        }
        public virtual string Custom2
        {
            get
            {
                return "";
            }
        }

        public virtual void Reload()
        {
            // Assigning the source to itself runs the setter again, sending the same path back to
            // native code and marking the package dirty. A subclass whose setter ignores values,
            // as EffectResource's does, reloads nothing this way.
            SourceFile = SourceFile;
        }

        /// <summary>
        /// Names the resource when it is made from the source file.
        /// </summary>
        public void FindSourceReferences(string sourcePath, List<string> out_Feedback)
        {
            // Ordinal, case-ignoring compare: "Data\Hero.gr2" matches "data\hero.GR2", but a
            // relative path or one with other separators does not.
            if (string.Equals(SourceFile, sourcePath, StringComparison.OrdinalIgnoreCase))
                out_Feedback.Add("The resource \"" + Name + "\" in package \"" + PackageName + "\" is made from \"" + sourcePath + "\"");
        }

        /// <summary>
        /// The id the resource's action map is stored under.
        /// </summary>
        /// <summary>
        /// The version-control state of the resource's file, as the resource bank last read it.
        /// </summary>
        [Browsable(false)]
        public AlnoTix.P4.EP4Status P4Status
        {
            get { return m_P4Status; }
            set { m_P4Status = value; }
        }

        /// <summary>
        /// Starts as Unknown until a caller sets it.
        /// </summary>
        private AlnoTix.P4.EP4Status m_P4Status = AlnoTix.P4.EP4Status.Unknown;

        /// <summary>
        /// Uses the GUID's default string form, 32 hex digits in hyphen-separated groups;
        /// VisualResource.UpdateActionMap looks maps up by the same string.
        /// </summary>
        public virtual string GetActionMapID()
        {
            return GUID.ToString();
        }

        public virtual void CleanupModding()
        {

        }

        [Browsable(false)]
        public List<Resource> Overloads
        {
            get
            {
                return m_Overloads;
            }
            set
            {
                m_Overloads = value;
            }
        }

        /// <summary>
        /// Null until a caller assigns a list; nothing in this class fills it.
        /// </summary>
        List<Resource> m_Overloads = null;

        [Browsable(false)]
        public override float Scale 
        {
            get
            {
                return 1.0f;
            }
            set
            {
            }
        }
        [Browsable(false)]
        public override uint GroupID
        {
            get
            {
                return 0;
            }
            set
            {
            }
        }
    }
}
