/*
 * Turns a speaker list into one display string for property grids, such as "[2] A, B" for two
 * speakers. Each entry passes through the overridable GetDisplayText hook, which returns the entry
 * unchanged by default.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;

using DortaLor;

namespace EoCPlugin
{
  public class SpeakerListConverter : TypeConverter
  {
    public override bool CanConvertTo(ITypeDescriptorContext context, Type destType)
    {
      if (destType == typeof(string))
        return true;
      return base.CanConvertTo(context, destType);
    }

    public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
    {
      // Only a value whose exact type is MSpeakerList is formatted here, and other values go to
      // the base converter.
      if (destinationType == typeof(string) && value.GetType() == typeof(MSpeakerList))
      {
        List<string> displayTexts = new List<string>();
        foreach (string speaker in (List<string>)value)
          displayTexts.Add(GetDisplayText(speaker));

        return "[" + displayTexts.Count + "] " + string.Join(", ", displayTexts.ToArray());
      }
      return base.ConvertTo(context, culture, value, destinationType);
    }

    protected virtual string GetDisplayText(string str)
    {
      return str;
    }
  }
}
