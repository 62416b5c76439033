using System.Runtime.InteropServices;

// Stand-in for the engine's resource path (ls::Path): a name and the kind of resource it names.
namespace ls
{
    public unsafe struct Path
    {
        public sbyte* mName;
        public int mType;

        public int type()
        {
            return mType;
        }

        public static Path* fromn(sbyte* name)
        {
            Path* path = (Path*)Marshal.AllocHGlobal(sizeof(Path));
            path->mName = name;
            path->mType = 0;
            return path;
        }
    }
}
