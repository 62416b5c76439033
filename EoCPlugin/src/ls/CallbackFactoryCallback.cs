/*
 * Opaque 16-byte value type with no managed fields, laid out to match a native C++ class.
 */
using System.Runtime.InteropServices;

namespace ls {
	[StructLayout(LayoutKind.Sequential, Size = 16)]
	[System.Runtime.CompilerServices.NativeCppClass]
	internal unsafe struct CallbackFactoryCallback {
	}
}
