/*
 * WPF value converter that maps true to a red brush. Everything else, including false, null and
 * non-bool values, maps to null. Only one-way conversion is supported, and ConvertBack throws.
 */
namespace Stats.StatsEditor.Converters
{
    using System;
    using System.Globalization;
    using System.Windows.Data;
    using System.Windows.Media;

    public class BooleanToColourConverter : IValueConverter
    {
        public object Convert(
            object value,
            Type targetType,
            object parameter,
            CultureInfo culture)
        {
            if ((value is bool)
             && System.Convert.ToBoolean(value))
            {
                // Create and return a brush of specific color.
                var brushConverter = new BrushConverter();
                return (SolidColorBrush)brushConverter.ConvertFrom("#FF0000");
            }
            return null;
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
