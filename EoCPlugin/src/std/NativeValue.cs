/*
 * Declares a native value struct whose static Assign passes both pointers to Module1.enp and does
 * no other work.
 */
using System.Runtime.CompilerServices;
using Microsoft.VisualC;
using GameObjects;
using l;
using eoc;
using le;
using esv;
using std;

namespace std
{
    [NativeCppClass]
    [MiscellaneousBits(64)]
    [DebugInfoInPDB]
    internal struct NativeValue
    {
        [SpecialName]
        public unsafe static void Assign(NativeValue* a, NativeValue* b)
        {
            Module1.enp(a, b);
        }
    }
}
