/*
 * Main window contract: a settable title, a native window handle and a WPF root content element.
 */
using System;
using System.Windows;

namespace EditorFramework.Interfaces
{
    public interface IMainWindow
    {
        string Title { get; set; }
        System.IntPtr Handle { get; }

        FrameworkElement Content { get; }
    }
}
