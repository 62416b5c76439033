/*
 * Rejects any input string that contains a character above 0x7F, meaning outside 7-bit ASCII, and
 * accepts everything else.
 */
using System.Globalization;
using System.Windows.Controls;

namespace Stats.StatsEditor.MVVM.ValidationRules
{
    public class InputFilterValidationRule : ValidationRule
    {
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            var stringValue = value as string;

            foreach (char c in stringValue)
            {
                // The first such character ends the check, so "café" fails on 'é' (0xE9) and its
                // remaining characters are never examined.
                if (c > 0x7F)
                {
                    return new ValidationResult(false, "Only ASCII characters are supported!");
                }
            }

            return ValidationResult.ValidResult;
        }
    }
}
