// Stand-in for the engine type ls::InstanceBatch: one batch of painted instances, the grid cell
// it lies in, the file it is saved to, and whether that file is locked (not checked out).
namespace ls
{
    public unsafe struct InstanceBatch
    {
        private int m_Id;
        public int mX;
        public int mY;
        public int mZ;
        public System.Guid mGroupFileId;
        public bool mLocked;
    }
}
