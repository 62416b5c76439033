using EditorFramework.Interfaces;
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;

namespace Glasses
{
    /// <summary>
    /// Main editor window: a native handle whose WPF content is hosted through an HwndSource.
    /// </summary>
    public class GlassesWindow : IMainWindow, IDisposable
    {
        public event System.ComponentModel.CancelEventHandler Closing;

        /// <summary>
        /// Keeps the window-procedure delegate reachable while native code can still call it.
        /// </summary>
        private GCHandle m_WndProcCallbackHandle;
        private unsafe delegate long WndProcDelegate(HWND__* hWnd, uint message, ulong wParam, long lParam);

        private HwndSource m_WpfSource = null;
        IntPtr m_Handle = IntPtr.Zero;

        /// <summary>
        /// GCHandle.Free throws if the handle was never allocated or is already freed, so Dispose
        /// must run only once, after allocation.
        /// </summary>
        private void FreeWndProcCallbackHandle()
        {
            m_WndProcCallbackHandle.Free();
        }

        public unsafe void Show()
        {
            Module1.ShowWindow((HWND__*)m_Handle.ToPointer(), 3);
            Module1.UpdateWindow((HWND__*)(void*)m_Handle.ToPointer());
        }

        /// <summary>
        /// Same root visual as Content, typed as the editor's window content.
        /// </summary>
        public EditorFramework.Windows.EditorWindowContent WpfContent
        {
            get
            {
                return (EditorFramework.Windows.EditorWindowContent)m_WpfSource.RootVisual;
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
