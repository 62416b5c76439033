// Stand-in for the engine's vector (ls::Vector3).
namespace ls
{
    public struct Vector3
    {
        public float x;
        public float y;
        public float z;
    }
}
