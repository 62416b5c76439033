using System;
using System.Globalization;
using System.Windows.Data;

namespace Journal.JournalEditor.MVVM.ViewModels.Common
{
    /// <summary>
    /// Hands a property-grid value on to an editor control as the field view model it expects;
    /// any other value gives null.
    /// </summary>
    public sealed class FieldConverter<T> : IValueConverter where T : class
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value as T;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }
    }
}
