/*
 * Wraps a native physics resource for the tools' property grid, beside a plain settings class used
 * when importing a capsule shape. PhysicsResource gives the base class the resource part embedded
 * in the native object. Its getters step back 4 bytes from that shared pointer to reach the whole
 * physics object for the created-from-file flag and the key name. SourceFile depends on that flag,
 * so generated shapes show a placeholder instead of a path. Clone copies through the base copy
 * constructor and then flags the resource manager so views refresh.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using AlnoTix;
using SWF = System.Windows.Forms;
using VisualHint.SmartPropertyGrid;

namespace DortaLor
{
    /// <summary>
    /// Import settings for a capsule physics shape. Mass, radius and height are not range-checked
    /// here.
    /// </summary>
    public class PhysicsCapsuleDesc : ImportResourceExtraData
    {
        public float Mass
        {
            get { return m_Mass; }
            set { m_Mass = value; }
        }

        public bool Kinematic
        {
            get { return m_IsKinematic; }
            set { m_IsKinematic = value; }
        }

        public float Radius
        {
            get { return m_Radius; }
            set { m_Radius = value; }
        }

        /// <summary>
        /// For example, Radius 0.5 and Height 1 give a total height of 2, and Height 0 gives a
        /// sphere.
        /// </summary>
        [Description("Total height is defined by Height + 2*Radius -> a sphere will have a height of 0")]
        public float Height
        {
            get { return m_Height; }
            set { m_Height = value; }
        }
        /// <summary>
        /// These fields start at zero and false, so a new descriptor describes a non-kinematic
        /// capsule of zero mass, radius and height.
        /// </summary>
        float m_Mass;
        bool m_IsKinematic;
        float m_Radius;
        float m_Height;
    }

    public class PhysicsResource : Resource
    {
        public PhysicsResource(PhysicsResource other)
            : base(other)
        {

        }

        /// <summary>
        /// A null native pointer is passed on as null, and the base then marks the wrapper invalid,
        /// which gives it icon index 0.
        /// </summary>
        public unsafe PhysicsResource(ResourceManager resourceManager, ls.PhysicsResource* resource)
            : base(resource != null ? &resource->Resource : null)
        {
        }

        public bool CreatedFromFile
        {
            get
            {
                unsafe
                {
                    // Moves back 4 bytes from the embedded resource part to the start of the
                    // native physics object, and a null handle stays null.
                    ls.PhysicsResource* returnValue = ((ls.PhysicsResource*)((m_Resource != null ? (byte*)m_Resource - 4 : null)));
                    return ls_sr.ls.PhysicsResourceManaged.getbCreatedFromFile(returnValue);
                }
            }
        }

        public string PhysicsName
        {
            get
            {
                unsafe
                {
                    ls.PhysicsResource* returnValue = ((ls.PhysicsResource*)((m_Resource != null ? (byte*)m_Resource - 4 : null)));
                    return new string(ls_sr.ls.PhysicsResourceManaged.getUKeyname(returnValue));
                }
            }
        }

        /// <summary>
        /// Only the getter is overridden, so assignments still reach the base setter, which sets
        /// the native source and marks the package dirty.
        /// </summary>
        [Editor(typeof(FileNameEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [FileDialogFilter("Physics files|*.bullet;*.raw")]
        public override String SourceFile
        {
            get
            {
                // Only file-created physics has a real source path. Generated shapes report the
                // placeholder "[Generated]" instead.
                if (CreatedFromFile == true)
                {
                    unsafe
                    {
                        return new string(ls_sr.ls.sdk_manager_ResourceUKeyManaged.getSource(ls_sr.ls.ResourceManaged.getManager(m_Resource)));
                    }
                }
                else
                {
                    return "[Generated]";
                }
            }
        }

        public override String TypeId
        {
            get 
            {
                return "PhysicsResource";
            }
        }

        [Browsable(false)]
        public override int ImageIndex
        {
            get
            {
                // Image list index 5 is used for valid physics, and 0 for an invalid resource.
                return Valid ? 5 : 0;
            }
        }
        
        public override AlnoTix.ISelectable Clone(bool bUpdateView)
        {
            // The base copy constructor creates a new native resource copied from this one and
            // marks its package dirty.
            PhysicsResource newPhysicsResource = new PhysicsResource(this);
            ResourceManager.Instance.FlagResourcesUpdated();
            return newPhysicsResource;
        }
    }
}
