// Stand-in for the engine type ls::Trigger: a game object (its part first) with the placed
// trigger's position, its box half extents and height, and the physics of an area trigger, as the
// trigger edit modes set them; nothing is simulated.
namespace ls
{
    public unsafe struct Trigger
    {
        public IGameObject mGameObject;
        public Vector3 mPosition;
        public Vector3 mExtents;
        public float mHeight;
        public PolyTriggerPhysics mPolyPhysics;
    }
}
