// Stand-in for the engine type ls::Shape: a shape drawn in the scene; it starts with its moveable
// object (the position), as the editor reads it through a MoveableObject pointer.
namespace ls
{
    public unsafe struct Shape
    {
        public MoveableObject mMoveable;
        public bool mVisible;
        public ShapeRenderer Renderer;
        public int mShapeType;
    }

    /// <summary>
    /// Draws shapes in a scene; a removed shape is no longer drawn.
    /// </summary>
    public unsafe struct ShapeRenderer
    {
        public Scene* mScene;

        public void remove(Shape* shape)
        {
            shape->mVisible = false;
        }
    }
}
