// Stand-in for the engine's bounding sphere (ls::Bound): centre and radius.
namespace ls
{
    public unsafe struct Bound
    {
        public fixed float Center[3];
        public float Radius;
    }
}
