// Stand-in for the engine's interned string (ls::FixedString): a pointer to null-terminated
// characters.
namespace ls
{
    public unsafe struct FixedString
    {
        public sbyte* mData;

        public sbyte* Data
        {
            get { return mData; }
        }

        public sbyte* Value
        {
            get { return mData; }
        }

        public sbyte* GetBuffer()
        {
            return mData;
        }

        public sbyte* Str
        {
            get { return mData; }
        }

        public sbyte* Char
        {
            get { return mData; }
        }

        public void Set(string value)
        {
            mData = Globals.AllocAnsi(value);
        }
    }
}
