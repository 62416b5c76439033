// Stand-in for the engine type ls::Skeleton: used by the editor through pointers; it holds only
// what the editor reads and writes.
namespace ls
{
    public unsafe struct Skeleton
    {
        private int m_Id;

        public struct Bone
        {
            private int m_Id;
        }
    }
}
