/*
 * Base for handlers that supply a property grid's displayed values on request.
 */
using VisualHint.SmartPropertyGrid;

namespace Journal.JournalEditor.Suppliers
{
  public abstract class AbstractValueSupplier
  {
    public abstract void GetDisplayedValues(object sender, DisplayedValuesNeededEventArgs e);
  }
}
