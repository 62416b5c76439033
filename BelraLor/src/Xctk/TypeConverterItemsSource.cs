using System.ComponentModel;
using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;

namespace BelraLor.Xctk.ItemsSource
{
    /// <summary>
    /// Offers the standard values of a type converter as the choices of a property grid entry,
    /// each shown as the converter writes it. Made without a converter, it offers no choices.
    /// </summary>
    public class TypeConverterItemsSource : IItemsSource
    {
        public TypeConverterItemsSource()
        {
        }

        public TypeConverterItemsSource(TypeConverter converter)
        {
            Converter = converter;
        }

        public TypeConverter Converter { get; set; }

        public ItemCollection GetValues()
        {
            var items = new ItemCollection();
            if (Converter != null && Converter.GetStandardValuesSupported())
            {
                foreach (var value in Converter.GetStandardValues())
                    items.Add(value, Converter.ConvertToString(value));
            }
            return items;
        }
    }
}
