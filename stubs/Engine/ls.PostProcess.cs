// Stand-in for an engine post process (ls::PostProcess): keeps whether it is active and enabled.
namespace ls
{
    public struct PostProcess
    {
        public bool Active;
        public bool Enabled;
    }
}
