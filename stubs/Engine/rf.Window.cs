// Stand-in for the render framework's window (rf::Window): the native window a render frame draws
// into, with its size.
namespace rf
{
    public unsafe struct Window
    {
        public System.IntPtr mHandle;
        public int mWidth;
        public int mHeight;
    }
}
