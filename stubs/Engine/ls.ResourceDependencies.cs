// Stand-in for the engine's list of the templates a loaded resource depends on
// (ls::ResourceDependencies).
namespace ls
{
    public unsafe struct ResourceDependencies
    {
        public int mCount;
        public VisualTemplate** mItems;

        public int count()
        {
            return mCount;
        }

        public VisualTemplate** get(int index)
        {
            return mItems + index;
        }
    }
}
