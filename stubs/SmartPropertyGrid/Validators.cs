// Stand-in for VisualHint SmartPropertyGrid: value validators. Written from the callers.
using System;
using System.Globalization;

namespace VisualHint.SmartPropertyGrid
{
    /// <summary>Checks a value before the grid writes it.</summary>
    public abstract class PropertyValidatorBase
    {
        /// <summary>Text of the last failed check, shown to the user.</summary>
        public static string Message { get; set; } = "";

        /// <summary>The property being validated.</summary>
        public PropertyEnumerator Enumerator { get; set; }

        public abstract bool Check(object value, bool modify);
    }

    /// <summary>Accepts values between a minimum and a maximum (inclusive).</summary>
    public class PropertyValidatorMinMax : PropertyValidatorBase
    {
        readonly object _min;
        readonly object _max;

        public PropertyValidatorMinMax(object min, object max)
        {
            _min = min;
            _max = max;
        }

        public override bool Check(object value, bool modify)
        {
            if (!(value is IComparable c))
                return false;
            Type t = value.GetType();
            object min = Convert.ChangeType(_min, t, CultureInfo.InvariantCulture);
            object max = Convert.ChangeType(_max, t, CultureInfo.InvariantCulture);
            if (c.CompareTo(min) < 0 || c.CompareTo(max) > 0)
            {
                Message = string.Format(CultureInfo.CurrentCulture, "The value must be between {0} and {1}.", _min, _max);
                return false;
            }
            return true;
        }
    }
}
