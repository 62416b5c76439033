// Stand-in for the Xceed WPF Toolkit multi-selection list (Primitives.Selector) and CheckComboBox, built on the WPF ItemsControl.
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Xceed.Wpf.Toolkit.Primitives
{
    /// <summary>
    /// An items control whose items are shown as check boxes. SelectedItems holds the checked
    /// items; SelectedValue is their values joined by Delimiter, and setting it checks the items
    /// whose value (ValueMemberPath, else ToString) it lists.
    /// </summary>
    public class Selector : ItemsControl
    {
        public static readonly DependencyProperty SelectedValueProperty = DependencyProperty.Register(
            "SelectedValue", typeof(string), typeof(Selector),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnSelectedValueChanged));

        public static readonly DependencyProperty DelimiterProperty = DependencyProperty.Register(
            "Delimiter", typeof(string), typeof(Selector), new PropertyMetadata(","));

        public static readonly DependencyProperty ValueMemberPathProperty = DependencyProperty.Register(
            "ValueMemberPath", typeof(string), typeof(Selector), new PropertyMetadata(null));

        private readonly ObservableCollection<object> m_SelectedItems = new ObservableCollection<object>();
        private bool m_Syncing;

        public Selector()
        {
            m_SelectedItems.CollectionChanged += OnSelectedItemsChanged;
        }

        public string SelectedValue
        {
            get { return (string)GetValue(SelectedValueProperty); }
            set { SetValue(SelectedValueProperty, value); }
        }

        public string Delimiter
        {
            get { return (string)GetValue(DelimiterProperty); }
            set { SetValue(DelimiterProperty, value); }
        }

        public string ValueMemberPath
        {
            get { return (string)GetValue(ValueMemberPathProperty); }
            set { SetValue(ValueMemberPathProperty, value); }
        }

        public IList SelectedItems
        {
            get { return m_SelectedItems; }
        }

        protected object GetItemValue(object item)
        {
            if (item == null || string.IsNullOrEmpty(ValueMemberPath))
                return item;
            return item.GetType().GetProperty(ValueMemberPath)?.GetValue(item, null);
        }

        private static void OnSelectedValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var selector = (Selector)d;
            if (selector.m_Syncing)
                return;

            var values = ((string)e.NewValue ?? string.Empty).Split(new[] { selector.Delimiter }, StringSplitOptions.RemoveEmptyEntries);
            selector.m_Syncing = true;
            selector.m_SelectedItems.Clear();
            foreach (object item in selector.Items)
            {
                if (values.Contains(Convert.ToString(selector.GetItemValue(item))))
                    selector.m_SelectedItems.Add(item);
            }
            selector.m_Syncing = false;
            selector.RefreshContainers();
        }

        private void OnSelectedItemsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (m_Syncing)
                return;

            m_Syncing = true;
            SelectedValue = string.Join(Delimiter, m_SelectedItems.Select(item => Convert.ToString(GetItemValue(item))));
            m_Syncing = false;
            RefreshContainers();
        }

        private void RefreshContainers()
        {
            foreach (object item in Items)
            {
                var box = ItemContainerGenerator.ContainerFromItem(item) as CheckBox;
                if (box != null)
                    box.IsChecked = m_SelectedItems.Contains(item);
            }
        }

        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return item is CheckBox;
        }

        /// <summary>
        /// Each item is wrapped in a plain CheckBox here, whereas the toolkit's Selector wraps
        /// items in SelectorItem containers.
        /// </summary>
        protected override DependencyObject GetContainerForItemOverride()
        {
            return new CheckBox();
        }

        /// <summary>
        /// Checking or unchecking a box only updates SelectedItems and SelectedValue in this stub;
        /// it raises no ItemSelectionChanged event like the toolkit's Selector.
        /// </summary>
        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            base.PrepareContainerForItemOverride(element, item);
            var box = (CheckBox)element;
            box.IsChecked = m_SelectedItems.Contains(item);
            box.Checked += (s, e) => { if (!m_SelectedItems.Contains(item)) m_SelectedItems.Add(item); };
            box.Unchecked += (s, e) => m_SelectedItems.Remove(item);
        }
    }
}

namespace Xceed.Wpf.Toolkit
{
    /// <summary>A check-box list with a drop-down state; closing the drop-down ends an edit.</summary>
    public class CheckComboBox : Xceed.Wpf.Toolkit.Primitives.Selector
    {
        public static readonly DependencyProperty IsDropDownOpenProperty = DependencyProperty.Register(
            "IsDropDownOpen", typeof(bool), typeof(CheckComboBox),
            new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                (d, e) => ((CheckComboBox)d).OnIsDropDownOpenChanged((bool)e.OldValue, (bool)e.NewValue)));

        public bool IsDropDownOpen
        {
            get { return (bool)GetValue(IsDropDownOpenProperty); }
            set { SetValue(IsDropDownOpenProperty, value); }
        }

        protected virtual void OnIsDropDownOpenChanged(bool oldValue, bool newValue)
        {
        }

        protected override void OnLostKeyboardFocus(System.Windows.Input.KeyboardFocusChangedEventArgs e)
        {
            base.OnLostKeyboardFocus(e);
            if (!IsKeyboardFocusWithin)
                IsDropDownOpen = false;
        }

        /// <summary>
        /// This stub shows no popup and marks the drop-down open whenever keyboard focus arrives,
        /// then closed once focus leaves the control. The toolkit's CheckComboBox opens it from its
        /// toggle button.
        /// </summary>
        protected override void OnGotKeyboardFocus(System.Windows.Input.KeyboardFocusChangedEventArgs e)
        {
            base.OnGotKeyboardFocus(e);
            IsDropDownOpen = true;
        }
    }
}
