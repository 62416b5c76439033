// Stand-in for the Xceed WPF Toolkit PropertyGrid, over the WPF ItemsControl: lists the selected objects' properties with editors.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;
using Xceed.Wpf.Toolkit.PropertyGrid.Editors;

namespace Xceed.Wpf.Toolkit.PropertyGrid
{
    /// <summary>
    /// Shows one PropertyItem per browsable property that all SelectedObjects share, ordered by
    /// category (CategoryOrder, when IsCategorized), then PropertyOrder, then display name. The
    /// editor is the ITypeEditor named by an [Editor] attribute, else a combo box for
    /// [ItemsSource], enums and booleans, else a text box converting through the property's
    /// TypeConverter.
    /// </summary>
    public class PropertyGrid : ItemsControl
    {
        public static readonly DependencyProperty SelectedObjectProperty = DependencyProperty.Register(
            "SelectedObject", typeof(object), typeof(PropertyGrid), new PropertyMetadata(null, OnSelectedObjectChanged));

        public static readonly DependencyProperty IsCategorizedProperty = DependencyProperty.Register(
            "IsCategorized", typeof(bool), typeof(PropertyGrid), new PropertyMetadata(true, (d, e) => ((PropertyGrid)d).Update()));

        public static readonly RoutedEvent PropertyValueChangedEvent = EventManager.RegisterRoutedEvent(
            "PropertyValueChanged", RoutingStrategy.Bubble, typeof(PropertyValueChangedEventHandler), typeof(PropertyGrid));

        private readonly ObservableCollection<object> m_SelectedObjects = new ObservableCollection<object>();
        private readonly ObservableCollection<PropertyItem> m_Properties = new ObservableCollection<PropertyItem>();
        private bool m_SettingSelectedObject;

        public PropertyGrid()
        {
            ItemsSource = m_Properties;
            m_SelectedObjects.CollectionChanged += (s, e) => Update();
        }

        public object SelectedObject
        {
            get { return GetValue(SelectedObjectProperty); }
            set { SetValue(SelectedObjectProperty, value); }
        }

        /// <summary>The edited objects; SelectedObject sets it to that one object.</summary>
        public IList SelectedObjects
        {
            get { return m_SelectedObjects; }
        }

        public bool IsCategorized
        {
            get { return (bool)GetValue(IsCategorizedProperty); }
            set { SetValue(IsCategorizedProperty, value); }
        }

        public IList Properties
        {
            get { return m_Properties; }
        }

        public event PropertyValueChangedEventHandler PropertyValueChanged
        {
            add { AddHandler(PropertyValueChangedEvent, value); }
            remove { RemoveHandler(PropertyValueChangedEvent, value); }
        }

        private static void OnSelectedObjectChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var grid = (PropertyGrid)d;
            grid.m_SettingSelectedObject = true;
            grid.m_SelectedObjects.Clear();
            if (e.NewValue != null)
                grid.m_SelectedObjects.Add(e.NewValue);
            grid.m_SettingSelectedObject = false;
            grid.Update();
        }

        internal void OnPropertyValueChanged(PropertyItem item, object oldValue, object newValue)
        {
            RaiseEvent(new PropertyValueChangedEventArgs(PropertyValueChangedEvent, item, oldValue, newValue));
        }

        /// <summary>Rebuilds the property items from the selected objects.</summary>
        public void Update()
        {
            if (m_SettingSelectedObject)
                return;

            foreach (var old in m_Properties)
                foreach (var target in old.Targets)
                    old.PropertyDescriptor.RemoveValueChanged(target, OnTargetValueChanged);
            m_Properties.Clear();

            var targets = m_SelectedObjects.Where(o => o != null).ToList();
            if (targets.Count == 0)
                return;

            var descriptors = TypeDescriptor.GetProperties(targets[0]).Cast<PropertyDescriptor>()
                .Where(p => p.IsBrowsable)
                .Where(p => targets.Skip(1).All(t => TypeDescriptor.GetProperties(t)
                    .Cast<PropertyDescriptor>().Any(o => o.Name == p.Name && o.PropertyType == p.PropertyType)))
                .ToList();

            var categoryOrders = TypeDescriptor.GetAttributes(targets[0]).OfType<CategoryOrderAttribute>()
                .GroupBy(a => a.CategoryValue).ToDictionary(g => g.Key, g => g.First().Order);

            var ordered = descriptors
                .OrderBy(p => IsCategorized ? (categoryOrders.TryGetValue(p.Category, out int order) ? order : int.MaxValue) : 0)
                .ThenBy(p => IsCategorized ? p.Category : string.Empty, StringComparer.CurrentCulture)
                .ThenBy(p => p.Attributes.OfType<PropertyOrderAttribute>().FirstOrDefault()?.Order ?? 0)
                .ThenBy(p => p.DisplayName, StringComparer.CurrentCulture);

            foreach (var descriptor in ordered)
            {
                var own = targets.Select(t => TypeDescriptor.GetProperties(t)[descriptor.Name] ?? descriptor).ToList();
                var item = new PropertyItem(this, descriptor, targets);
                item.Editor = CreateEditor(item);
                for (int i = 0; i < targets.Count; ++i)
                    own[i].AddValueChanged(targets[i], OnTargetValueChanged);
                m_Properties.Add(item);
            }
        }

        private void OnTargetValueChanged(object sender, EventArgs e)
        {
            foreach (var item in m_Properties.Where(i => i.Targets.Contains(sender)))
                item.ReadValue();
        }

        private static FrameworkElement CreateEditor(PropertyItem item)
        {
            foreach (var attribute in item.PropertyDescriptor.Attributes.OfType<EditorAttribute>())
            {
                var editorType = Type.GetType(attribute.EditorTypeName);
                if (editorType != null && typeof(ITypeEditor).IsAssignableFrom(editorType))
                    return ((ITypeEditor)Activator.CreateInstance(editorType)).ResolveEditor(item);
            }

            var binding = new Binding("Value")
            {
                Source = item,
                Mode = item.IsReadOnly ? BindingMode.OneWay : BindingMode.TwoWay
            };

            var itemsSource = item.PropertyDescriptor.Attributes.OfType<ItemsSourceAttribute>().FirstOrDefault();
            if (itemsSource != null && typeof(IItemsSource).IsAssignableFrom(itemsSource.Type))
            {
                var combo = new ComboBox
                {
                    ItemsSource = ((IItemsSource)Activator.CreateInstance(itemsSource.Type)).GetValues(),
                    DisplayMemberPath = "DisplayName",
                    SelectedValuePath = "Value",
                    IsEnabled = !item.IsReadOnly
                };
                BindingOperations.SetBinding(combo, System.Windows.Controls.Primitives.Selector.SelectedValueProperty, binding);
                return combo;
            }

            var type = Nullable.GetUnderlyingType(item.PropertyType) ?? item.PropertyType;
            if (type == typeof(bool))
            {
                var check = new CheckBox { IsEnabled = !item.IsReadOnly };
                BindingOperations.SetBinding(check, System.Windows.Controls.Primitives.ToggleButton.IsCheckedProperty, binding);
                return check;
            }

            if (type.IsEnum)
            {
                var combo = new ComboBox { ItemsSource = Enum.GetValues(type), IsEnabled = !item.IsReadOnly };
                BindingOperations.SetBinding(combo, System.Windows.Controls.Primitives.Selector.SelectedItemProperty, binding);
                return combo;
            }

            // In this stub every type other than bool and enums, numbers included, gets this text
            // box. The toolkit's PropertyGrid gives numeric properties up/down editors and Color
            // properties a colour picker.
            var text = new TextBox { IsReadOnly = item.IsReadOnly };
            binding.Converter = new TypeConverterValueConverter(item.PropertyDescriptor.Converter);
            binding.UpdateSourceTrigger = UpdateSourceTrigger.LostFocus;
            BindingOperations.SetBinding(text, TextBox.TextProperty, binding);
            return text;
        }

        /// <summary>Shows a value as its converter's text; text goes back as typed, and PropertyItem converts it.</summary>
        private sealed class TypeConverterValueConverter : IValueConverter
        {
            private readonly TypeConverter m_Converter;

            public TypeConverterValueConverter(TypeConverter converter)
            {
                m_Converter = converter;
            }

            public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            {
                if (value == null)
                    return string.Empty;
                return m_Converter.CanConvertTo(typeof(string)) ? m_Converter.ConvertToString(null, culture, value) : value.ToString();
            }

            public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
            {
                return value;
            }
        }
    }
}
