using System;
using System.Collections.Generic;

namespace ls
{
    // Animation playback on a visual in the stand-in: each visual keeps its animation (an animation
    // resource id), its speed and whether its mesh shows. Animations are not read: each lasts one
    // second, and the stand-in's visuals have no skeleton.
    public static unsafe partial class Globals
    {
        public const float DefaultAnimationDuration = 1.0f;

        private class VisualAnimationState
        {
            public string Animation;
            public float Speed = 1.0f;
            public bool MeshVisible = true;
            public int Restarts;
        }

        private static readonly Dictionary<IntPtr, VisualAnimationState> s_VisualAnimations = new Dictionary<IntPtr, VisualAnimationState>();

        private static VisualAnimationState AnimationState(Visual* visual)
        {
            VisualAnimationState state;
            if (!s_VisualAnimations.TryGetValue((IntPtr)visual, out state))
            {
                state = new VisualAnimationState();
                s_VisualAnimations[(IntPtr)visual] = state;
            }
            return state;
        }

        /// <summary>
        /// Plays the animation resource on the visual from its start.
        /// </summary>
        public static void Visual_PlayAnimation(Visual* visual, string animationResourceId)
        {
            VisualAnimationState state = AnimationState(visual);
            state.Animation = animationResourceId;
            state.Restarts++;
        }

        /// <summary>
        /// Starts the visual's animation again from its start.
        /// </summary>
        public static void Visual_RestartAnimation(Visual* visual)
        {
            AnimationState(visual).Restarts++;
        }

        public static string Visual_GetAnimation(Visual* visual)
        {
            return AnimationState(visual).Animation;
        }

        public static float Visual_GetAnimationSpeed(Visual* visual)
        {
            return AnimationState(visual).Speed;
        }

        public static void Visual_SetAnimationSpeed(Visual* visual, float speed)
        {
            AnimationState(visual).Speed = speed;
        }

        /// <summary>
        /// The length in seconds of the animation the visual plays.
        /// </summary>
        public static float Visual_GetAnimationDuration(Visual* visual)
        {
            return DefaultAnimationDuration;
        }

        public static bool Visual_HasSkeleton(Visual* visual)
        {
            return false;
        }

        public static void Visual_SetMeshVisible(Visual* visual, bool visible)
        {
            AnimationState(visual).MeshVisible = visible;
        }

        public static bool Visual_IsMeshVisible(Visual* visual)
        {
            return AnimationState(visual).MeshVisible;
        }

        /// <summary>
        /// Forgets the animation state of a visual about to be destroyed.
        /// </summary>
        public static void Visual_ForgetAnimation(Visual* visual)
        {
            s_VisualAnimations.Remove((IntPtr)visual);
        }
    }
}
