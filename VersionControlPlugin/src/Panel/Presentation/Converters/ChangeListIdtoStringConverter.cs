using System;
using System.Globalization;
using System.Windows.Data;
using VCPlugin.Panel.MVVM.Fields;


namespace VCPlugin.Panel.Presentation.Converters
{
    /// <summary>
    /// This converter is used to convert the value of the <see cref="VCChangelistIdField"/> to a more user friendly value.
    /// </summary>
    public sealed class ChangeListIdtoStringConverter: IValueConverter
    {
        private static readonly string s_Invalid = "new";
        private static readonly string s_Default = "default";

        /// <summary>
        /// Converts a value. 
        /// </summary>
        /// <returns>
        /// A converted value. If the method returns null, the valid null value is used.
        /// </returns>
        /// <param name="value">The value produced by the binding source.</param><param name="targetType">The type of the binding target property.</param><param name="parameter">The converter parameter to use.</param><param name="culture">The culture to use in the converter.</param>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is int id)
            {
                // The invalid id is shown as "new", and ConvertBack maps "new" back to the same
                // id, so the two directions round-trip.
                if (id == VCChangelistIdField.ChangelistIdInvalid) return s_Invalid;
                if (id == VCChangelistIdField.ChangelistIdDefault) return s_Default;

                // Any other id is shown as its plain number; non-int values pass through
                // unchanged.
                return id.ToString();
            }

            return value;
        }

        /// <summary>
        /// Converts a value. 
        /// </summary>
        /// <returns>
        /// A converted value. If the method returns null, the valid null value is used.
        /// </returns>
        /// <param name="value">The value that is produced by the binding target.</param><param name="targetType">The type to convert to.</param><param name="parameter">The converter parameter to use.</param><param name="culture">The culture to use in the converter.</param>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is string id)
            {
                // Only the exact lowercase strings are recognised; any other case falls through to
                // Int32.Parse.
                if (id == s_Invalid) return VCChangelistIdField.ChangelistIdInvalid;
                if (id == s_Default) return VCChangelistIdField.ChangelistIdDefault;

                // Int32.Parse throws on non-numeric or out-of-range text, such as an empty string
                // or "abc".
                return Int32.Parse(id);
            }

            return value;
        }
    }
}
