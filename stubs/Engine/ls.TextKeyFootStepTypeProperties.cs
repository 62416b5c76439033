// Stand-in for the engine type ls::TextKeyFootStepTypeProperties: the foot's bone, whether the
// step is a major one (non-zero), its sound event and the effects seen and heard.
namespace ls
{
    public unsafe struct TextKeyFootStepTypeProperties
    {
        public STDString Bone;
        public byte MajorFootStep;
        public STDString Event;
        public FixedString EffectSpec;
        public FixedString EffectSpecHeard;
    }
}
