// Stand-in for the Xceed WPF Toolkit PropertyItem: one row of the property grid, over the WPF HeaderedContentControl.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Xceed.Wpf.Toolkit.PropertyGrid
{
    /// <summary>
    /// One property of the grid's selected objects: the header shows DisplayName and the content
    /// is the editor. Value holds the common value of all targets (null when they differ);
    /// setting it writes every target and raises the grid's PropertyValueChanged. Instance is the
    /// edited object, or null when several objects are edited at once.
    /// </summary>
    public class PropertyItem : HeaderedContentControl
    {
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
            "Value", typeof(object), typeof(PropertyItem),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnValuePropertyChanged));

        private readonly IList<object> m_Targets;
        private bool m_Reading;

        internal PropertyItem(PropertyGrid grid, PropertyDescriptor descriptor, IList<object> targets)
        {
            ParentElement = grid;
            PropertyDescriptor = descriptor;
            m_Targets = targets;
            Instance = targets.Count == 1 ? targets[0] : null;
            Header = DisplayName;
            ToolTip = string.IsNullOrEmpty(Description) ? null : Description;
            ReadValue();
        }

        public object Value
        {
            get { return GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        public object Instance { get; private set; }

        public FrameworkElement ParentElement { get; private set; }

        public PropertyDescriptor PropertyDescriptor { get; private set; }

        public Type PropertyType
        {
            get { return PropertyDescriptor.PropertyType; }
        }

        public string PropertyName
        {
            get { return PropertyDescriptor.Name; }
        }

        public string DisplayName
        {
            get { return PropertyDescriptor.DisplayName; }
        }

        public string Description
        {
            get { return PropertyDescriptor.Description; }
        }

        public string Category
        {
            get { return PropertyDescriptor.Category; }
        }

        public bool IsReadOnly
        {
            get { return PropertyDescriptor.IsReadOnly; }
        }

        public FrameworkElement Editor
        {
            get { return Content as FrameworkElement; }
            internal set { Content = value; }
        }

        internal IEnumerable<object> Targets
        {
            get { return m_Targets; }
        }

        /// <summary>Re-reads the value from the targets without writing it back.</summary>
        internal void ReadValue()
        {
            var values = m_Targets.Select(t => PropertyDescriptor.GetValue(t)).ToList();
            m_Reading = true;
            Value = values.Count > 0 && values.All(v => Equals(v, values[0])) ? values[0] : null;
            m_Reading = false;
        }

        private static void OnValuePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var item = (PropertyItem)d;
            if (item.m_Reading || item.IsReadOnly)
                return;

            object value = e.NewValue;
            try
            {
                var text = value as string;
                if (text != null && item.PropertyType != typeof(string) && item.PropertyType != typeof(object)
                    && item.PropertyDescriptor.Converter.CanConvertFrom(typeof(string)))
                    value = item.PropertyDescriptor.Converter.ConvertFromString(text);

                foreach (var target in item.m_Targets)
                    item.PropertyDescriptor.SetValue(target, value);
            }
            catch (Exception)
            {
                // Text that does not convert, or a setter that refuses the value, leaves the
                // targets as they were and shows their value again.
                item.ReadValue();
                return;
            }

            (item.ParentElement as PropertyGrid)?.OnPropertyValueChanged(item, e.OldValue, value);
        }
    }

    public delegate void PropertyValueChangedEventHandler(object sender, PropertyValueChangedEventArgs e);

    public class PropertyValueChangedEventArgs : RoutedEventArgs
    {
        public PropertyValueChangedEventArgs(RoutedEvent routedEvent, object source, object oldValue, object newValue)
            : base(routedEvent, source)
        {
            OldValue = oldValue;
            NewValue = newValue;
        }

        public object OldValue { get; private set; }

        public object NewValue { get; private set; }
    }
}
