/*
 * Four-byte native slot that stores a GC handle as an int, where zero means empty. Assigning gives
 * the slot its own new handle to the source's target, and Release frees the slot's handle and
 * zeroes the slot.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.VisualC;

[MiscellaneousBits(65)]
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct NativeGcHandle
{
    [SpecialName]
    public unsafe static void AssignFrom(NativeGcHandle* obj, NativeGcHandle* o)
    {
        // The old handle is kept and freed only after the new one is allocated. That way
        // self-assignment still reads a live source handle.
        int previous = *(int*)obj;
        IntPtr target = new(*(int*)o);
        IntPtr intPtr;
        GCHandle gchandle = (GCHandle)target;
        *(int*)obj = (int)(intPtr = (IntPtr)GCHandle.Alloc(gchandle.Target)).ToPointer();
        if (previous != 0)
        {
            GCHandle previousHandle = (GCHandle)new IntPtr(previous);
            previousHandle.Free();
        }
    }

    [SpecialName]
    public unsafe static void Release(NativeGcHandle* obj)
    {
        IntPtr target = new(*(int*)obj);
        GCHandle gchandle = (GCHandle)target;
        gchandle.Free();
        *(int*)obj = 0;
    }
}
