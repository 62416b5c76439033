/*
 * Lets the property grid edit a vector as one line of text and also expand it into its components.
 * Text is read by splitting on ';' and parsing each trimmed part with the invariant culture, and
 * written back in the same "x; y; z" form. Any other source or target type goes to the base
 * converter.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using BelraLor;

namespace EoCPlugin
{
    /// <summary>
    /// Shows a vector in the property grid as "x; y; z" and expands it into its three components.
    /// </summary>
    public class Vector3TypeConverter : ExpandableObjectConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            string text = value as string;
            if (text == null)
                return base.ConvertFrom(context, culture, value);
            // Splitting on ';' keeps the separator apart from the decimal point: "1.5; 2; -3"
            // gives the parts "1.5", " 2" and " -3", and then the vector (1.5, 2, -3).
            string[] parts = text.Split(';');
            if (parts.Length != 3)
                throw new FormatException("Expected three values separated by ';': " + text);
            // The invariant culture fixes '.' as the decimal point whatever the user's locale, and
            // a part that isn't a number throws a FormatException from float.Parse.
            return new Vector3(float.Parse(parts[0].Trim(), CultureInfo.InvariantCulture),
                float.Parse(parts[1].Trim(), CultureInfo.InvariantCulture),
                float.Parse(parts[2].Trim(), CultureInfo.InvariantCulture));
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            // The result is null both for a null value and for a value that isn't a Vector3, and
            // both of those go to the base converter.
            Vector3 vector = value as Vector3;
            if (destinationType == typeof(string) && vector != null)
                return string.Format(CultureInfo.InvariantCulture, "{0}; {1}; {2}", vector.X, vector.Y, vector.Z);
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
