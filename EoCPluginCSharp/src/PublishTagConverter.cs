/*
 * WPF binding converter that shows an EPublishTag as its label through
 * PublishingUtility.PublishTagToString. Any other value, including null, becomes an empty string.
 */
using System;
using System.Windows.Data;

namespace EoCPluginCSharp
{
    public class PublishTagConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var publishTag = value as EPublishTag?;
            if (publishTag.HasValue)
            {
                return PublishingUtility.PublishTagToString(publishTag.Value);
            }

            return string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
