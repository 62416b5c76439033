using System.Collections.Generic;

namespace DortaLor
{
    public sealed unsafe partial class MSkeleton
    {
        /// <summary>
        /// Wraps the native skeleton under the given name (its resource file) and builds the bone
        /// tree from the bones' parent indices; the first bone without a parent is the root.
        /// </summary>
        public MSkeleton(ls.Skeleton* skeleton, string name)
        {
            m_Skeleton = skeleton;
            m_Name = name;

            uint count = skeleton != null ? ls.Globals.Skeleton_GetBoneCount(skeleton) : 0;
            if (count == 0)
                return;

            MBone[] bones = new MBone[count];
            for (uint i = 0; i < count; i++)
                bones[i] = new MBone(this, ls.Globals.Skeleton_GetBone(skeleton, i));

            for (uint i = 0; i < count; i++)
            {
                int parent = bones[i].ParentIndex;
                if (parent >= 0 && parent < count)
                    bones[parent].AddChild(bones[i]);
                else if (m_RootBone == null)
                    m_RootBone = bones[i];
            }
        }
    }

    public sealed partial class MBone
    {
        internal unsafe MBone(MSkeleton skeleton, ls.Skeleton.Bone* bone)
        {
            m_Skeleton = skeleton;
            m_Bone = bone;
            m_Visible = true;
            m_children = new List<MBone>();
        }

        internal unsafe int ParentIndex
        {
            get { return m_Bone->mParent; }
        }

        internal void AddChild(MBone child)
        {
            child.m_Parent = this;
            m_children.Add(child);
        }
    }
}
