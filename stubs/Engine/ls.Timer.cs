// Stand-in for the engine's global timer (ls::Timer) effects are played on: an opaque object used
// through a pointer.
namespace ls
{
    public struct Timer
    {
        private int m_Id;
    }
}
