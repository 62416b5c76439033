/*
 * Combo-box editor row for a ShortNameReferenceProperty. A committed selection is applied through
 * the current document's Commands as a ModifyShortNameReferencePropertyCommand.
 */
using Genome.AnimEditor.Attributes;
using Genome.AnimEditor.Commands;
using Genome.DataModel.Property;
using System.Windows.Controls;
using Genome.DataModel;

namespace Genome.AnimEditor.Controls.DetailsPanel.PropertyEditors
{
    [PropertyType(typeof(ShortNameReferenceProperty))]
    sealed class ShortNameLisReferencetItem : ComboBoxPropertyListItem
    {
        public ShortNameLisReferencetItem(PropertyValuesListControl parent, ShortNameReferenceProperty property)
            : base(parent, property)
        {

        }

        protected override void OnValueCommited(object value)
        {
            ShortNameReferenceProperty shortNameProperty = (ShortNameReferenceProperty)property;
            DataModel.ShortNames.ShortNameReference newReference = (DataModel.ShortNames.ShortNameReference)value;
            // A null selection is ignored. The object casts compare by reference identity and
            // bypass any overloaded equality operators, so only a different instance issues a
            // command. Exceptions from the command are not caught here.
            if (newReference != null && (object)shortNameProperty.Value != (object)newReference)
                parent.Owner.CurrentDocument.Commands.Do(new ModifyShortNameReferencePropertyCommand(shortNameProperty, newReference));
        }
    }
}
