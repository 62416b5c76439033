/*
 * Property list rows for boolean, float and integer blueprint variables. The boolean row toggles
 * on click, while the numeric rows extend TextPropertyListItem with a keystroke filter and a
 * parser that writes the typed value back to the variable.
 */
namespace Genome.AnimEditor.Controls.AnimationPreviewEditor
{
    using System.Globalization;
    using System.Windows.Forms;
    using BelraLor.Helpers;
    using DortaLor;

    internal sealed class BooleanPropertyListItem : PropertyListItem
    {
        public BooleanPropertyListItem(PropertyList owner, AnimationBlueprintBooleanVariable variable)
            : base(owner, variable)
        {
        }

        public override Control Control => null;

        /// <summary>
        /// Each click flips the value and repaints the whole owner list.
        /// </summary>
        public override void OnClick(MouseEventArgs args)
        {
            ((AnimationBlueprintBooleanVariable)this.Variable).Value = !((AnimationBlueprintBooleanVariable)this.Variable).Value;
            this.Owner.Invalidate();
        }
    }

    internal sealed class FloatPropertyListItem : TextPropertyListItem
    {
        public FloatPropertyListItem(PropertyList owner, AnimationBlueprintFloatVariable variable)
            : base(owner, variable)
        {
        }

        /// <summary>
        /// Control characters pass so keys such as Backspace keep working.
        /// </summary>
        protected override bool IsValidCharacter(char c) => char.IsControl(c) || char.IsDigit(c) || c == '-' || c == '+' || c == '.' || c == 'e' || c == 'E';

        protected override void UpdateVariable()
        {
            // Parsed with NumberStyles.Number and the GlobalizationHelper format; text that fails
            // to parse leaves the value unchanged.
            if (float.TryParse(this.control.Text, NumberStyles.Number, GlobalizationHelper.NumberFormatInfo, out float Value))
            {
                ((AnimationBlueprintFloatVariable)this.Variable).Value = Value;
            }
        }
    }

    internal sealed class IntegerPropertyListItem : TextPropertyListItem
    {
        public IntegerPropertyListItem(PropertyList owner, AnimationBlueprintIntegerVariable variable)
            : base(owner, variable)
        {
        }

        protected override bool IsValidCharacter(char c) => char.IsControl(c) || char.IsDigit(c) || c == '-' || c == '+';

        protected override void UpdateVariable()
        {
            // Text that fails TryParse, including out-of-range input such as 3000000000, keeps the
            // previous value.
            if (int.TryParse(this.control.Text, out int Value))
            {
                ((AnimationBlueprintIntegerVariable)this.Variable).Value = Value;
            }
        }
    }
}
