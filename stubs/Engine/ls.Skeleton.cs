// Stand-in for the engine's skeleton (ls::Skeleton) and its bones: a bone starts with its name
// (a NUL-terminated string, read by DortaLor.MBone) followed by its parent's index (-1 = root).
namespace ls
{
    public unsafe struct Skeleton
    {
        private int m_Id;

        public unsafe struct Bone
        {
            public sbyte* mName;
            public int mParent;
        }
    }
}
