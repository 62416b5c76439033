using System;
using System.Runtime.InteropServices;

// Stand-in for the engine type ls::SplineNodeProperties: used by the editor through pointers; it holds only
// what the editor reads and writes.
namespace ls
{
    public unsafe struct SplineNodeProperties
    {
        private int m_Id;
        public Vector3 Position;

        public static void Free(SplineNodeProperties* properties)
        {
        }

        public static void Delete(SplineNodeProperties* properties)
        {
            Marshal.FreeHGlobal((IntPtr)properties);
        }
    }
}
