/*
 * Edits a fixed-string property through the base text editor, passing 100 to it, and wraps each
 * committed string in a FixedString.
 */
using Genome.AnimEditor.Attributes;
using Genome.AnimEditor.Commands;
using Genome.DataModel.Property;
using BelraLor;
using DortaLor;

namespace Genome.AnimEditor.Controls.DetailsPanel.PropertyEditors
{
    [PropertyType(typeof(FixedStringProperty))]
    internal sealed class FixedStringPropertyListItem : TextPropertyListItem
    {
        #region Constructors
        public FixedStringPropertyListItem(PropertyValuesListControl parent, FixedStringProperty property)
            : base(parent, property, 100)
        {
        }
        #endregion

        #region Overrides

        /// <summary>
        /// When the row is bound to a variable of an animation blueprint resource, the value goes
        /// to that resource variable instead. The early return leaves the property itself untouched
        /// in that case.
        /// </summary>
        protected override void OnTextCommited(string text)
        {
            if (AnimationBlueprintResourceVariable != null)
            {
                var propertyValueVar = (AnimationBlueprintFixedStringVariable) AnimationBlueprintResourceVariable;
                parent.Owner.CurrentDocument.Commands.Do(new ModifyBlueprintResourceFixedStringVariableCommand(propertyValueVar, new FixedString(text)));
                return;
            }
            parent.Owner.CurrentDocument.Commands.Do(new ModifyFixedStringPropertyCommand((FixedStringProperty) property, new FixedString(text)));
        }

        #endregion //Overrides
    }
}
