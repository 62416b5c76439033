/*
 * Keeps an object expandable in a property grid but gives it an empty string whenever text is
 * requested; other destination types defer to the base converter.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace AlreRio
{
    public class EmptyValueExpandableObjectConverter : ExpandableObjectConverter
    {
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo info, object value, Type destType)
        {
            if (destType == typeof(string))
            {
                return "";
            }
            return base.ConvertTo(context, info, value, destType);
        }
    }    
}
