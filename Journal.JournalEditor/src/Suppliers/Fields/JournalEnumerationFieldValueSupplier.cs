/*
 * Fills the grid's displayed value list for a JournalEnumerationField from its Enumeration items.
 */
using VisualHint.SmartPropertyGrid;

using Journal.JournalEditor.MVVM.ViewModels.Fields;

namespace Journal.JournalEditor.Suppliers.Fields
{
  public sealed class JournalEnumerationFieldValueSupplier : AbstractValueSupplier
  {
    public override void GetDisplayedValues(object sender, DisplayedValuesNeededEventArgs e)
    {
      // Other targets leave the event args untouched.
      if (!(e.PropertyEnum.Property?.Value?.TargetInstance is JournalEnumerationField f))
      {
        return;
      }

      int idx = 0;
      // Flat array of alternating value and name, two slots per item; items (1,"Low"),(2,"High")
      // give [1,"Low",2,"High"].
      object[] displayedPairs = new object[f.Enumeration.Count * 2];

      f.Enumeration.ForEach(enumerationItem =>
      {
        displayedPairs[idx++] = enumerationItem.Value;
        displayedPairs[idx++] = enumerationItem.Name;
      });

      e.DisplayedValuePairs = displayedPairs;
    }
  }
}
