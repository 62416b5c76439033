using System.Runtime.InteropServices;

// Stand-in for the engine's sound resource (ls::SoundResource): the resource part lies 4 bytes in;
// it keeps the sound's bank file, event id and preload flag.
namespace ls
{
    [StructLayout(LayoutKind.Explicit)]
    public unsafe struct SoundResource
    {
        [FieldOffset(4)]
        public Resource Resource;
        [FieldOffset(8)]
        public uint mEventID;
        [FieldOffset(12)]
        public bool mPreload;
        [FieldOffset(16)]
        public char* mBankFilename;

        /// <summary>
        /// The length of the sound in seconds; the stand-in's sounds play until stopped, so they
        /// have no length.
        /// </summary>
        public float Length()
        {
            return 0.0f;
        }
    }
}
