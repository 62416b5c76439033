/*
 * Forty-eight-byte native block. Assigning it copies all 48 bytes with memmove_s, and destroying
 * it does nothing.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.VisualC;

[MiscellaneousBits(64)]
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 48)]
internal struct Matrix3x4Block
{
    [SpecialName]
    public unsafe static void AssignFrom(Matrix3x4Block* obj, Matrix3x4Block* o)
    {
        Module1.memmove_s(obj, 48U, o, 48U);
    }

    [SpecialName]
    public unsafe static void Destroy(Matrix3x4Block* obj)
    {
    }
}
