// Stand-in for the engine's resource manager (ls::ResourceManager): an opaque struct used through
// a pointer; ls.Globals keeps the resources of its banks.
namespace ls
{
    public struct ResourceManager
    {
        private int m_Id;
    }
}
