/*
 * Gives managed code value types whose byte sizes match native C++ classes, so such objects can be
 * embedded, copied or pointed to without describing their contents. Each struct uses sequential
 * layout with an explicit Size and declares a single field at offset 0; the rest of each block has
 * no named field. The types are grouped by namespace (rf, rf.details, sm, ww, std), and none holds
 * methods or refers to another. The Size values are the only record of each object's extent, and
 * nothing here checks them, so changing one changes the size of every copy and array element of
 * that type.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace rf
{
/// <summary>
/// Sequential layout puts width at offset 0, and Size pads the struct to 16 bytes, leaving 12
/// trailing bytes with no field; each struct below whose Size exceeds its field has the same kind
/// of unnamed tail.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 16)]
[NativeCppClass]
struct TextureDimensions
{
    int width;
}


[StructLayout(LayoutKind.Sequential, Size = 32)]
[NativeCppClass]
struct TexturedFont
{
    /// <summary>
    /// vfptr fills the first 8 of the 32 bytes; the other 24 can be read only as raw memory.
    /// </summary>
    long vfptr;
}


[StructLayout(LayoutKind.Sequential, Size = 8)]
[NativeCppClass]
struct Window
{
    /// <summary>
    /// Here Size equals the one long's 8 bytes, so the struct consists of exactly that field.
    /// </summary>
    long window;
}


[StructLayout(LayoutKind.Sequential, Size = 8)]
[NativeCppClass]
struct WindowCloseEvent
{
    long vfptr;
}


[StructLayout(LayoutKind.Sequential, Size = 16)]
[NativeCppClass]
struct WindowDisplayChangedEvent
{
    long width_displaychanged;
}


[StructLayout(LayoutKind.Sequential, Size = 8)]
[NativeCppClass]
struct WindowEventListener
{
    long vfptr;
}


[StructLayout(LayoutKind.Sequential, Size = 8)]
[NativeCppClass]
struct WindowManager
{
    long windowmanager;
}


[StructLayout(LayoutKind.Sequential, Size = 40)]
[NativeCppClass]
struct WindowResizeEvent
{
    long vfptr;
}

}

namespace rf
{
namespace details
{

/// <summary>
/// UnsafeValueType marks the type as holding an unmanaged buffer that might overflow, so the JIT
/// can add overrun checks for locals of it; with 2856 bytes and one 8-byte field, nearly all of the
/// struct is unnamed.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 2856)]
[UnsafeValueType]
[NativeCppClass]
struct RendererBase
{
    long vfptr;
}

}}

namespace sm
{

/// <summary>
/// m00 takes 4 of the 48 bytes, leaving 44 unnamed.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 48)]
[NativeCppClass]
struct Matrix3x3
{
    float m00;
}


/// <summary>
/// Only 4 of the 64 bytes are named.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 64)]
[NativeCppClass]
struct Matrix4x4
{
    float m00;
}


[StructLayout(LayoutKind.Sequential, Size = 16)]
[NativeCppClass]
struct Quaternion
{
    float x;
}


[StructLayout(LayoutKind.Sequential, Size = 16)]
[NativeCppClass]
struct Vector3
{
    float x;
}


/// <summary>
/// Vector3 above and Vector4 both reserve 16 bytes behind a single float.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 16)]
[NativeCppClass]
struct Vector4
{
    float x;
}

}

namespace ww
{
/// <summary>
/// The outer struct spans 2232 bytes; the nested type declarations add nothing to that size, so
/// vfptr is its only field.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 2232)]
[NativeCppClass]
[UnsafeValueType]
struct WwiseManager
{
    long vfptr;

    // Nested Types
    [StructLayout(LayoutKind.Sequential, Size = 16)]
    [NativeCppClass]
    internal struct PauseAudioDesc
    {
        long id;
    }



    [StructLayout(LayoutKind.Sequential, Size = 24)]
    [NativeCppClass]
    internal struct RumbleDevice
    {
        long device;
    }



    /// <summary>
    /// Public, unlike the two internal nested structs, and CLSCompliant(false) exempts this public
    /// type from CLS compliance checking.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 16)]
    [NativeCppClass]
    [CLSCompliant(false)]
    public struct WwiseCallbackEvent
    {
        long default_stream_mgr;
    }
}
}

namespace std
{

/// <summary>
/// In each _Atomic_ struct here, Size equals the field width (2, 4 or 8 bytes), so the field covers
/// the whole object; _Atomic_long and _Atomic_ulong use a 4-byte int.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 8)]
[NativeCppClass]
struct _Atomic_address
{
    long _Storage;
}


[StructLayout(LayoutKind.Sequential, Size = 2)]
[NativeCppClass]
struct _Atomic_char16_t
{
    short _Storage;
}


[StructLayout(LayoutKind.Sequential, Size = 4)]
[NativeCppClass]
struct _Atomic_char32_t
{
    int _Storage;
}


[StructLayout(LayoutKind.Sequential, Size = 4)]
[NativeCppClass]
struct _Atomic_int
{
    int _Storage;
}


[StructLayout(LayoutKind.Sequential, Size = 8)]
[NativeCppClass]
struct _Atomic_llong
{
    long _Storage;
}


[StructLayout(LayoutKind.Sequential, Size = 4)]
[NativeCppClass]
struct _Atomic_long
{
    int _Storage;
}


[StructLayout(LayoutKind.Sequential, Size = 2)]
[NativeCppClass]
struct _Atomic_short
{
    short _Storage;
}


[StructLayout(LayoutKind.Sequential, Size = 4)]
[NativeCppClass]
struct _Atomic_uint
{
    int _Storage;
}


[StructLayout(LayoutKind.Sequential, Size = 8)]
[NativeCppClass]
struct _Atomic_ullong
{
    long _Storage;
}


[StructLayout(LayoutKind.Sequential, Size = 4)]
[NativeCppClass]
struct _Atomic_ulong
{
    int _Storage;
}


[StructLayout(LayoutKind.Sequential, Size = 2)]
[NativeCppClass]
struct _Atomic_ushort
{
    short _Storage;
}


[StructLayout(LayoutKind.Sequential, Size = 2)]
[NativeCppClass]
struct _Atomic_wchar_t
{
    short _Storage;
}


/// <summary>
/// 8 bytes, exactly _Myproxy, while _Iterator_base12 below has the same field in 16 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 8)]
[NativeCppClass]
struct _Container_base12
{
    long _Myproxy;
}


[StructLayout(LayoutKind.Sequential, Size = 16)]
[NativeCppClass]
struct _Container_proxy
{
    long _Mycont;
}


[StructLayout(LayoutKind.Sequential, Size = 8)]
[NativeCppClass]
struct _Facet_base
{
    long vfptr;
}


[StructLayout(LayoutKind.Sequential, Size = 16)]
[NativeCppClass]
struct _Generic_error_category
{
    long vfptr;
}


[StructLayout(LayoutKind.Sequential, Size = 16)]
[NativeCppClass]
struct _Iostream_error_category
{
    long vfptr;
}


[StructLayout(LayoutKind.Sequential, Size = 16)]
[NativeCppClass]
struct _Iterator_base12
{
    long _Myproxy;
}


[StructLayout(LayoutKind.Sequential, Size = 16)]
[NativeCppClass]
struct _Ref_count_base
{
    long vfptr;
}


/// <summary>
/// _System_error and system_error below are both 40 bytes with one 8-byte field first.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 40)]
[NativeCppClass]
struct _System_error
{
    long vfptr;
}


[StructLayout(LayoutKind.Sequential, Size = 16)]
[NativeCppClass]
struct _System_error_category
{
    long vfptr;
}


/// <summary>
/// 24 bytes, of which the field covers the first 8.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 24)]
[NativeCppClass]
struct __non_rtti_object
{ 
    long std__bad_typeid_m_what;
}


/// <summary>
/// Size 4 equals its int, so there is no unnamed tail.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 4)]
[NativeCppClass]
struct atomic_flag
{
    int _My_flag;
}


[StructLayout(LayoutKind.Sequential, Size = 24)]
[NativeCppClass]
struct bad_array_new_length
{
    long std__bad_alloc_vfptr;
}


[StructLayout(LayoutKind.Sequential, Size = 24)]
[NativeCppClass]
struct bad_function_call
{
    long std__exception_vfptr;
}


[StructLayout(LayoutKind.Sequential, Size = 24)]
[NativeCppClass]
struct bad_typeid
{
    long std__bad_typeid_vfptr;
}


[StructLayout(LayoutKind.Sequential, Size = 24)]
[NativeCppClass]
struct bad_weak_ptr
{
    long std__exception_vfptr;
}


[StructLayout(LayoutKind.Sequential, Size = 16)]
[NativeCppClass]
struct error_category
{
    long vfptr;
}


[StructLayout(LayoutKind.Sequential, Size = 16)]
[NativeCppClass]
struct error_code
{
    long cat;
}


[StructLayout(LayoutKind.Sequential, Size = 16)]
[NativeCppClass]
struct error_condition
{
    long category;
}


[StructLayout(LayoutKind.Sequential, Size = 24)]
[NativeCppClass]
struct nested_exception
{
    long std__exception_vfptr;
}


/// <summary>
/// The field occupies the first 8 of the 40 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 40)]
[NativeCppClass]
struct system_error
{
    long std__exception_vfptr;
}

} // namespace std
