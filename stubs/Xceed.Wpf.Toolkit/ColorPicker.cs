// Stand-in for the Xceed WPF Toolkit ColorPicker, built on the WPF ComboBox listing the named colours.
using System;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Xceed.Wpf.Toolkit
{
    /// <summary>
    /// A drop-down of the named colours. SelectedColor follows the picked entry (a colour that is
    /// not listed is added), IsOpen follows the drop-down, and Opened is raised when it opens.
    /// </summary>
    public class ColorPicker : ComboBox
    {
        public static readonly DependencyProperty SelectedColorProperty = DependencyProperty.Register(
            "SelectedColor", typeof(Color?), typeof(ColorPicker),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnSelectedColorPropertyChanged));

        public static readonly DependencyProperty IsOpenProperty = DependencyProperty.Register(
            "IsOpen", typeof(bool), typeof(ColorPicker),
            new PropertyMetadata(false, (d, e) => ((ColorPicker)d).IsDropDownOpen = (bool)e.NewValue));

        public static readonly RoutedEvent SelectedColorChangedEvent = EventManager.RegisterRoutedEvent(
            "SelectedColorChanged", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<Color?>), typeof(ColorPicker));

        /// <summary>
        /// Only Opened is raised in this stub: closing the drop-down sets IsOpen back to false but
        /// raises no Closed event, which the toolkit's ColorPicker also raises.
        /// </summary>
        public static readonly RoutedEvent OpenedEvent = EventManager.RegisterRoutedEvent(
            "Opened", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(ColorPicker));

        private bool m_Syncing;

        public ColorPicker()
        {
            // Every public static colour property of Colors becomes one entry in this stub, with
            // no separate standard, available or recent colour sections like those of the
            // toolkit's ColorPicker.
            foreach (var property in typeof(Colors).GetProperties(BindingFlags.Public | BindingFlags.Static))
                Items.Add(CreateEntry((Color)property.GetValue(null, null), property.Name));
        }

        public Color? SelectedColor
        {
            get { return (Color?)GetValue(SelectedColorProperty); }
            set { SetValue(SelectedColorProperty, value); }
        }

        public bool IsOpen
        {
            get { return (bool)GetValue(IsOpenProperty); }
            set { SetValue(IsOpenProperty, value); }
        }

        public event RoutedPropertyChangedEventHandler<Color?> SelectedColorChanged
        {
            add { AddHandler(SelectedColorChangedEvent, value); }
            remove { RemoveHandler(SelectedColorChangedEvent, value); }
        }

        public event RoutedEventHandler Opened
        {
            add { AddHandler(OpenedEvent, value); }
            remove { RemoveHandler(OpenedEvent, value); }
        }

        private static ComboBoxItem CreateEntry(Color color, string name)
        {
            var panel = new StackPanel { Orientation = Orientation.Horizontal };
            panel.Children.Add(new Rectangle { Width = 14, Height = 14, Margin = new Thickness(0, 0, 4, 0), Fill = new SolidColorBrush(color) });
            panel.Children.Add(new TextBlock { Text = name });
            return new ComboBoxItem { Content = panel, Tag = color };
        }

        private static void OnSelectedColorPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var picker = (ColorPicker)d;
            var color = (Color?)e.NewValue;
            if (!picker.m_Syncing)
            {
                picker.m_Syncing = true;
                var entry = color.HasValue ? picker.Items.OfType<ComboBoxItem>().FirstOrDefault(i => (Color)i.Tag == color.Value) : null;
                if (entry == null && color.HasValue)
                {
                    entry = CreateEntry(color.Value, color.Value.ToString());
                    picker.Items.Add(entry);
                }
                picker.SelectedItem = entry;
                picker.m_Syncing = false;
            }
            picker.RaiseEvent(new RoutedPropertyChangedEventArgs<Color?>((Color?)e.OldValue, color, SelectedColorChangedEvent));
        }

        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);
            if (m_Syncing)
                return;
            m_Syncing = true;
            SelectedColor = (SelectedItem as ComboBoxItem)?.Tag as Color?;
            m_Syncing = false;
        }

        protected override void OnDropDownOpened(EventArgs e)
        {
            base.OnDropDownOpened(e);
            IsOpen = true;
            RaiseEvent(new RoutedEventArgs(OpenedEvent, this));
        }

        protected override void OnDropDownClosed(EventArgs e)
        {
            base.OnDropDownClosed(e);
            IsOpen = false;
        }
    }
}
