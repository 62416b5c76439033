/*
 * Maps an int of bit flags to Visible when it shares at least one bit with the enum value given as
 * the converter parameter, and to Collapsed otherwise. Converting to a target type other than
 * Visibility throws.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Globalization;

namespace BelraLor
{
    public class FlagsToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (targetType == typeof(Visibility))
            {
                // A value that is not a boxed int becomes null here, and the method ends on
                // Collapsed.
                var flagValue = value as int?;
                if (flagValue.HasValue && parameter.GetType().IsEnum)
                {
                    int intParameter = System.Convert.ToInt32(parameter);
                    // Any nonzero AND result counts as a match: value 5 with a parameter of value
                    // 4 gives 4, which is Visible, while a parameter of 2 gives 0, which is
                    // Collapsed.
                    if (System.Convert.ToBoolean(flagValue.Value & intParameter))
                    {
                        return Visibility.Visible;
                    }
                }
            }
            else
            {
                // The message is built from parameter, so a null parameter throws
                // NullReferenceException here instead.
                throw new InvalidCastException("FlagToVisibilityConverter can not convert " + parameter.GetType().ToString() + " to " + targetType.ToString());
            }
            return Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
