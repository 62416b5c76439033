// Stand-in for the engine type ls::CameraController: used by the editor through pointers; it holds only
// what the editor reads and writes.
namespace ls
{
    public unsafe struct CameraController
    {
        private int m_Id;
    }
}
