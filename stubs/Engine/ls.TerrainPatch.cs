// Stand-in for the engine type ls::TerrainPatch (one patch of a terrain): its id and whether its
// files are checked out for editing.
namespace ls
{
    public unsafe struct TerrainPatch
    {
        public uint PatchID;
        public bool IsCheckedOut;

        public bool Checkedout()
        {
            return IsCheckedOut;
        }
    }
}
