// Stand-in for the engine's entity handle (ecs::EntityHandle): alive until destroyed.
namespace ecs
{
    public unsafe struct EntityHandle
    {
        public bool mAlive;

        public static void Destroy(EntityHandle* entity, int flags)
        {
            if (entity != null)
                entity->mAlive = false;
        }
    }
}
