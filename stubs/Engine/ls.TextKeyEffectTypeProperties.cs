// Stand-in for the engine type ls::TextKeyEffectTypeProperties: the effect a text key plays, the
// bone it is placed on and whether it follows the bone (HardAttach, non-zero = yes).
namespace ls
{
    public unsafe struct TextKeyEffectTypeProperties
    {
        public STDString EffectResource;
        public STDString Bone;
        public byte HardAttach;
    }
}
