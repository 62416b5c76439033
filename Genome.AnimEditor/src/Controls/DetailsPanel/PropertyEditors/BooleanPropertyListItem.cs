/*
 * A property row for boolean values: a click anywhere on the row toggles the value through a
 * command on the current document. When a blueprint resource variable is attached, the click
 * toggles that variable instead of the property.
 */
using Genome.AnimEditor.Attributes;
using Genome.AnimEditor.Commands;
using Genome.DataModel.Property;
using DortaLor;

namespace Genome.AnimEditor.Controls.DetailsPanel.PropertyEditors
{
    [PropertyType(typeof(BooleanProperty))]
    internal sealed class BooleanPropertyListItem : PropertyListItem
    {
        #region ctor

        public BooleanPropertyListItem(PropertyValuesListControl parent, BooleanProperty property) : base(parent, property)
        {
        }

        #endregion

        #region Public methods

        public override void OnClick(System.Drawing.Point location)
        {
            if (AnimationBlueprintResourceVariable != null)
            {
                // The attached variable must be a boolean variable here; any other type makes this
                // cast throw.
                var variable = (AnimationBlueprintBooleanVariable)AnimationBlueprintResourceVariable;
                parent.Owner.CurrentDocument.Commands.Do(new ModifyBlueprintResourceBooleanVariableCommand(variable, !variable.Value));
            }
            else
            {
                var property = (BooleanProperty)this.property;
                parent.Owner.CurrentDocument.Commands.Do(new ModifyBooleanPropertyCommand(property, !property.Value));
            }
        }

        #endregion
    }
}
