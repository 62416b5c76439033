// Stand-in for the engine type ls::TriggerTemplate: a game object template with the polygon of an
// area trigger.
namespace ls
{
    public unsafe struct TriggerTemplate
    {
        public GameObjectTemplate GameObjectTemplate;
        public PolyPhysicsData mPolyPhysics;
        public int PhysicsType;
        public FixedString GizmoVisual;
    }

    /// <summary>
    /// The polygon of an area trigger: its height and its corner points (x and z, relative to the
    /// trigger's position).
    /// </summary>
    public unsafe struct PolyPhysicsData
    {
        public float height;
        public int mPointCount;
        public Vector3* mPoints;
    }

    /// <summary>
    /// The physics of a placed area trigger.
    /// </summary>
    public struct PolyTriggerPhysics
    {
        public float mHeight;
    }

    /// <summary>
    /// A placed area trigger: a trigger with polygon physics.
    /// </summary>
    public struct AreaTrigger
    {
        public Trigger mTrigger;
    }
}
