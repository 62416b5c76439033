/*
 * Edits a FloatProperty row as text: typed and pasted input is limited to digits, signs, '.' and
 * exponent letters. Committed text is parsed and, if it differs from the current value, sent as a
 * command to the current document. A bound blueprint float variable is read and modified instead
 * of the property.
 */
using System;
using System.Globalization;
using System.Linq;
using Genome.AnimEditor.Attributes;
using Genome.AnimEditor.Commands;
using Genome.DataModel.Property;
using DortaLor;

namespace Genome.AnimEditor.Controls.DetailsPanel.PropertyEditors
{
    [PropertyType(typeof(FloatProperty))]
    internal sealed class FloatPropertyListItem : TextPropertyListItem
    {
        #region Constants

        /// <summary>
        /// Passed to the base text item as the text box's length limit.
        /// </summary>
        private const int textMaxLength = 20;

        #endregion

        #region ctor

        public FloatPropertyListItem(PropertyValuesListControl parent, FloatProperty property) : base(parent, property, textMaxLength)
        {
        }

        #endregion

        #region Overrides

        protected override bool IsValidKey(char keyChar)
        {
            // Control characters pass so backspace and clipboard shortcuts keep working.
            return char.IsControl(keyChar) || char.IsDigit(keyChar) || 
                keyChar == '-' || keyChar == '+' || keyChar == '.' || keyChar == 'e' || keyChar == 'E';
        }

        protected override bool IsValidText(String text)
        {
            // Checks the characters only; whether the text is a well-formed number is left to
            // TryParse in OnTextCommited.
            return !text.Any(c => !char.IsDigit(c) && c != '-' && c != '+' && c != '.' && c != 'e' && c != 'E');
        }

        protected override void OnTextCommited(string text)
        {
            var property = (FloatProperty)this.property;
            var variable = AnimationBlueprintResourceVariable as AnimationBlueprintFloatVariable;
            // The old value comes from the bound variable when there is one, which is also the
            // object the command changes.
            var value = variable == null ? property.Value : variable.Value;

            float newValue;
            // Equals treats NaN as equal to NaN, so committing NaN over NaN adds no command.
            if (float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out newValue) && !newValue.Equals(value))
            {
                if (variable != null)
                {
                    parent.Owner.CurrentDocument.Commands.Do(new ModifyBlueprintResourceFloatVariableCommand(variable, newValue));
                }
                else
                {
                    parent.Owner.CurrentDocument.Commands.Do(new ModifyFloatPropertyCommand(property, newValue));
                }
            }
        }

        #endregion
    }
}
