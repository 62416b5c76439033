/*
 * Exposes a native ls.Skeleton to managed code. The bone count is read live from the plugin API on
 * each access, while the bone hierarchy is walked from a cached root MBone.
 */
using System.Collections.Generic;

using BelraLor;

namespace DortaLor
{
    public sealed unsafe partial class MSkeleton
    {
        unsafe ls.Skeleton* m_Skeleton = null;

        public string Name
        {
            get { return m_Name; }
        }
        private string m_Name;

        public int BoneCount
        {
            get 
            {
                return (int)LSFrameworkPluginCSharp.PluginCSharp.GetAPI10().GetBoneCount(m_Skeleton);
            }
        }

        public MBone RootBone
        {
            get { return m_RootBone; }
        }
        private MBone m_RootBone = null;

        public List<MBone> AllBones
        {
            get
            {
                List<MBone> Bones = new List<MBone>();
                // Tests the native count rather than m_RootBone, so a skeleton with no bones gives
                // an empty list instead of a list holding null.
                if (LSFrameworkPluginCSharp.PluginCSharp.GetAPI10().GetBoneCount(m_Skeleton) > 0)
                {
                    Bones.Add(m_RootBone);
                    FillChildBones(m_RootBone, Bones);
                }
                return Bones;
            }
        }

        internal ls.Skeleton* Skeleton
        {
            get
            {
                return m_Skeleton;
            }
        }

        /// <summary>
        /// Adds all of a bone's direct children before descending into any of them. For example,
        /// root R with children A and B, where A has child A1, gives R, A, B, A1.
        /// </summary>
        private void FillChildBones(MBone bone, List<MBone> bones)
        {
            bones.AddRange(bone.Children);
            foreach (MBone child in bone.Children)
            {
                FillChildBones(child, bones);
            }
        }
    }
}
