// Stand-in for the engine's resource type enumeration (ls::EResourceType).
namespace ls
{
    public enum EResourceType
    {
        VISUAL,
        TEXTURE,
        PHYSICS,
        MATERIAL,
        ANIMATION,
        EFFECT,
        SCRIPT,
        SOUND,
        RES_VISUALSET,
        AnimationSet,
        ATMOSPHERE,
        MESHPROXY,
        ANIMATIONBLUEPRINT,
        MATERIALSET,
    }
}
