// Stand-in for the engine type ls::ScratchBuffer (a temporary character buffer): c_str gives its
// characters, an empty string for none.
namespace ls
{
    public unsafe struct ScratchBuffer
    {
        private static sbyte* s_Empty;

        public static sbyte* c_str(ScratchBuffer* buffer)
        {
            return buffer != null ? (sbyte*)buffer : Empty;
        }

        public static sbyte* c_str(FixedString* value)
        {
            return value != null && value->mData != null ? value->mData : Empty;
        }

        private static sbyte* Empty
        {
            get
            {
                if (s_Empty == null)
                    s_Empty = Globals.AllocAnsi(string.Empty);
                return s_Empty;
            }
        }
    }
}
