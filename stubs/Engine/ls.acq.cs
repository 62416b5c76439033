// Stand-in for the engine type ls::acq: the engine's list of game objects (a count and the
// object pointers), as the OBJ export gathers them.
namespace ls
{
    public unsafe struct acq
    {
        public IGameObject** mItems;
        public int mCount;
    }
}
