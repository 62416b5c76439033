/*
 * A text-box editor row for integer values, limited to 20 characters. Key presses and text are
 * restricted to digits, minus signs and control characters. A committed text becomes a modify
 * command only if it parses as an int that differs from the current value. Both the current value
 * and the command target are the attached blueprint variable when one is set, otherwise the
 * integer property.
 */
using System;
using System.Linq;
using Genome.AnimEditor.Attributes;
using Genome.AnimEditor.Commands;
using Genome.DataModel.Property;
using DortaLor;

namespace Genome.AnimEditor.Controls.DetailsPanel.PropertyEditors
{
    [PropertyType(typeof(IntegerProperty))]
    internal sealed class IntegerPropertyListItem : TextPropertyListItem
    {
        #region Constants

        private const int textMaxLength = 20;

        #endregion

        #region ctor

        public IntegerPropertyListItem(PropertyValuesListControl parent, IntegerProperty property) : base(parent, property, textMaxLength)
        {
        }

        #endregion

        #region Public methods

        protected override bool IsValidKey(char keyChar)
        {
            // Control characters are allowed so that keys such as backspace still work.
            return char.IsControl(keyChar) || char.IsDigit(keyChar) || keyChar == '-';
        }

        protected override bool IsValidText(String text)
        {
            // Accepts any mix of digits and '-', so text like "1-2" passes here and is then
            // rejected by int.TryParse.
            return !text.Any(c => !char.IsDigit(c) && c != '-');
        }

        protected override void OnTextCommited(string text)
        {
            var property = (IntegerProperty)this.property;
            var variable = AnimationBlueprintResourceVariable as AnimationBlueprintIntegerVariable;
            var value = variable == null ? property.Value : variable.Value;

            int newValue;
            // No command is issued for text that fails to parse, such as "-" or an out-of-range
            // number, or for an unchanged value, for example "007" when the value is 7.
            if (int.TryParse(text, out newValue) && newValue != value)
            {
                if (variable != null)
                {
                    parent.Owner.CurrentDocument.Commands.Do(new ModifyBlueprintResourceIntegerVariableCommand(variable, newValue));
                }
                else
                {
                    parent.Owner.CurrentDocument.Commands.Do(new ModifyIntegerPropertyCommand(property, newValue));
                }
            }
        }

        #endregion
    }
}
