// Stand-in for the engine's resource manager (ls::ResourceManager): an opaque struct used through
// a pointer; ls.Globals keeps the resources of its banks. Loading a path does nothing, and no
// path has dependencies.
namespace ls
{
    public unsafe struct ResourceManager
    {
        private int m_Id;

        public void requestLoad(Path* path, int type)
        {
        }

        public ResourceDependencies* getDependencies(int type)
        {
            return null;
        }
    }
}
