/*
 * Combo-box editor row for a ShortNameProperty. A committed ShortName is applied through the
 * current document's Commands as a ModifyShortNamePropertyCommand.
 */
using Genome.AnimEditor.Attributes;
using Genome.AnimEditor.Commands;
using Genome.DataModel.Property;
using System.Windows.Controls;
using Genome.DataModel;

namespace Genome.AnimEditor.Controls.DetailsPanel.PropertyEditors
{
    [PropertyType(typeof(ShortNameProperty))]
    sealed class ShortNameListItem : ComboBoxPropertyListItem
    {
        public ShortNameListItem(PropertyValuesListControl parent, ShortNameProperty property)
            : base(parent, property)
        {

        }

        protected override void OnValueCommited(object value)
        {
            ShortNameProperty shortNameProperty = (ShortNameProperty)property;
            DataModel.ShortNames.ShortName newRelation = (DataModel.ShortNames.ShortName)value;
            // A null selection is ignored. Both sides are cast to object, so they are compared by
            // reference identity, and only a different ShortName instance is applied.
            if (newRelation != null && (object)shortNameProperty.Value != (object)newRelation)
                parent.Owner.CurrentDocument.Commands.Do(new ModifyShortNamePropertyCommand(shortNameProperty, newRelation));
        }
    }
}
