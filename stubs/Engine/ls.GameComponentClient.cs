// Stand-in for the engine's game component client (ls::GameComponentClient) effects are created
// for: an opaque object used through a pointer.
namespace ls
{
    public struct GameComponentClient
    {
        private int m_Id;
    }
}
