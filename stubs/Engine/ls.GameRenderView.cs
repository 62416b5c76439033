// Stand-in for the engine's game render view (ls::GameRenderView): an opaque struct used through a
// pointer; nothing is rendered.
namespace ls
{
    public struct GameRenderView
    {
        private int m_Id;
    }
}
