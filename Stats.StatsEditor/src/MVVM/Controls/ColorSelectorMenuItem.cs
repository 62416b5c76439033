/*
 * Menu item that carries a nullable color as a bindable dependency property, defaulting to null,
 * so menu markup can bind a chosen color to the item.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Stats.StatsEditor.MVVM.Controls
{
    public sealed class ColorSelectorMenuItem : MenuItem
    {
        public static readonly DependencyProperty SelectedColorProperty =
            DependencyProperty.Register("SelectedColor", typeof(Color?), typeof(ColorSelectorMenuItem),
                new PropertyMetadata(null));

        public Color? SelectedColor
        {
            get { return (Color?) GetValue(SelectedColorProperty); }
            set { SetValue(SelectedColorProperty, value); }
        }
    }
}
