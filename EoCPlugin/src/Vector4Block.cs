/*
 * Sixteen-byte native block. Assigning it copies all 16 bytes with memmove_s, and destroying it
 * frees nothing.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.VisualC;

[MiscellaneousBits(64)]
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 16)]
internal struct Vector4Block
{
    [SpecialName]
    public unsafe static void AssignFrom(Vector4Block* obj, Vector4Block* o)
    {
        Module1.memmove_s(obj, 16U, o, 16U);
    }

    [SpecialName]
    public unsafe static void Destroy(Vector4Block* obj)
    {
    }
}
