using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using Xceed.Wpf.Toolkit.PropertyGrid;
using Xceed.Wpf.Toolkit.PropertyGrid.Editors;

namespace EditorFramework.XceedTypeEditors
{
    /// <summary>
    /// Property grid editor that lets the user pick the value from a list; subclasses list the
    /// values and may set the control's header in PostInitialize.
    /// </summary>
    public abstract class CommonSelectorEditor<TKey> : ITypeEditor
    {
        protected SelectorControl Control { get; private set; }

        public virtual FrameworkElement ResolveEditor(PropertyItem propertyItem)
        {
            Control = new SelectorControl
            {
                DisplayMemberPath = "Item2",
                SelectedValuePath = "Item1",
                IsEnabled = !propertyItem.IsReadOnly
            };
            PostInitialize();
            Control.ItemsSource = ListItems(propertyItem.Value).ToList();
            Control.SetBinding(System.Windows.Controls.Primitives.Selector.SelectedValueProperty, new Binding("Value")
            {
                Source = propertyItem,
                Mode = propertyItem.IsReadOnly ? BindingMode.OneWay : BindingMode.TwoWay
            });
            return Control;
        }

        /// <summary>
        /// Called once the control exists and before it is filled.
        /// </summary>
        protected virtual void PostInitialize()
        {
        }

        /// <summary>
        /// The values to offer, each with the text to show for it.
        /// </summary>
        protected abstract IEnumerable<Tuple<TKey, string>> ListItems(object currentValue);
    }

    /// <summary>
    /// Selector for GUID values (GUID properties or GUID text), shown by name.
    /// </summary>
    public abstract class CommonGuidSelectorEditor : CommonSelectorEditor<Guid>
    {
        public abstract IEnumerable<Tuple<Guid, string>> EnumerateAvailableItems();

        /// <summary>
        /// The name of one item, used for the current value when it is not among the offered ones.
        /// </summary>
        public abstract bool TryGetSingleItemName(Guid itemId, out string itemName);

        protected override IEnumerable<Tuple<Guid, string>> ListItems(object currentValue)
        {
            List<Tuple<Guid, string>> items = EnumerateAvailableItems().OrderBy(item => item.Item2).ToList();
            Guid current;
            string name;
            if ((currentValue is Guid ? (current = (Guid)currentValue) != Guid.Empty : Guid.TryParse(currentValue as string, out current))
                && !items.Any(item => item.Item1 == current) && TryGetSingleItemName(current, out name))
            {
                items.Insert(0, new Tuple<Guid, string>(current, name));
            }
            return items;
        }
    }

    /// <summary>
    /// Selector for string values, shown as they are.
    /// </summary>
    public abstract class CommonStringSelectorEditor : CommonSelectorEditor<string>
    {
        public virtual IEnumerable<string> EnumerateAvailableItems()
        {
            return Enumerable.Empty<string>();
        }

        protected override IEnumerable<Tuple<string, string>> ListItems(object currentValue)
        {
            return EnumerateAvailableItems().Distinct().OrderBy(item => item).Select(item => new Tuple<string, string>(item, item));
        }
    }
}
