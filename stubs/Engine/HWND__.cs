// Stand-in for the native window handle type of the host (windows.h HWND__), as the decompiled
// C++/CLI code names it: an opaque struct that is only ever used through a pointer.
public struct HWND__
{
    public int unused;
}
