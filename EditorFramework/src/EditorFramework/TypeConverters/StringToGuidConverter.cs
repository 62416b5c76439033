/*
 * Normalizes GUID text for string properties shown in a property grid. ConvertFrom turns a Guid or
 * parseable text into the hyphenated string from Guid.ToString, and turns blank text into an empty
 * string. ConvertTo goes the other way: it gives a Guid from text or from a Guid, and gives text
 * from a Guid. Anything else falls through to the base TypeConverter.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace EditorFramework.TypeConverters
{
    /// <summary>
    /// For string properties that hold a GUID: text is accepted only when it parses as a GUID and
    /// is stored in the hyphenated form; a Guid value converts to that text too.
    /// </summary>
    public class StringToGuidConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) || sourceType == typeof(Guid) || base.CanConvertFrom(context, sourceType);
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return destinationType == typeof(string) || destinationType == typeof(Guid) || base.CanConvertTo(context, destinationType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value is Guid)
            {
                return ((Guid)value).ToString();
            }
            string text = value as string;
            if (text != null)
            {
                // Guid.Parse accepts several layouts, so text in braces or without hyphens comes
                // back hyphenated and without braces; text that is not a GUID throws
                // FormatException.
                return string.IsNullOrWhiteSpace(text) ? string.Empty : Guid.Parse(text.Trim()).ToString();
            }
            return base.ConvertFrom(context, culture, value);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(Guid))
            {
                Guid guid;
                // Unlike ConvertFrom, this never throws on bad input: unparseable text, null or a
                // non-string value all yield Guid.Empty.
                return value is Guid ? value : (Guid.TryParse(value as string, out guid) ? guid : Guid.Empty);
            }
            if (destinationType == typeof(string) && value is Guid)
            {
                return ((Guid)value).ToString();
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
