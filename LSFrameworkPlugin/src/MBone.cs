/*
 * Wraps a native skeleton bone pointer with managed tree links (parent, child list, owning
 * skeleton) and per-bone UI flags for selection, expansion and visibility. The name is read from
 * native memory on every access, while the three flags live only in managed fields.
 */
using ls;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace DortaLor
{
    public sealed partial class MBone
    {
        private unsafe Skeleton.Bone* m_Bone;

        private MBone m_Parent;


        private MSkeleton m_Skeleton;

        private bool m_Selected;


        private bool m_Expanded;


        private bool m_Visible;

        private List<MBone> m_children;

        public MBone Parent => m_Parent;

        public List<MBone> Children => m_children;

        public unsafe string Name
        {
            get
            {
                // Reads the first field of the native bone as a pointer to a null-terminated sbyte
                // string and builds a new managed string on each call, so m_Bone must point to a
                // live bone.
                return new string(*(sbyte**)m_Bone);
            }
        }

        public bool IsSelected
        {
            // The U1 attributes marshal the bool as a single byte across interop; the same pattern
            // repeats on IsExpanded and IsVisible.
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return m_Selected;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                m_Selected = value;
            }
        }

        public bool IsExpanded
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return m_Expanded;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                m_Expanded = value;
            }
        }

        public bool IsVisible
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return m_Visible;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                m_Visible = value;
            }
        }
    }
}
