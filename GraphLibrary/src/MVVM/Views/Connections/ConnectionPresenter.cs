/*
 * Gives connection presenters their own default style key, so a theme can style them separately
 * from plain content presenters.
 */
using System.Windows;
using System.Windows.Controls;

namespace GraphLibrary.MVVM.Views.Connections
{
    public class ConnectionPresenter : ContentPresenter
    {
        static ConnectionPresenter()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(ConnectionPresenter), new FrameworkPropertyMetadata(typeof(ConnectionPresenter)));
        }
    }
}
