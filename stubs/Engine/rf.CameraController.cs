// Stand-in for the engine type rf::CameraController: used by the editor through pointers; it holds only
// what the editor reads and writes.
namespace rf
{
    public unsafe struct CameraController
    {
        private int m_Id;
    }
}
