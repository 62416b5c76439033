/*
 * Validates a mode name typed in the UI, rejecting blank text and any name that occurs more than
 * once among the settings of the arena settings window.
 */
using System.Globalization;
using System.Windows.Controls;

namespace EoCPluginCSharp
{

    public class ModeValidationRule : ValidationRule
    {
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            // A value that is not a string becomes null and is reported as empty.
            string str = value as string;
            if (string.IsNullOrWhiteSpace(str))
            {
                return new ValidationResult(false, "Name can't be empty!");
            }
            else
            {
                int s = 0;
                // Settings with a null name are skipped, and the comparison is case-sensitive. One
                // match is allowed and the second fails, so a name may appear exactly once in the
                // list.
                foreach (var d in ArenaLevelSettingsWindow.Instance.ArenaSettings)
                {
                    if (d.ModeName != null)
                    {
                        //the setting is not empty
                        if (str.Equals(d.ModeName))
                        {
                            s++;
                            if (s > 1)
                            {
                                return new ValidationResult(false, "Name can't be a duplicate!");
                            }
                        }

                    }
                }
            }
            return ValidationResult.ValidResult;
        }
    }
}
