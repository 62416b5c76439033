// Stand-in for the engine type ls::EffectResource: an effect resource of the resource manager (see
// ls.Globals.ResourceManager_AddResource); its source file is the compiled effect it plays (read by
// fx.Globals.Effect_load).
namespace ls
{
    public unsafe struct EffectResource
    {
        public Resource Resource;
    }
}
