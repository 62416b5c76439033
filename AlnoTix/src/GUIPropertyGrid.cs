using System.ComponentModel;
using System.Windows.Forms;
using VisualHint.SmartPropertyGrid;

namespace AlnoTix
{
    public class GUIPropertyGrid : VisualHint.SmartPropertyGrid.PropertyGrid
    {
        protected override void OnDisplayedValuesNeeded(VisualHint.SmartPropertyGrid.DisplayedValuesNeededEventArgs e)
        {
            object[] newDisplayedValues = null;
            // Only a single IPropertyContainer selection is handled; multi-selections and other
            // objects use the grid's own values.
            if (this.SelectedObject is IPropertyContainer)
            {
                //for default <null> selections, we want to say '<default>' as the value. The PropGrid thinks the value is null, so we need to query the controller to correct the text
                
                IPropertyContainer container = (IPropertyContainer)this.SelectedObject;
                newDisplayedValues = container.GetValuesForProperty(e.PropertyEnum.Property.Name);
                if (newDisplayedValues != null)
                {//GetValuesForProperty() returns null if the value set in the control matches the "actual" value:  we don't want to override this in this case as the case is when the value is set to your type's default
                    e.DisplayedValues = newDisplayedValues;
                }
            }
            // The base runs after the override so it receives any values filled in by the
            // container.
            base.OnDisplayedValuesNeeded(e);
        }


        protected override void OnSelectedObjectChanged(VisualHint.SmartPropertyGrid.SelectedObjectChangedEventArgs e)
        {
           
            base.OnSelectedObjectChanged(e);
        }

        protected override void OnPropertyChanged(VisualHint.SmartPropertyGrid.PropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            // The whole grid is refreshed after each change so values that depend on the edited
            // property show their new state.
            base.RefreshProperties();
        }


    }
}
