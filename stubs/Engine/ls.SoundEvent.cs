// Stand-in for the engine type ls::SoundEvent: the sound event of a resource, and whether its data
// is loaded.
namespace ls
{
    public unsafe struct SoundEvent
    {
        public bool mLoaded;
    }
}
