/*
 * A type converter that shows an event-properties object in a property grid as a caption such as
 * "Sound properties...", built from its event type. Other conversions and sub-property expansion
 * are left to ExpandableObjectConverter.
 */
using System;
using System.ComponentModel;

namespace DortaLor
{
    public class PropertiesTypeConverter : ExpandableObjectConverter
    {
        public override object ConvertTo(ITypeDescriptorContext context,global::System.Globalization.CultureInfo info,object value,global::System.Type destType)
        {
            if (destType == typeof(string))
            {
                return ((MAnimationEventProperties)value).GetEventType().ToString() + " properties...";
            }

            return base.ConvertTo(context, info, value, destType);
        }
    }
}
