using System.Collections.Generic;
using System.Windows.Data;
using System.Globalization;
using System.ComponentModel;
using System;

namespace DortaLor
{
    /// <summary>
    /// This class allows us to translate from
    /// StringLists into a displayable format.
    /// </summary>
    public class StringListConverter : TypeConverter, IValueConverter
    {
        /// <summary>
        /// This interface-implemented function checks to see if we can convert 
        /// from a string.
        /// </summary>
        /// <param name="context"></param>
        /// <param name="sourceType"></param>
        /// <returns>Whether or not the conversion is possible.</returns>
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            if (sourceType == typeof(string))
            {
                return true;
            }
            return base.CanConvertFrom(context, sourceType);
        }

        /// <summary>
        /// This interface-implimented function checks to see if we can convert 
        /// to a string.
        /// </summary>
        /// <param name="context"></param>
        /// <param name="destType"></param>
        /// <returns>Whether or not the conversion is possible.</returns>
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destType)
        {
            if (destType == typeof(string))
            {
                return true;
            }
            return base.CanConvertTo(context, destType);
        }

        /// <summary>
        /// This interface-implimented function converts the value to a string.
        /// This is really only used to get the value to display
        /// in a more human-readable format.
        /// </summary>
        /// <param name="context"></param>
        /// <param name="culture"></param>
        /// <param name="value"></param>
        /// <param name="destinationType"></param>
        /// <returns></returns>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            // The exact type check means subclasses of MStringList fall through to the base
            // converter. The display form is "[count] items": ["x","y"] gives "[2] x, y", and an
            // empty list gives "[0] ".
            if (destinationType == typeof(string) && (value != null) && value.GetType() == typeof(MStringList))
            {
                MStringList tagList = (MStringList)value;
                List<string> tagStrings = new List<string>();

                foreach (string tag in tagList)
                {
                    tagStrings.Add(tag);
                }
                
                return
                    "[" + tagStrings.Count + "] " +
                    string.Join(", ", tagStrings.ToArray());
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }

        //
        // Summary:
        //     Converts the given value to the type of the binding target property.
        //
        // Parameters:
        //   value:
        //     The value produced by the binding source.
        //
        //   targetType:
        //     The type of the binding target property.
        //
        //   parameter:
        //     The converter parameter to use.
        //
        //   culture:
        //     The culture to use in the converter.
        //
        // Returns:
        //     A converted value.If the method returns null, the valid null value is used.A
        //     return value of System.Windows.DependencyProperty.UnsetValue indicates that
        //     the converter did not produce a value, and that the binding will use the System.Windows.Data.BindingBase.FallbackValue
        //     if it is available, or else will use the default value.A return value of System.Windows.Data.Binding.DoNothing
        //     indicates that the binding does not transfer the value or use the System.Windows.Data.BindingBase.FallbackValue
        //     or the default value.
        public object Convert(object value, System.Type targetType, object parameter, CultureInfo culture)
        {
            // Null passes through unchanged, so the binding falls back to its normal null
            // handling.
            if (value == null)
            {
                return value;
            }
            // The binding form joins with "; ", so ["a","b"] gives "a; b". This differs from the
            // "[2] a, b" display text and from MStringList.ToString's "a;b;".
            if ((targetType == typeof(string)) && (value.GetType() == typeof(MStringList)))
            {
                MStringList tagList = (MStringList)value;
                return string.Join("; ", tagList);
            }

            // Values of any other type, or for any other target type, are returned unchanged.
            return value;
        }
        
        //
        // Summary:
        //     Converts a value. If the method returns System.Windows.Data.Binding.DoNothing,
        //     the binding engine uses the System.Windows.Data.BindingBase.FallbackValue property
        //     instead, if it is available.
        //
        // Parameters:
        //   value:
        //     The value that the binding target produces.
        //
        //   targetType:
        //     The type to convert to.
        //
        //   parameter:
        //     The converter parameter to use.
        //
        //   culture:
        //     The culture to use in the converter.
        //
        // Returns:
        //     A converted value.If the method returns null, the valid null value is used.A
        //     return value of System.Windows.DependencyProperty.UnsetValue indicates that
        //     the converter did not produce a value, and that the binding will use the System.Windows.Data.BindingBase.FallbackValue
        //     if it is available, or else will use the default value.A return value of System.Windows.Data.Binding.DoNothing
        //     indicates that the binding does not transfer the value or use the System.Windows.Data.BindingBase.FallbackValue
        //     or the default value.
        public object ConvertBack(object value, System.Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return value;
            }
            // The split uses the exact "; " sequence and drops empty pieces. So "a; b" gives
            // ["a","b"], "a;b" stays one tag, and empty tags are lost on the round trip.
            if ((targetType == typeof(MStringList)) && (value.GetType() == typeof(string)))
            {
                MStringList list = new MStringList();
                foreach (string str in value.ToString().Split(new string[] { "; " }, StringSplitOptions.RemoveEmptyEntries))
                {
                    list.Add(str);
                }
                return list;
            }
            // Non-string input, or a target other than MStringList, is handed back unchanged.
            return value;
        }
    }
}
