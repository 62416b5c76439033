// Stand-in for the engine type rf::RenderContext: handed to render callbacks, opaque.
namespace rf
{
    public unsafe struct RenderContext
    {
        private int m_Id;
    }
}
