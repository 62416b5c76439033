// Stand-in for the engine type ls::SplineTemplate: used by the editor through pointers; it holds only
// what the editor reads and writes.
namespace ls
{
    public unsafe struct SplineTemplate
    {
        public GameObjectTemplate GameObjectTemplate;
        public SplineNodeArray Nodes;
        public bool Looping;
        public float Speed;
        public float FOV;
        public FixedString Target;

        public static int GetChildCount(SplineTemplate* template)
        {
            return (int)template->Nodes.Size;
        }
    }

    /// <summary>
    /// The spline's nodes: a count and the node properties.
    /// </summary>
    public unsafe struct SplineNodeArray
    {
        public uint Size;
        public SplineNodeProperties** Items;
    }
}
