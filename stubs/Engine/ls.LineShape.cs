// Stand-in for the engine type ls::LineShape: a line drawn in the scene between two points; it
// keeps the points and whether it is shown, and draws nothing.
namespace ls
{
    public unsafe struct LineShape
    {
        private int m_Id;
        public Vector3 mStart;
        public Vector3 mEnd;
        public bool mVisible;
    }
}
