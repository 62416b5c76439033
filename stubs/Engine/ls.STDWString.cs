// Stand-in for the engine's wide string (std::wstring as the engine lays it out): a pointer to
// null-terminated characters.
namespace ls
{
    public unsafe struct STDWString
    {
        public char* mData;
    }
}
