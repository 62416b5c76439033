/*
 * Lets a property grid show and accept the names of an enumeration field's items while the stored
 * value stays a uint key. Names are used only when the described instance is a
 * JournalEnumerationField; otherwise decimal text serves in both directions.
 */
using System.ComponentModel;
using System.Globalization;
using System.Linq;

using Journal.JournalEditor.MVVM.ViewModels.Fields;

namespace Journal.JournalEditor.Converters
{
  /// <summary>
  /// Converts the uint key of an enumeration field to its display name and back; the names come
  /// from the edited field's enumeration.
  /// </summary>
  public sealed class JournalEnumerationTypeConverter : TypeConverter
  {
    public override bool CanConvertTo(ITypeDescriptorContext context, System.Type destinationType)
    {
      return destinationType == typeof(string);
    }

    public override bool CanConvertFrom(ITypeDescriptorContext context, System.Type sourceType)
    {
      return sourceType == typeof(string);
    }

    public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, System.Type destinationType)
    {
      // The value must be a boxed uint; other numeric types go to the base converter.
      if (destinationType == typeof(string) && value is uint key && context?.Instance is JournalEnumerationField field)
      {
        // A key with no matching item is shown as its number: key 7 with no item valued 7 gives
        // "7".
        return field.Enumeration.FirstOrDefault(item => item.Value == key)?.Name ?? key.ToString(CultureInfo.InvariantCulture);
      }

      return base.ConvertTo(context, culture, value, destinationType);
    }

    public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
    {
      if (value is string name && context?.Instance is JournalEnumerationField field)
      {
        // Names are compared with ==, so the match is exact and case-sensitive, and the first
        // match wins.
        var item = field.Enumeration.FirstOrDefault(enumerationItem => enumerationItem.Name == name);
        if (item != null)
        {
          return item.Value;
        }
      }

      // Plain numbers still convert, with or without a field, so the "7" shown for an unknown key
      // can be typed back.
      if (value is string text && uint.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out uint parsed))
      {
        return parsed;
      }

      // Any other input goes to the base TypeConverter, which throws NotSupportedException.
      return base.ConvertFrom(context, culture, value);
    }
  }
}
