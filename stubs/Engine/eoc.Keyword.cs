// Stand-in for the engine's keyword dialog types (eoc namespace): plain native blocks that the
// keyword editor reads through fields and through the byte offsets its own files name
// (node name at 0x50, node source at 0x68).
using System.Runtime.InteropServices;

namespace eoc
{
    [StructLayout(LayoutKind.Sequential)]
    public unsafe struct KeywordDialog
    {
        public bool AutoImport;
        public bool IsVoiced;
        public bool PlayGreeting;

        /// <summary>Releases what the dialog holds; the block itself is freed by its owner.</summary>
        public void Destroy()
        {
            AutoImport = false;
            IsVoiced = false;
            PlayGreeting = false;
        }
    }

    public unsafe struct KeywordText
    {
    }

    [StructLayout(LayoutKind.Explicit, Size = 112)]
    public unsafe struct KeywordNode
    {
        [FieldOffset(0)] public bool ShowAtStart;
        [FieldOffset(1)] public bool IsLastKeyword;
        [FieldOffset(4)] public int Owner;
        [FieldOffset(0x50)] public ls.FixedString Name;
        [FieldOffset(0x68)] public ENodeSource Source;

        /// <summary>Where a node comes from; read as an int at offset 0x68 of the native node.</summary>
        public enum ENodeSource
        {
        }
    }
}
