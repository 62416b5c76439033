// Stand-in for the engine type ls::PhysicsObjects: used by the editor through pointers.
namespace ls
{
    public unsafe struct PhysicsObjects
    {
        private int m_Id;
    }
}
