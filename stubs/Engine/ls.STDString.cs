using System.Runtime.InteropServices;

// Stand-in for the engine's narrow string (std::string as the engine lays it out): a pointer to
// null-terminated characters.
namespace ls
{
    public unsafe struct STDString
    {
        public sbyte* mData;

        public sbyte* c_str()
        {
            if (mData == null)
                mData = (sbyte*)Marshal.StringToHGlobalAnsi(string.Empty);
            return mData;
        }

        public void Assign(sbyte* value)
        {
            mData = value != null ? Globals.AllocAnsi(new string(value)) : null;
        }

        public void assign(string value)
        {
            mData = (sbyte*)Marshal.StringToHGlobalAnsi(value ?? string.Empty);
        }
    }
}
