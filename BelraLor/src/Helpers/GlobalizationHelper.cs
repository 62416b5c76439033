using System.Globalization;

namespace BelraLor.Helpers
{
    /// <summary>
    /// Culture settings for text that is saved to files, so that files read the same on every
    /// machine.
    /// </summary>
    public static class GlobalizationHelper
    {
        /// <summary>
        /// Number format with "." as decimal separator and no group separator.
        /// </summary>
        public static NumberFormatInfo NumberFormatInfo
        {
            get { return CultureInfo.InvariantCulture.NumberFormat; }
        }

        public static CultureInfo CultureInfo
        {
            get { return CultureInfo.InvariantCulture; }
        }
    }
}
