// Stand-in for the engine type ls::Visual: used by the editor through pointers; it holds only
// what the editor reads and writes: the level of detail it is forced to show.
namespace ls
{
    public unsafe struct Visual
    {
        private int m_Id;
        public byte mForcedLOD;

        public void ForceLOD(byte lod)
        {
            mForcedLOD = lod;
        }
    }
}
