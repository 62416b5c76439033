using System.Collections.Generic;
using System.Globalization;
using System.ComponentModel;
using System;

namespace DortaLor
{
    public class MStringListConverter : TypeConverter
    {
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destType)
        {
            return (destType == typeof(string));
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destType)
        {
            // Null or non-MStringList values become an empty string rather than falling through to
            // the base converter.
            if (destType == typeof(string))
            {
                MStringList val = value as MStringList;
                if (val != null)
                {
                    return val.ToString();
                }

                return string.Empty;
            }

            return base.ConvertTo(context, culture, value, destType);
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return (sourceType == typeof(string));
        }


        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {

            string val = value as string;

            // This splits on ';' and drops empty entries, so the "a;b;" text from ToString reads
            // back as ["a","b"]. Spaces are kept, so "a; b" yields "a" and " b". Null
            // input goes to the base converter.
            if (val != null)
            {
                MStringList list = new MStringList();
                list.AddRange(val.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries));
                return list;
            }

            return base.ConvertFrom(context, culture, value);
        }
    }
}
