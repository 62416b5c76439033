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
        protected unsafe ls.Resource* m_Resource;
        protected bool m_Valid;

        [Browsable(false)]
        public bool OpenForEdit
        {
            get
            {
                // Whether the package can be edited is decided by the resource manager from the
                // package name. The same holds for IsSafeToEdit.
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
            // Write-only. Dirtiness is tracked on the owning package, so the value is ignored when
            // the package is not found.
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
                    // Path and name getters read through m_Resource with no null check, unlike the
                    // subclass getters that adjust the pointer.
                    return new string(ls_sr.ls.sdk_manager_ResourceUKeyManaged.getSource(ls_sr.ls.ResourceManaged.getManager(m_Resource)));
                }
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
        /// The base refuses rename and destroy. Resources change only through their package tools.
        /// </summary>
        public override bool DoRename(String newName)
        {
            return false;
        }

        public override bool DoDestroy()
        {
            return false;
        }

        public override void UpdateTransform()
        {

        }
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

        /// <summary>
        /// Reassigning the source file is meant to make an overriding setter re-import the file.
        /// </summary>
        public virtual void Reload()
        {
            SourceFile = SourceFile;
        }

        public virtual void CleanupModding()
        {

        }

        /// <summary>
        /// Other resources that overload this one. The value is null until it is assigned.
        /// </summary>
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

        List<Resource> m_Overloads = null;

        /// <summary>
        /// Resources have no transform or group, so Scale is fixed at 1, GroupID is fixed at 0, and
        /// any assignments are ignored.
        /// </summary>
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
