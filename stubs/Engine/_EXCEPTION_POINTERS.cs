// Stand-in for the native exception record pointers (windows.h _EXCEPTION_POINTERS) that the host
// hands to an unhandled-exception filter: an opaque struct used only through a pointer.
public struct _EXCEPTION_POINTERS
{
    public System.IntPtr ExceptionRecord;
    public System.IntPtr ContextRecord;
}
