// Stand-in for the engine's moveable object (ls::MoveableObject), the base of visuals and shapes:
// its world position.
namespace ls
{
    public struct MoveableObject
    {
        private int m_Id;
        public Vector3 position;
    }
}
