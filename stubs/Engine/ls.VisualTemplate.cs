// Stand-in for the engine's visual template (ls::VisualTemplate): the path it was loaded from.
namespace ls
{
    public unsafe struct VisualTemplate
    {
        public sbyte* m_PathName;
    }
}
