/*
 * Type converter that shows a JournalMarkerListField's string collection as one comma-separated
 * line and parses that line back into a new ObservableCollection. Parsing checks each token
 * against the marker keys of the project reached through the field found on the edited instance.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows;

using VisualHint.SmartPropertyGrid;

using Journal.JournalEditor.MVVM.ViewModels.Fields;

namespace Journal.JournalEditor.Converters
{
  class JournalMarkerListFieldConverter : TypeConverter
  {
    public override bool CanConvertTo(ITypeDescriptorContext context, System.Type destinationType)
    {
      return destinationType == typeof(string);
    }

    public override bool CanConvertFrom(ITypeDescriptorContext context, System.Type sourceType)
    {
      return sourceType == typeof(string);
    }

    public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
    {
      // Example: {"a", "b"} becomes "a, b"; other values go to the base converter.
      if (destinationType == typeof(string) && value is ICollection<string> str)
      {
        return String.Join(", ", str);
      }

      return base.ConvertTo(context, culture, value, destinationType);
    }

    public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
    {
      if (context is PropertyTypeDescriptorContext c && c.Instance.GetType().GetProperty(c.PropertyDescriptor.Name)?.GetValue(c.Instance) is JournalMarkerListField f)
      {
        // Copies the valid marker keys into a hash set so each parsed token is a fast lookup.
        var markerIds = new HashSet<string>(f.Project.MarkerContainer.Model.Items.Keys);

        if (value is string s)
        {
          // Splits only on comma plus space, so "a,b" stays one token; empty entries are dropped,
          // unknown IDs filtered out and duplicates merged, e.g. "m1, x, m1" gives a single m1
          // when x is unknown.
          return new ObservableCollection<string>(new HashSet<string>(s.Split(new string[] { ", " }, StringSplitOptions.RemoveEmptyEntries).ToList().Where(markerId => { return markerIds.Contains(markerId); } )));
        }
      }
      // Non-string input or an unmatched context goes to the base converter.
      return base.ConvertFrom(context, culture, value);
    }
  }
}
