// Stand-in for the engine's visual set indices (ls::VisualSetIndices): which entry each visual
// slot and each colour slot of a visual set shows, or that the slot is unassigned.
namespace ls
{
    public unsafe struct VisualSetIndices
    {
        public const int VisualSlotCount = 9;
        public const int ColorSlotCount = 5;

        public fixed uint mVisualIndex[VisualSlotCount];
        public fixed byte mVisualUnassigned[VisualSlotCount];
        public fixed uint mColorIndex[ColorSlotCount];
        public fixed byte mColorUnassigned[ColorSlotCount];
    }
}
