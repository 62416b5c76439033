using System;
using System.Runtime.InteropServices;

// Stand-in for the engine's memory heap (ls::DLHeap): blocks come from the process heap.
namespace ls
{
    public unsafe struct DLHeap
    {
        private int m_Id;

        public static void* Malloc(DLHeap* heap, void* tag, uint size)
        {
            return (void*)Marshal.AllocHGlobal((int)size);
        }

        public static void Free(DLHeap* heap, void* block, void* tag)
        {
            if (block != null)
                Marshal.FreeHGlobal((IntPtr)block);
        }
    }
}
