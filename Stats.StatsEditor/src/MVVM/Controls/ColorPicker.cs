/*
 * Extends the toolkit color picker so its popup closes whenever the control's visibility changes
 * and the control takes keyboard focus when the popup opens. The constructor wires both handlers,
 * so every instance behaves this way.
 */
using System.Windows;
using BelraLor.Commands;
using BelraLor.Controls;
using StatsControls = Stats.StatsEditor.MVVM.Controls;

namespace Stats.StatsEditor.MVVM.Controls
{
    public class ColorPicker : Xceed.Wpf.Toolkit.ColorPicker
    {
        public ColorPicker()
        {
            Opened += OnOpened;
            IsVisibleChanged += OnVisibleChanged;
        }

        private void OnVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var picker = sender as ColorPicker;
            if (picker != null && picker.IsOpen == true)
            {
                // Closing on any visibility change keeps the popup from staying open over a picker
                // that has been hidden.
                picker.IsOpen = false;
            }
        }

        void OnOpened(object sender, RoutedEventArgs routedEventArgs)
        {
            this.Focus();
        }
    }
}
