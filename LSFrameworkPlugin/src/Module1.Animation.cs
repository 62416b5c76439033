namespace DortaLor
{
    // Native glue of the animation preview (AnimationRenderFrame): each helper hands on to the
    // engine stand-in's animation playback on a visual.
    internal unsafe partial class Module1
    {
        /// <summary>
        /// Starts the visual's animation again from its start.
        /// </summary>
        internal static void Visual_RestartAnimation(ls.Visual* visual)
        {
            ls.Globals.Visual_RestartAnimation(visual);
        }

        /// <summary>
        /// Sets the visual's animation speed (0 pauses it).
        /// </summary>
        internal static void Visual_SetAnimationSpeed(ls.Visual* visual, float speed)
        {
            ls.Globals.Visual_SetAnimationSpeed(visual, speed);
        }

        /// <summary>
        /// The visual's animation speed.
        /// </summary>
        internal static float Visual_GetAnimationSpeed(ls.Visual* visual)
        {
            return ls.Globals.Visual_GetAnimationSpeed(visual);
        }

        /// <summary>
        /// Shows or hides the visual's mesh.
        /// </summary>
        internal static void Visual_SetMeshVisible(ls.Visual* visual, bool visible)
        {
            ls.Globals.Visual_SetMeshVisible(visual, visible);
        }

        /// <summary>
        /// Whether the visual has a skeleton.
        /// </summary>
        internal static bool Visual_HasSkeleton(ls.Visual* visual)
        {
            return ls.Globals.Visual_HasSkeleton(visual);
        }
    }
}
