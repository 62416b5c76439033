// Stand-in for the engine's directional light (ls::DirLight): keeps intensity and angle.
namespace ls
{
    public struct DirLight
    {
        public float Intensity;
        public float Angle;
    }
}
