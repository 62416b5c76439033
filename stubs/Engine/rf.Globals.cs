using System;
using System.Runtime.InteropServices;

// Stand-in for the render framework's free functions (namespace-level functions of rf). Nothing is
// rendered: a requested screenshot is reported at once, with no file written.
namespace rf
{
    public static unsafe partial class Globals
    {
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate void ScreenshotCallback();

        public static void RequestScreenshot(int frameId, string fileName, int size, IntPtr callback)
        {
            if (callback != IntPtr.Zero)
                Marshal.GetDelegateForFunctionPointer(callback, typeof(ScreenshotCallback)).DynamicInvoke();
        }
    }
}
