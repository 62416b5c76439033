/*
 * Opaque 8-byte value type with no managed fields, laid out to match a native C++ class.
 */
using System.Runtime.InteropServices;

namespace ecs {
	[StructLayout(LayoutKind.Sequential, Size = 8)]
	[System.Runtime.CompilerServices.NativeCppClass]
	internal unsafe struct EntityHandle {
	}
}
