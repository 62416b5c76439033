namespace DortaLor
{
    /// <summary>
    /// The visual slots of a visual set.
    /// </summary>
    public enum EVisualSetVisualIndex : byte
    {
        Visual1, Visual2, Visual3, Visual4, Visual5, Visual6, Visual7, Visual8, Visual9,
    }

    /// <summary>
    /// The colour slots of a visual set.
    /// </summary>
    public enum EVisualSetColorIndex : byte
    {
        Color1, Color2, Color3, Color4, Color5,
    }

    // Native glue of the visual set editor: the indices a visual set is shown with, applying a
    // set to a visual and the C runtime's random numbers.
    internal unsafe partial class Module1
    {
        private static readonly System.Random s_Random = new System.Random();

        /// <summary>
        /// A random number from 0 to 32767, like the C runtime's rand().
        /// </summary>
        internal static int rand()
        {
            return s_Random.Next(0, 32768);
        }

        /// <summary>
        /// The index moved by the step, wrapped into 0..count-1 (0 for an empty list).
        /// </summary>
        internal static ulong WrapIndex(ulong index, long step, uint count)
        {
            if (count == 0)
                return 0;
            long wrapped = ((long)(index % count) + step) % count;
            if (wrapped < 0)
                wrapped += count;
            return (ulong)wrapped;
        }

        /// <summary>
        /// Marks the visual slot unassigned.
        /// </summary>
        internal static void VisualSetIndices_SetVisualUnassigned(ls.VisualSetIndices* indices, EVisualSetVisualIndex slot)
        {
            indices->mVisualUnassigned[(int)slot] = 1;
        }

        /// <summary>
        /// Marks the colour slot unassigned.
        /// </summary>
        internal static void VisualSetIndices_SetColorUnassigned(ls.VisualSetIndices* indices, EVisualSetColorIndex slot)
        {
            indices->mColorUnassigned[(int)slot] = 1;
        }

        /// <summary>
        /// The entry the visual slot shows.
        /// </summary>
        internal static uint VisualSetIndices_GetVisualIndex(ls.VisualSetIndices* indices, EVisualSetVisualIndex slot)
        {
            return indices->mVisualIndex[(int)slot];
        }

        /// <summary>
        /// The entry the colour slot shows.
        /// </summary>
        internal static uint VisualSetIndices_GetColorIndex(ls.VisualSetIndices* indices, EVisualSetColorIndex slot)
        {
            return indices->mColorIndex[(int)slot];
        }

        /// <summary>
        /// Shows the set on the visual with the indices.
        /// </summary>
        internal static void VisualSet_Apply(ls.VisualSet* set, ls.Visual* visual, ls.VisualSetIndices* indices, string debugName, bool force)
        {
            ls.Globals.VisualSet_Apply(set, visual, indices, debugName, force);
        }
    }
}
