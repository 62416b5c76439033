/*
 * Offers the weapon list as the standard values of a property and converts strings against it. A
 * string that is not in the list becomes an empty string, and other source types go to the base
 * converter.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Globalization;

namespace EoCPlugin
{
    public class WeaponStatsConverter : TypeConverter
{
    public override bool GetStandardValuesSupported(ITypeDescriptorContext a)
    {
        return true;
    }

    public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext a)
    {
        return new TypeConverter.StandardValuesCollection(this.m_WeaponList);
    }

    public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
    {
        return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
    }

    public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
    {
        if (value.GetType() == typeof(string))
        {
            // ArrayList.Contains uses Equals, so the match is exact and case-sensitive.
            if (!this.m_WeaponList.Contains(value))
            {
                return "";
            }
            return value;
        }
        return base.ConvertFrom(context, culture, value);
    }

    private ArrayList m_WeaponList;
}
}
