// Stand-in for the engine type ls::SoundObject: one playing of a sound event; it plays until it is
// stopped.
namespace ls
{
    public unsafe struct SoundObject
    {
        public SoundEvent* mEvent;
        public bool mPlaying;
    }
}
