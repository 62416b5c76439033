/*
 * Registers a window class and creates the program's top-level main window through P/Invoke into
 * user32 and kernel32, and exposes further user32 calls for showing, updating, moving, retitling,
 * closing and messaging that window. CreateMainWindow fills a WNDCLASSEXW with the caller's window
 * procedure pointer and the module handle of the process's executable, registers it under a fixed
 * class name, then creates a window of that class. Registration has to come first, because
 * CreateWindowExW finds the class by name. NativeUnhandledExceptionHandler has the
 * UnhandledExceptionCallBack shape, so it can be passed to SetUnhandledExceptionFilter.
 */
using System;
using System.Runtime.InteropServices;

/// <summary>
/// Filter handed to SetUnhandledExceptionFilter; returns what the filter decides for the exception.
/// </summary>
public unsafe delegate int UnhandledExceptionCallBack(_EXCEPTION_POINTERS* exceptionInfo);

/// <summary>
/// The Win32 calls the program's start makes to own its native main window.
/// </summary>
internal static unsafe class Module1
{
    /// <summary>
    /// Registration and creation both refer to the class by this name, so the two calls must use
    /// the same string.
    /// </summary>
    const string WindowClassName = "GlassesWindow";
    /// <summary>
    /// The whole client area is redrawn whenever the window's width or height changes.
    /// </summary>
    const uint CS_HREDRAW = 0x2, CS_VREDRAW = 0x1;
    const uint WS_OVERLAPPEDWINDOW = 0x00CF0000;
    /// <summary>
    /// 0x80000000 does not fit in an int, so the unchecked cast yields int.MinValue, which Win32
    /// reads as "let the system choose".
    /// </summary>
    const int CW_USEDEFAULT = unchecked((int)0x80000000);
    const int EXCEPTION_CONTINUE_SEARCH = 0;

    /// <summary>
    /// The sequential, Unicode layout matches the native WNDCLASSEXW, and it makes the string
    /// fields marshal as UTF-16 pointers.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    struct WNDCLASSEXW
    {
        public uint cbSize;
        public uint style;
        public IntPtr lpfnWndProc;
        public int cbClsExtra;
        public int cbWndExtra;
        public IntPtr hInstance;
        public IntPtr hIcon;
        public IntPtr hCursor;
        public IntPtr hbrBackground;
        public string lpszMenuName;
        public string lpszClassName;
        public IntPtr hIconSm;
    }

    [DllImport("user32.dll", CharSet = CharSet.Unicode)]
    static extern ushort RegisterClassExW(ref WNDCLASSEXW windowClass);

    [DllImport("user32.dll", CharSet = CharSet.Unicode)]
    static extern HWND__* CreateWindowExW(uint exStyle, string className, string windowName, uint style,
        int x, int y, int width, int height, HWND__* parent, IntPtr menu, IntPtr instance, IntPtr param);

    [DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
    static extern IntPtr GetModuleHandleW(string moduleName);

    [DllImport("user32.dll")]
    internal static extern int ShowWindow(HWND__* hWnd, int command);

    [DllImport("user32.dll")]
    internal static extern int UpdateWindow(HWND__* hWnd);

    [DllImport("user32.dll")]
    internal static extern int CloseWindow(HWND__* hWnd);

    [DllImport("user32.dll")]
    internal static extern int DestroyWindow(HWND__* hWnd);

    [DllImport("user32.dll", CharSet = CharSet.Unicode)]
    internal static extern int SetWindowTextW(HWND__* hWnd, string text);

    [DllImport("user32.dll")]
    internal static extern int MoveWindow(HWND__* hWnd, int x, int y, int width, int height, int repaint);

    [DllImport("user32.dll")]
    internal static extern long SendMessageW(HWND__* hWnd, uint message, ulong wParam, long lParam);

    [DllImport("user32.dll")]
    internal static extern long DefWindowProcW(HWND__* hWnd, uint message, ulong wParam, long lParam);

    [DllImport("kernel32.dll")]
    internal static extern IntPtr SetUnhandledExceptionFilter(UnhandledExceptionCallBack filter);

    /// <summary>
    /// Lets the exception go on to the next handler, so the system's error reporting sees it.
    /// </summary>
    internal static int NativeUnhandledExceptionHandler(_EXCEPTION_POINTERS* exceptionInfo)
    {
        return EXCEPTION_CONTINUE_SEARCH;
    }

    /// <summary>
    /// Registers the main window class with the given window procedure and creates the window.
    /// </summary>
    internal static HWND__* CreateMainWindow(IntPtr wndProc, string title)
    {
        // cbSize must equal the marshalled size of the struct for RegisterClassExW to accept it.
        // Fields that are not set stay zero or null.
        var windowClass = new WNDCLASSEXW
        {
            cbSize = (uint)Marshal.SizeOf(typeof(WNDCLASSEXW)),
            style = CS_HREDRAW | CS_VREDRAW,
            lpfnWndProc = wndProc,
            hInstance = GetModuleHandleW(null),
            lpszClassName = WindowClassName
        };
        RegisterClassExW(ref windowClass);
        // CW_USEDEFAULT in the x and width slots lets the system place and size the window. A null
        // parent makes it a top-level window.
        return CreateWindowExW(0, WindowClassName, title, WS_OVERLAPPEDWINDOW, CW_USEDEFAULT, CW_USEDEFAULT,
            CW_USEDEFAULT, CW_USEDEFAULT, null, IntPtr.Zero, windowClass.hInstance, IntPtr.Zero);
    }
}
