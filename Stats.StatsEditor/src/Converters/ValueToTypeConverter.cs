/*
 * WPF converter, usable inline in XAML as a markup extension, that returns the runtime Type of a
 * bound value, or null for null. ConvertBack throws.
 */
namespace Stats.StatsEditor.Converters
{
    using System;
    using System.Globalization;
    using System.Windows.Data;
    using System.Windows.Markup;

    public class ValueToTypeConverter : MarkupExtension, IValueConverter
    {
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }

        public object Convert(
            object value,
            Type targetType,
            object parameter,
            CultureInfo culture)
        {
            // Returns the runtime type, so a derived object gives its derived Type rather than a
            // declared one.
            return value?.GetType();
        }

        public object ConvertBack(
            object value,
            Type targetType,
            object parameter,
            CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
