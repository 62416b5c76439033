/*
 * Gives C# code a 32-byte value type laid out like a native std::string, with copy and destroy
 * hooks that hand the work to NativeStringFunctions.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace ls
{
    /// <summary>
    /// Mirrors a std::string.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 32)]
    [NativeCppClass]
    [UnsafeValueType]
    internal unsafe struct STDString
    {
        /// <summary>
        /// Only 8 bytes are declared; the StructLayout Size fills the struct out to 32 bytes.
        /// </summary>
        private long m_Storage;

        [SpecialName]
        public static void CopyConstruct(
            /* this */ STDString* self,
            STDString* other)
        {
            NativeStringFunctions.Copy(self, other);
        }

        [SpecialName]
        public static void Destruct(
            /* this */ STDString* self)
        {
            NativeStringFunctions.Destroy(self);
        }
    }
}
