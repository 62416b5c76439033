// Stand-in for the engine type ls::Shape: a shape drawn in the scene; it starts with its moveable
// object (the position), as the editor reads it through a MoveableObject pointer.
namespace ls
{
    public unsafe struct Shape
    {
        public MoveableObject mMoveable;
        public bool mVisible;
    }
}
