using System;

namespace AlnoTix
{
    /// <summary>
    /// Conversions between Perforce's text for file types and actions and the P4 enums.
    /// </summary>
    public partial class P4Gateway
    {
        /// <summary>
        /// The base type before any modifiers, e.g. "binary+l" is Binary and "ktext" is Text.
        /// </summary>
        private static AlnoTix.P4.EP4FileType StringToFileType(string type)
        {
            string baseType = type.Split('+')[0].ToLowerInvariant();
            if (baseType.EndsWith("binary"))
                return AlnoTix.P4.EP4FileType.Binary;
            if (baseType.EndsWith("text"))
                return AlnoTix.P4.EP4FileType.Text;
            if (baseType == "symlink")
                return AlnoTix.P4.EP4FileType.Symlink;
            if (baseType == "unicode")
                return AlnoTix.P4.EP4FileType.Unicode;
            if (baseType == "utf16")
                return AlnoTix.P4.EP4FileType.Utf16;
            return AlnoTix.P4.EP4FileType.Unknown;
        }

        private static string FileTypeToString(AlnoTix.P4.EP4FileType type)
        {
            return type == AlnoTix.P4.EP4FileType.Unknown ? "text" : type.ToString().ToLowerInvariant();
        }

        /// <summary>
        /// "move/add" is Move_Add; text that names no action is Error.
        /// </summary>
        private static AlnoTix.P4.EP4Action StringToAction(string action)
        {
            AlnoTix.P4.EP4Action result;
            return Enum.TryParse(action.Replace('/', '_'), true, out result) ? result : AlnoTix.P4.EP4Action.Error;
        }
    }
}

static partial class Module1
{
    /// <summary>
    /// Marks a message as coming from version control.
    /// </summary>
    public static string CreateP4Message(string message)
    {
        return "[Perforce] " + message;
    }
}
