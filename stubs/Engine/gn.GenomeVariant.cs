/*
 * One variant value with a slot per kind; the helper returns pointers into the slots and stores
 * strings as process-heap ANSI copies.
 */
using System.Runtime.InteropServices;

// Stand-in for the engine's animation blueprint variant (gn::GenomeVariant): one value of a
// blueprint variable, read and written in place through GenomeVariantHelper.
namespace gn
{
    [StructLayout(LayoutKind.Sequential)]
    public unsafe struct GenomeVariant
    {
        public int mType;
        public bool mBool;
        public int mInt;
        public float mFloat;
        public fixed float mVector[3];
        public sbyte* mString;
    }

    public static unsafe class GenomeVariantHelper
    {
        public static bool* GetBool(GenomeVariant* variant)
        {
            return &variant->mBool;
        }

        public static int* GetInt(GenomeVariant* variant)
        {
            return &variant->mInt;
        }

        public static float* GetFloat(GenomeVariant* variant)
        {
            return &variant->mFloat;
        }

        public static float* GetVector3(GenomeVariant* variant)
        {
            return variant->mVector;
        }

        public static sbyte** GetString(GenomeVariant* variant)
        {
            return &variant->mString;
        }

        public static sbyte* GetCString(sbyte** str)
        {
            return *str != null ? *str : (sbyte*)Marshal.StringToHGlobalAnsi(string.Empty);
        }

        public static void SetString(GenomeVariant* variant, string value)
        {
            variant->mString = (sbyte*)Marshal.StringToHGlobalAnsi(value ?? string.Empty);
        }
    }
}
