/*
 * Picks the text brush of the navigation buttons from the bound graph view model. The binding
 * works one way only.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;
using GraphLibrary.MVVM.ViewModels;

namespace GraphLibrary.MVVM.Converters
{
    /// <summary>
    /// Text colour of the navigation buttons: grey over a read-only graph, white otherwise.
    /// </summary>
    public class NavigationButtonColorForegroundConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var graphViewModel = value as GraphViewModel;
            // Any value that is not a GraphViewModel, null included, is treated like a read-only
            // graph and gets grey.
            return graphViewModel == null || graphViewModel.IsReadOnly ? Brushes.Gray : Brushes.White;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
