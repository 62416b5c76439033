/*
 * Supplies the status names offered for a status id in the property grid and limits typed text to
 * those names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;

namespace EoCPlugin
{
    public class StatusTypeConverter : TypeConverter
    {
        private List<String> m_List;

        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        /// <summary>
        /// The grid's choices are exactly m_List, in its order.
        /// </summary>
        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            return new StandardValuesCollection(m_List);
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            if (sourceType == typeof(String))
                return true;

            return base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
        {
            if (value.GetType() == typeof(String))
            {
                // Text outside the list becomes an empty id rather than an error, which
                // MSurfaceStatusData.ToDisplayString shows as "(none)".
                if (m_List.Contains(value.ToString()))
                {
                    return value;
                }

                return "";
            }

            return base.ConvertFrom(context, culture, value);
        }
    }
}
