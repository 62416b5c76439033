/*
 * Turns a non-empty string into a page URL under the wiki's combats path; null, empty or
 * non-string values pass through unchanged.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace EoCPluginCSharp
{
    class CombatWikiURLConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string str = value as string;
            if( !String.IsNullOrEmpty( str ) )
            {
                return ("https://wiki.example/home/combats/" + str);
            }
            return value;
        }

        /// <summary>
        /// Returns null, so a binding that uses this converter cannot write a value back to its
        /// source.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
