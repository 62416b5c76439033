/*
 * Turns zero-based integer indices into one-based ones for display, and back again. Values that
 * are not int pass through unchanged in both directions.
 */
namespace Stats.StatsEditor.Converters
{
    using System;
    using System.Globalization;
    using System.Windows.Data;

    public class ZeroBaseIndexToExcelIndexConverter : IValueConverter
    {
        public object Convert(
            object value,
            Type targetType,
            object parameter,
            CultureInfo culture)
        {
            // Example: 0 is shown as 1, and ConvertBack turns an entered 1 back into 0.
            return value is int ? (int)value + 1 : value;
        }

        public object ConvertBack(
            object value,
            Type targetType,
            object parameter,
            CultureInfo culture)
        {
            return value is int ? (int)value - 1 : value;
        }
    }
}
