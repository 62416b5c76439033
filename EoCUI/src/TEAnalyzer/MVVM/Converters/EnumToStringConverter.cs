/*
 * Converts an enum value to the name of its declared member for display in WPF bindings, and
 * refuses to convert a name back to an enum.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace EoCUI.TEAnalyzer.MVVM.Converters
{
    class EnumToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The lookup uses the value's own runtime type, so one converter serves any enum, but
            // the value must be a non-null boxed enum.
            return Enum.GetName(value.GetType(), (int)value).ToString();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
