// Stand-in for the engine type fx::Effect: an effect instance made from an effect resource. It
// keeps its state flags, its components (loaded by fx.Globals.Effect_load) and its play clock;
// nothing is drawn.
namespace fx
{
    public unsafe struct Effect
    {
        public InstanceComponentFlags mFlags;
        public ls.EffectResource* mResource;
        public float mDuration;
        public float mCurrentTime;
        public float mTimeScale;
        public int mPhase;
        public ls.Scene* mScene;
        public int mComponentCount;
        public lsfx.Component* mComponents;

        [System.Flags]
        public enum InstanceComponentFlags
        {
            None = 0,
            Unloaded = 1,
            PlayingFxEffect = 2,
            Paused = 4,
            Ended = 8,
        }
    }
}
