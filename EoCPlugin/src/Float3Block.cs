/*
 * Twelve-byte native value. Assigning it copies three 4-byte words in order, and destroying it
 * does nothing, so a copy owns no resources.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.VisualC;

[MiscellaneousBits(64)]
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 12)]
internal struct Float3Block
{
    [SpecialName]
    public unsafe static void AssignFrom(Float3Block* obj, Float3Block* o)
    {
        *(int*)obj = *(int*)o;
        *(int*)((byte*)obj + 4) = *(int*)((byte*)o + 4);
        *(int*)((byte*)obj + 8) = *(int*)((byte*)o + 8);
    }

    [SpecialName]
    public unsafe static void Destroy(Float3Block* obj)
    {
    }
}
