// Stand-in for the engine's visual set (ls::VisualSet): for each of its visual slots the visual
// resources it can show, and its colour lists. The contents live in ls.Globals (VisualSet_*); the
// struct is the handle.
namespace ls
{
    public unsafe struct VisualSet
    {
        public const int VisualSlotCount = 9;
        public const int ColorListCount = 3;

        public int mHandle;
    }
}
