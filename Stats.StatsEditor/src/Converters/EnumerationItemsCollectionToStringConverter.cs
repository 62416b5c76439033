/*
 * Joins the Value of each EnumerationItem into one string separated by semicolons, for WPF
 * bindings. Any value that is not a sequence of EnumerationItem gives an empty string. As a
 * MarkupExtension whose ProvideValue returns itself, it can be used inline in XAML. ConvertBack
 * throws.
 */
namespace Stats.StatsEditor.Converters
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Data;
    using System.Windows.Markup;
    using StatsDataModel.Stats.Types.Enumeration;

    public sealed class EnumerationItemsCollectionToStringConverter :
        MarkupExtension,
        IValueConverter
    {
        public object Convert(
            object value,
            Type targetType,
            object parameter,
            System.Globalization.CultureInfo culture)
        {
            var items = value as IEnumerable<EnumerationItem>;
            if (items != null)
            {
                // Example: items with values "A" and "B" give "A;B", and an empty sequence gives
                // an empty string.
                return string.Join(";", items.Select(item => item.Value));
            }
            return string.Empty;
        }

        public object ConvertBack(
            object value,
            Type targetType,
            object parameter,
            System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // Returns the instance that the markup created, so no separate resource is needed.
            return this;
        }
    }
}
