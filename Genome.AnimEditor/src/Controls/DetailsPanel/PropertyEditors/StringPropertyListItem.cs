/*
 * A text editor row for string values, with a 100-character limit. Committed text is passed
 * unchanged into a modify command, without first comparing it to the current value. The command
 * targets the attached blueprint string variable when one is set, otherwise the string property.
 */
using Genome.AnimEditor.Attributes;
using Genome.AnimEditor.Commands;
using Genome.DataModel.Property;
using DortaLor;

namespace Genome.AnimEditor.Controls.DetailsPanel.PropertyEditors
{
    [PropertyType(typeof(StringProperty))]
    internal sealed class StringPropertyListItem : TextPropertyListItem
    {
        #region ctor

        public StringPropertyListItem(PropertyValuesListControl parent, StringProperty property) : base(parent, property, 100)
        {
        }

        #endregion

        #region Overrides

        protected override void OnTextCommited(string text)
        {
            if (AnimationBlueprintResourceVariable != null)
            {
                // Throws if the attached variable is not a string variable.
                var variable = (AnimationBlueprintStringVariable)AnimationBlueprintResourceVariable;
                parent.Owner.CurrentDocument.Commands.Do(new ModifyBlueprintResourceStringVariableCommand(variable, text));
            }
            else
            {
                parent.Owner.CurrentDocument.Commands.Do(new ModifyStringPropertyCommand((StringProperty)property, text));
            }
        }
        
        #endregion
    }
}
