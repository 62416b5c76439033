// Stand-in for the engine's animation system (ecs::LSAnimationSystem): keeps which entities play;
// nothing is animated.
namespace ecs
{
    public unsafe struct LSAnimationSystem
    {
        private int m_Id;

        public static void Play(LSAnimationSystem* system, EntityHandle* entity)
        {
            Globals.SetPlaying(entity, true);
        }

        public static void Pause(LSAnimationSystem* system, EntityHandle* entity)
        {
            Globals.SetPlaying(entity, false);
        }

        public static bool IsPlaying(LSAnimationSystem* system, EntityHandle* entity)
        {
            return Globals.IsPlaying(entity);
        }

        public static void DetachSpawnedEntities(LSAnimationSystem* system, EntityHandle* entity)
        {
        }

        /// <summary>
        /// Runs the blueprint resource on the entity; false when it cannot be started.
        /// </summary>
        public static bool SetBlueprint(LSAnimationSystem* system, EntityHandle* entity, ls.AnimationBlueprintResource* blueprint)
        {
            return entity != null && blueprint != null;
        }

        /// <summary>
        /// Compiles the blueprint source file (a graph) and runs it on the entity; false when the
        /// file is missing.
        /// </summary>
        public static bool SetBlueprintFile(LSAnimationSystem* system, EntityHandle* entity, string sourceFile)
        {
            return entity != null && System.IO.File.Exists(sourceFile);
        }

        /// <summary>
        /// The user variables of the blueprint running on the entity; the stand-in runs none.
        /// </summary>
        public static int GetVariableCount(LSAnimationSystem* system, EntityHandle* entity)
        {
            return 0;
        }

        public static gn.GenomeVariant* GetVariable(LSAnimationSystem* system, EntityHandle* entity, int index, out string name, out System.Guid uuid)
        {
            throw new System.ArgumentOutOfRangeException("index");
        }
    }

    internal static unsafe class Globals
    {
        private static readonly System.Collections.Generic.HashSet<System.IntPtr> s_Playing = new System.Collections.Generic.HashSet<System.IntPtr>();

        internal static void SetPlaying(EntityHandle* entity, bool playing)
        {
            if (playing)
                s_Playing.Add((System.IntPtr)entity);
            else
                s_Playing.Remove((System.IntPtr)entity);
        }

        internal static bool IsPlaying(EntityHandle* entity)
        {
            return s_Playing.Contains((System.IntPtr)entity);
        }
    }
}
