/*
 * Native object whose assignment is passed to Module1.icc, with the destination first and the
 * source second.
 */
using System.Runtime.CompilerServices;
using Microsoft.VisualC;

[MiscellaneousBits(64)]
[NativeCppClass]
internal struct NativeStdObject
{
    [SpecialName]
    public unsafe static void AssignFrom(NativeStdObject* obj, NativeStdObject* o)
    {
        Module1.icc(obj, o);
    }
}
