using System;
using System.Globalization;
using System.Windows.Data;
using GraphLibrary.MVVM.ViewModels;

namespace GraphLibrary.MVVM.Converters
{
    /// <summary>
    /// Turns the navigation bar and the view model of its graph view into the parameter of the
    /// history navigation commands: the graph document, or null outside a graph view.
    /// </summary>
    public class HistoryCommandParameterConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            return values.Length > 1 ? (values[1] as GraphViewModel)?.Document : null;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
