/*
 * Adapts surface status data to the property grid's text handling: single entries convert only to
 * their display label, while lists also convert from text. Both check the exact runtime type, so a
 * subclass falls through to the TypeConverter base behavior, and a null value throws on GetType.
 */
using System;
using System.ComponentModel;

namespace EoCPlugin
{
    public class MSurfaceStatusDataConverter : TypeConverter
    {
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destType)
        {
            if (destType == typeof(String))
                return true;

            return base.CanConvertTo(context, destType);
        }

        /// <summary>
        /// An entry shows its "+Id", "-Id" or "(none)" label; nothing here turns text back into an
        /// entry.
        /// </summary>
        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value.GetType() == typeof(MSurfaceStatusData))
            {
                return (value as MSurfaceStatusData).ToDisplayString();
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
    public class MSurfaceStatusDataListConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            if (sourceType == typeof(String))
                return true;

            return base.CanConvertFrom(context, sourceType);
        }

        /// <summary>
        /// Text not in the "[" display form is parsed as '|'-separated serialized entries, and rows
        /// that fail to parse are dropped rather than failing the conversion.
        /// </summary>
        public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
        {
            if (value.GetType() == typeof(String))
            {
                String val = (value as String);
                // Text starting with "[" is this converter's own display form, so it gives back the
                // property's current value rather than being parsed as entries.
                if (val.StartsWith("["))
                {
                    // Without a property and instance to read from, display text has no value to
                    // map to, so null is returned.
                    if (context != null && context.PropertyDescriptor != null && context.Instance != null)
                        return context.PropertyDescriptor.GetValue(context.Instance);
                    return null;
                }
                else
                {
                    return MSurfaceStatusDataList.FromString(val);
                }
            }

            return base.ConvertFrom(context, culture, value);
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destType)
        {
            if (destType == typeof(String))
                return true;

            return base.CanConvertTo(context, destType);
        }

        /// <summary>
        /// Gives the "[count] a; b" summary, for example "[2] +X; -Y".
        /// </summary>
        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value.GetType() == typeof(MSurfaceStatusDataList))
            {
                return (value as MSurfaceStatusDataList).ToDisplayString();
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
