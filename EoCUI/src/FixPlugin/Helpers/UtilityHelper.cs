/*
 * Provides string matching, a reflection lookup of properties by name or display name, and
 * StringBuilder extensions that both post a line to the tool's message service and append it to
 * the builder. FindProperty calls CompareStrings in whole-word mode, so property lookup is always
 * an exact match that differs only in case sensitivity.
 */
using System;
using System.Text;
using AlnoTix;
using System.ComponentModel;
using System.Reflection;

namespace EoCUI.FixPlugin.Helpers
{
    public static class UtilityHelper
    {
        /// <summary>
        /// With searchWholeWord set, the two strings must be equal as a whole; otherwise findStr
        /// may appear anywhere inside sourceString. For example, "PhysicsEnabled" and "physics"
        /// ignoring case give false in whole-word mode and true in substring mode.
        /// </summary>
        public static bool CompareStrings(string sourceString, string findStr, bool searchWholeWord, bool caseSensitiveSearch)
        {
            var comparisonType = caseSensitiveSearch ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase;

            if (searchWholeWord)
            {
                return sourceString.Equals(findStr, comparisonType);
            }
            else
            {
                return sourceString.IndexOf(findStr, comparisonType) >= 0;
            }
        }

        public static PropertyInfo FindProperty(object obj, string name, bool caseSensitiveSearch)
        {
            // Each public property is tested first by its name, then by every DisplayName
            // attribute, including inherited ones. The first property that matches wins, and null
            // means none did.
            foreach (PropertyInfo pi in obj.GetType().GetProperties())
            {
                if (CompareStrings(pi.Name, name, true, caseSensitiveSearch))
                {
                    return pi;
                }

                var descriptionAttributes = pi.GetCustomAttributes(typeof(DisplayNameAttribute), true);
                foreach (DisplayNameAttribute displayName in descriptionAttributes)
                {
                    if (CompareStrings(displayName.DisplayName, name, true, caseSensitiveSearch))
                    {
                        return pi;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Posts to the message service before appending, so the builder holds the same text the
        /// user saw, one line per call.
        /// </summary>
        public static void WriteInfoLine(this StringBuilder builder, string line)
        {
            ToolFramework.Instance.MessageService.PostInfoMessage(line);
            builder.AppendLine(line);
        }

        public static void WriteWarningLine(this StringBuilder builder, string line)
        {
            ToolFramework.Instance.MessageService.PostWarningMessage(line);
            builder.AppendLine(line);
        }

        public static void WriteErrorLine(this StringBuilder builder, string line)
        {
            ToolFramework.Instance.MessageService.PostErrorMessage(line);
            builder.AppendLine(line);
        }
    }
}
