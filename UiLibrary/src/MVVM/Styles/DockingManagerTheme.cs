/*
 * Points the docking theme at the XAML resource dictionary that holds the dock panel styles.
 */
using System;
using Xceed.Wpf.AvalonDock.Themes;

namespace UiLibrary.MVVM.Styles
{
    public sealed class DockingManagerTheme : Theme
    {
        public override Uri GetResourceUri()
        {
            return new Uri("/UiLibrary;component/MVVM/Styles/DockPanelsStyle.xaml", UriKind.Relative);
        }
    }
}
