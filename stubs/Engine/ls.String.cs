// Stand-in for the engine's native string (ls::String): a character buffer and its length.
namespace ls
{
    public unsafe struct String
    {
        public char* m_Buffer;
        public ulong m_Length;

        public static char* GetBuffer(String* str)
        {
            return str->m_Buffer;
        }

        public static ulong GetLength(String* str)
        {
            return str->m_Length;
        }
    }
}
