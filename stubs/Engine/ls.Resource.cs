// Stand-in for the engine's resource (ls::Resource): the common part of every resource, with its
// identifier, type, name, package and source file index into ls.Globals.
namespace ls
{
    public struct Resource
    {
        public int mHandle;
    }
}
