/*
 * Type converter that shows a JournalMarkerIdField as its marker ID string and, on edit, writes
 * the typed ID back into the field already held by the edited instance. That field is found
 * through reflection and returned as the result. IDs missing from the project's marker container
 * are not kept.
 */
using System.ComponentModel;
using System.Globalization;
using System.Windows;

using VisualHint.SmartPropertyGrid;

using Journal.JournalEditor.MVVM.ViewModels.Fields;

namespace Journal.JournalEditor.Converters
{
  public sealed class JournalMarkerIdFieldConverter : TypeConverter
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
      if (destinationType == typeof(string))
      {
        if (value is JournalMarkerIdField mif)
        {
          return mif.MarkerID;
        }

      }
      // Values that are not marker fields pass through unconverted.
      return value;
    }

    public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
    {
      // Any other context type, or a property value that is not a marker field, makes the
      // conversion return null.
      if (context is PropertyTypeDescriptorContext c && c.Instance.GetType().GetProperty(c.PropertyDescriptor.Name)?.GetValue(c.Instance) is JournalMarkerIdField markerIdField)
      {
        string str = value as string;

        // For example, typing a key absent from Items, or clearing the text, leaves MarkerID
        // empty.
        if (!string.IsNullOrEmpty(str) && markerIdField.Project.MarkerContainer.Model.Items.ContainsKey(str))
        {
          markerIdField.MarkerID = str;
        }
        else
        {
          markerIdField.MarkerID = string.Empty;
        }

        return markerIdField;
      }

      return null;
    }
  }
}
