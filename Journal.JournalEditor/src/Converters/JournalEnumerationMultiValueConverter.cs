/*
 * Shows the name of an enumeration entry for a stored numeric value in a multi-binding. It expects
 * a string target and exactly two inputs: a uint key and a List of JournalEnumerationItem. It
 * returns the Name of the first item whose Value equals the key.
 */
using Journal.JournalEditor.MVVM.ViewModels.Types;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace Journal.JournalEditor.Converters
{
    public sealed class JournalEnumerationMultiValueConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (targetType == typeof(string) && values.Length == 2)
            {
                uint?                             key                = values[0] as uint?;
                List<JournalEnumerationItem>      enumerationItems   = values[1] as List<JournalEnumerationItem>;
                if (key.HasValue && enumerationItems != null)
                {
                    // Any other input shape, a key boxed as another numeric type, or no matching
                    // item gives null. Converting back throws.
                    string enumerationValueName = enumerationItems.FirstOrDefault(enumerationItem => enumerationItem.Value == key.Value)?.Name;
                    if (enumerationValueName != null)
                    {
                        return enumerationValueName;
                    }
                }
            }

            return null;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
