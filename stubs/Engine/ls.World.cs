using System.Runtime.InteropServices;

// Stand-in for the engine's entity world functions (LSWorld, World, WorldManager, the visual
// system and visuals): the world hands out entity handles and keeps which are alive; nothing is
// drawn or animated.
namespace ls
{
    public unsafe class WorldManager
    {
        private static readonly WorldManager s_Instance = new WorldManager();
        private ecs.EntityWorld* m_EntityWorld;

        public static WorldManager Instance
        {
            get { return s_Instance; }
        }

        public ecs.EntityWorld* GetEntityWorld()
        {
            if (m_EntityWorld == null)
                m_EntityWorld = (ecs.EntityWorld*)Marshal.AllocHGlobal(sizeof(ecs.EntityWorld));
            return m_EntityWorld;
        }
    }

    public static unsafe class World
    {
        private static VisualSystem* s_VisualSystem;
        private static ecs.LSAnimationSystem* s_AnimationSystem;

        public static VisualSystem* GetVisualSystem(ecs.EntityWorld* world)
        {
            if (s_VisualSystem == null)
                s_VisualSystem = (VisualSystem*)Marshal.AllocHGlobal(sizeof(VisualSystem));
            return s_VisualSystem;
        }

        public static ecs.LSAnimationSystem* GetAnimationSystem(ecs.EntityWorld* world)
        {
            if (s_AnimationSystem == null)
                s_AnimationSystem = (ecs.LSAnimationSystem*)Marshal.AllocHGlobal(sizeof(ecs.LSAnimationSystem));
            return s_AnimationSystem;
        }
    }

    public static unsafe class LSWorld
    {
        /// <summary>
        /// A handle is valid until its entity is destroyed.
        /// </summary>
        public static bool IsHandleValid(ecs.EntityWorld* world, ecs.EntityHandle* entity)
        {
            return entity != null && entity->mAlive;
        }

        /// <summary>
        /// A new live entity; its handle is freed with ecs.EntityHandle.Destroy.
        /// </summary>
        public static ecs.EntityHandle* CreateEntity(ecs.EntityWorld* world)
        {
            ecs.EntityHandle* entity = (ecs.EntityHandle*)Marshal.AllocHGlobal(sizeof(ecs.EntityHandle));
            entity->mAlive = true;
            return entity;
        }

        public static void DestroyEntity(ecs.EntityWorld* world, ecs.EntityHandle* entity)
        {
            if (entity != null)
                entity->mAlive = false;
        }
    }

    public static unsafe class LSVisualSystem
    {
        public static void Attach(VisualSystem* system, ecs.EntityHandle* entity, Scene* scene)
        {
        }

        /// <summary>
        /// Gives the entity a visual of the visual resource; the stand-in's entities stay without
        /// one, so GetComponent keeps returning null.
        /// </summary>
        public static void Create(VisualSystem* system, ecs.EntityHandle* entity, System.Guid visualResource)
        {
        }

        public static void Detach(VisualSystem* system, ecs.EntityHandle* entity)
        {
        }

        public static void Remove(VisualSystem* system, ecs.EntityHandle* entity)
        {
        }

        /// <summary>
        /// The visual of the entity; the stand-in's entities carry none.
        /// </summary>
        public static Visual* GetComponent(VisualSystem* system, ecs.EntityHandle* entity)
        {
            return null;
        }

        public static bool IsSkeletonAvailable(Visual* visual)
        {
            return false;
        }
    }

    public static unsafe class LSVisual
    {
        public static Skeleton* GetAnimationSkeleton(Visual* visual)
        {
            return null;
        }

        public static void SetEnableMesh(Visual* visual, bool enabled)
        {
        }
    }

    public static unsafe class LSSharedResource
    {
        public static Resource* GetResource(Visual* visual)
        {
            return null;
        }
    }

    public static unsafe class LSResource
    {
        public static char* GetFileName(Resource* resource)
        {
            return resource != null ? Globals.Record(resource).Source : Globals.AllocWide(string.Empty);
        }
    }
}
