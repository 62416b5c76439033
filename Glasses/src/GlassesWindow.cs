/*
 * Owns the native main window and the WPF content hosted inside it. The constructor creates the
 * native window with a managed window procedure, then hosts the editor's WPF content in a child
 * HwndSource of that window. The window procedure keeps the child sized to the client area, raises
 * Closing on a close request and destroys the window only if no handler cancelled, and on destroy
 * shuts down the WPF application. Key presses in the WPF content are forwarded to the service
 * manager unless the level view has focus.
 */
using EditorFramework.Interfaces;
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;

namespace Glasses
{
    public class GlassesWindow : IMainWindow, IDisposable
    {
        /// <summary>
        /// Raised from WndProc on WM_CLOSE; GlassesApp subscribes its OnClosing handler here.
        /// </summary>
        public event System.ComponentModel.CancelEventHandler Closing;

        /// <summary>
        /// Keeps the WndProc delegate reachable while native code can call it through its function
        /// pointer; it is freed in Dispose.
        /// </summary>
        private GCHandle m_WndProcCallbackHandle;
        private unsafe delegate long WndProcDelegate(HWND__* hWnd, uint message, ulong wParam, long lParam);

        private HwndSource m_WpfSource = null;
        IntPtr m_Handle = IntPtr.Zero;

        /// <summary>
        /// The Win32 messages that WndProc handles itself; all other messages go to DefWindowProcW.
        /// </summary>
        const uint WM_SIZE = 0x0005, WM_CLOSE = 0x0010, WM_DESTROY = 0x0002;
        const int WS_CHILD = 0x40000000, WS_VISIBLE = 0x10000000;

        /// <summary>
        /// Creates the native main window, with this object's window procedure, and hosts the
        /// editor's WPF content in a child HwndSource.
        /// </summary>
        public unsafe GlassesWindow()
        {
            WndProcDelegate wndProc = WndProc;
            m_WndProcCallbackHandle = GCHandle.Alloc(wndProc);
            // The GCHandle is taken before the function pointer is handed out. m_Title is already
            // "Glasses" here, because field initializers run before the constructor body.
            m_Handle = (IntPtr)Module1.CreateMainWindow(Marshal.GetFunctionPointerForDelegate(wndProc), m_Title);

            HwndSourceParameters parameters = new HwndSourceParameters("EditorWindowContent");
            // With the native window as parent and the child style, the WPF content lives inside
            // that window's client area.
            parameters.ParentWindow = m_Handle;
            parameters.WindowStyle = WS_CHILD | WS_VISIBLE;
            m_WpfSource = new HwndSource(parameters);
            m_WpfSource.RootVisual = new EditorFramework.Windows.EditorWindowContent();
            // WpfContent casts RootVisual, so RootVisual must be set before this line.
            WpfContent.KeyDown += OnContentKeyDown;
        }

        /// <summary>
        /// A key pressed in the window goes to the services (the shortcuts, the interaction
        /// modes), as one pressed in the level view does; the level view hands on its own keys.
        /// </summary>
        private void OnContentKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            System.Windows.Forms.Form levelView = AlnoTix.ToolFramework.Instance.RenderForm;
            if (levelView != null && levelView.ContainsFocus)
                return;
            // Alt combinations arrive as Key.System, with the actual key held in SystemKey.
            System.Windows.Input.Key key = e.Key == System.Windows.Input.Key.System ? e.SystemKey : e.Key;
            System.Windows.Forms.Keys keys = (System.Windows.Forms.Keys)System.Windows.Input.KeyInterop.VirtualKeyFromKey(key);
            System.Windows.Input.ModifierKeys modifiers = System.Windows.Input.Keyboard.Modifiers;
            // The held modifiers are added as WinForms flags; for example, Ctrl+S becomes Keys.S |
            // Keys.Control.
            if ((modifiers & System.Windows.Input.ModifierKeys.Control) != 0)
                keys |= System.Windows.Forms.Keys.Control;
            if ((modifiers & System.Windows.Input.ModifierKeys.Shift) != 0)
                keys |= System.Windows.Forms.Keys.Shift;
            if ((modifiers & System.Windows.Input.ModifierKeys.Alt) != 0)
                keys |= System.Windows.Forms.Keys.Alt;
            AlnoTix.ToolFramework.Instance.ServiceManagerInstance.KeyDown(this, new System.Windows.Forms.KeyEventArgs(keys));
        }

        /// <summary>
        /// Keeps the content filling the window, and turns a close request into Closing: a handler
        /// that cancels keeps the window open.
        /// </summary>
        private unsafe long WndProc(HWND__* hWnd, uint message, ulong wParam, long lParam)
        {
            switch (message)
            {
                case WM_SIZE:
                    if (m_WpfSource != null)
                        Module1.MoveWindow((HWND__*)m_WpfSource.Handle.ToPointer(), 0, 0, (int)(lParam & 0xFFFF), (int)((lParam >> 16) & 0xFFFF), 1);
                    return 0;
                case WM_CLOSE:
                    System.ComponentModel.CancelEventArgs args = new System.ComponentModel.CancelEventArgs();
                    // With no subscriber, Cancel stays false and the window is destroyed.
                    Closing?.Invoke(this, args);
                    if (!args.Cancel)
                        Module1.DestroyWindow(hWnd);
                    return 0;
                case WM_DESTROY:
                    // This is what ends the application, since GlassesApp sets explicit shutdown.
                    Application.Current.Shutdown();
                    return 0;
            }
            return Module1.DefWindowProcW(hWnd, message, wParam, lParam);
        }

        private void FreeWndProcCallbackHandle()
        {
            m_WndProcCallbackHandle.Free();
        }

        public unsafe void Show()
        {
            // Called from GlassesApp.ShowWindow as the last step of Start.
            Module1.ShowWindow((HWND__*)m_Handle.ToPointer(), 3);
            Module1.UpdateWindow((HWND__*)m_Handle.ToPointer());
        }

        public EditorFramework.Windows.EditorWindowContent WpfContent
        {
            get
            {
                return (EditorFramework.Windows.EditorWindowContent)m_WpfSource.RootVisual;
            }
        }

        /// <summary>
        /// Shows the WinForms main dock panel as the document of the window's docking manager; the
        /// WPF panels dock around it.
        /// </summary>
        public void SetMainDockPanel(System.Windows.Forms.Control dockPanel)
        {
            Xceed.Wpf.AvalonDock.Layout.LayoutDocument document = new Xceed.Wpf.AvalonDock.Layout.LayoutDocument();
            document.Title = "Level";
            document.CanClose = false;
            document.CanFloat = false;
            // WindowsFormsHost lets the WinForms panel sit inside WPF layout.
            document.Content = new System.Windows.Forms.Integration.WindowsFormsHost { Child = dockPanel };
            // The pane is added next to the panes already in the docking manager's root panel.
            WpfContent.DockingManager.Layout.RootPanel.Children.Add(new Xceed.Wpf.AvalonDock.Layout.LayoutDocumentPane(document));
        }

        private string m_Title = "Glasses";

        /// <summary>
        /// The caption of the native window.
        /// </summary>
        public unsafe string Title
        {
            get { return m_Title; }
            set
            {
                m_Title = value;
                // The getter returns the cached m_Title, and the setter updates both it and the
                // native caption.
                Module1.SetWindowTextW((HWND__*)m_Handle.ToPointer(), value);
            }
        }

        public virtual IntPtr Handle
        {
            get
            {
                return m_Handle;
            }
        }

        public virtual FrameworkElement Content
        {
            get
            {
                return (FrameworkElement)m_WpfSource.RootVisual;
            }
        }

        /// <summary>
        /// Only the GCHandle is released here; the window procedure delegate can then be collected,
        /// so the native window should no longer be sending messages by this point.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                FreeWndProcCallbackHandle();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
