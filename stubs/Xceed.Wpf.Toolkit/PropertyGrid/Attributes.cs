// Stand-in for the Xceed WPF Toolkit property grid attributes (PropertyOrder, CategoryOrder, ItemsSource) and item sources.
using System;
using System.Collections.Generic;

namespace Xceed.Wpf.Toolkit.PropertyGrid.Attributes
{
    public enum UsageContextEnum
    {
        Alphabetical,
        Categorized,
        Both
    }

    /// <summary>Position of a property in the grid; lower orders come first.</summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = true, Inherited = true)]
    public class PropertyOrderAttribute : Attribute
    {
        public PropertyOrderAttribute(int order)
            : this(order, UsageContextEnum.Both)
        {
        }

        public PropertyOrderAttribute(int order, UsageContextEnum usageContext)
        {
            Order = order;
            UsageContext = usageContext;
        }

        public int Order { get; set; }

        public UsageContextEnum UsageContext { get; set; }
    }

    /// <summary>Position of a category of the class's properties in a categorized grid.</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public class CategoryOrderAttribute : Attribute
    {
        public CategoryOrderAttribute(string name, int order)
        {
            CategoryValue = name;
            Order = order;
        }

        public string CategoryValue { get; private set; }

        public int Order { get; private set; }

        public override object TypeId
        {
            get { return this; }
        }
    }

    /// <summary>Names the IItemsSource that supplies the values a property may take.</summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
    public class ItemsSourceAttribute : Attribute
    {
        public ItemsSourceAttribute(Type type)
        {
            Type = type;
        }

        public Type Type { get; set; }
    }

    public interface IItemsSource
    {
        ItemCollection GetValues();
    }

    public class Item
    {
        public string DisplayName { get; set; }

        public object Value { get; set; }
    }

    public class ItemCollection : List<Item>
    {
        public void Add(object value)
        {
            Add(value, value?.ToString());
        }

        public void Add(object value, string displayName)
        {
            Add(new Item { Value = value, DisplayName = displayName });
        }
    }
}
