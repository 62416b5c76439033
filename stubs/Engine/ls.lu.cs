// Stand-in for the engine's attachment array of a visual resource (ls::lu): descriptors 36 bytes
// apart, the visual id at offset 4 and the bone name at offset 8 of each.
namespace ls
{
    public unsafe struct lu
    {
        public int mCount;
        public sbyte* mpDescs;
    }
}
