/*
 * A generic converter for vector-like types, used by a property grid. ConvertTo reads public
 * properties named X, Y, Z and W by reflection and joins their values. ConvertFrom splits the text
 * on ';', parses each piece, and picks the float constructor whose parameter count matches. Both
 * directions use the invariant culture, so a decimal point never clashes with the separator.
 * ExpandableObjectConverter supplies the grid rows for the single components.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;

namespace AlnoTix
{
    /// <summary>
    /// Converts a vector math type to the text "x; y; z" shown in a property grid and back, and lets
    /// the grid expand it into its components. T is built through its constructor taking one float
    /// per component.
    /// </summary>
    public class MathTypeConverter<T> : ExpandableObjectConverter
    {
        /// <summary>
        /// The order matters, because the lookup stops at the first missing name; a type with X and
        /// Y but no Z gives two components.
        /// </summary>
        private static readonly string[] s_Components = { "X", "Y", "Z", "W" };

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return destinationType == typeof(string) || base.CanConvertTo(context, destinationType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            string text = value as string;
            if (text == null)
                return base.ConvertFrom(context, culture, value);

            // Empty pieces are dropped, so "1;;2;" gives two values. float.Parse throws
            // FormatException on a piece that is not a number.
            string[] parts = text.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
            object[] args = new object[parts.Length];
            for (int i = 0; i < parts.Length; ++i)
                args[i] = float.Parse(parts[i].Trim(), CultureInfo.InvariantCulture);

            Type[] types = new Type[parts.Length];
            for (int i = 0; i < types.Length; ++i)
                types[i] = typeof(float);
            // The count of pieces picks the constructor. For example, "1; 2.5; 3" gives 1, 2.5 and
            // 3 and looks up T(float, float, float).
            ConstructorInfo ctor = typeof(T).GetConstructor(types);
            if (ctor == null)
                throw new FormatException("\"" + text + "\" has the wrong number of components for " + typeof(T).Name + ".");
            return ctor.Invoke(args);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType != typeof(string) || !(value is T))
                return base.ConvertTo(context, culture, value, destinationType);

            string result = string.Empty;
            foreach (string name in s_Components)
            {
                PropertyInfo component = typeof(T).GetProperty(name);
                if (component == null)
                    break;
                if (result.Length > 0)
                    result += "; ";
                // Convert.ToSingle accepts any numeric component type, and the invariant culture
                // writes 2.5 rather than 2,5.
                result += Convert.ToSingle(component.GetValue(value, null)).ToString(CultureInfo.InvariantCulture);
            }
            return result;
        }
    }
}
