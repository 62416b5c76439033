// Stand-in for the AvalonDock theme base class: a theme names the resource dictionary the docking manager merges.
using System;
using System.Windows;

namespace Xceed.Wpf.AvalonDock.Themes
{
    public abstract class Theme : DependencyObject
    {
        public abstract Uri GetResourceUri();
    }
}
