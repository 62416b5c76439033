// Stand-in for the engine's game object factory ids (ls::COMMONFACTORIES).
namespace ls
{
    public enum COMMONFACTORIES : uint
    {
        IGAMEOBJECT_TYPE_LIGHT = 1,
        IGAMEOBJECT_TYPE_DECAL,
        IGAMEOBJECT_TYPE_TRIGGER,
        IGAMEOBJECT_TYPE_SPLINE,
        IGAMEOBJECT_TYPE_LIGHTPROBE,
    }
}
