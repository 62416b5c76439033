/*
 * Type converter that lets a property grid show and edit a JournalCategoryIdField as its category
 * ID string. Editing builds no new field: ConvertFrom fetches the field already on the edited
 * instance through reflection, overwrites its CategoryID and hands that same object back. Only IDs
 * present in the project's quest category container are kept.
 */
using System.ComponentModel;
using System.Globalization;
using System.Windows;

using VisualHint.SmartPropertyGrid;

using Journal.JournalEditor.MVVM.ViewModels.Fields.Quest;

namespace Journal.JournalEditor.Converters
{
  public sealed class JournalCategoryIdFieldConverter : TypeConverter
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
        if (value is JournalCategoryIdField cidf)
        {
          return cidf.CategoryID;
        }

      }
      // Values that are not category fields come back unchanged rather than as strings.
      return value;
    }

    public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
    {
      // Reads the property by name off the grid's instance; another kind of context or a value
      // that is not a category field yields null.
      if (context is PropertyTypeDescriptorContext c && c.Instance.GetType().GetProperty(c.PropertyDescriptor.Name)?.GetValue(c.Instance) is JournalCategoryIdField categoryIdField)
      {
        string str = value as string;

        // An unknown key, null or empty string sets CategoryID to empty rather than keeping the
        // old ID.
        if (!string.IsNullOrEmpty(str) && categoryIdField.Project.QuestCategoryContainer.Model.Items.ContainsKey(str))
        {
          categoryIdField.CategoryID = str;
        }
        else
        {
          categoryIdField.CategoryID = string.Empty;
        }

        return categoryIdField;
      }

      return null;
    }
  }
}
