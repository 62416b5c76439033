/*
 * Forty-eight-byte native transform. Assigning it copies all 48 bytes with memmove_s, and
 * destroying it frees nothing.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.VisualC;

[MiscellaneousBits(64)]
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 48)]
internal struct Transform48
{
    [SpecialName]
    public unsafe static void AssignFrom(Transform48* obj, Transform48* o)
    {
        Module1.memmove_s(obj, 48U, o, 48U);
    }

    [SpecialName]
    public unsafe static void Destroy(Transform48* obj)
    {
    }
}
