// Stand-in for the engine enumeration ls::TextKeyType.
namespace ls
{
    public enum TextKeyType
    {
        TEXTKEYTYPE_DEFAULT,
        TEXTKEYTYPE_SOUND,
        TEXTKEYTYPE_EFFECT,
        TEXTKEYTYPE_FOOTSTEP,
    }
}
