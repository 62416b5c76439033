using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;

namespace BelraLor
{
    public static class EnumExtension
    {
        /// <summary>
        /// Returns every declared member whose bits are all set in the input, so a zero-valued
        /// member is always included.
        /// </summary>
        public static IEnumerable<Enum> GetValues(this Enum input)
        {
            return Enum.GetValues(input.GetType())
                .Cast<Enum>()
                .Where(input.HasFlag);
        }

        public static string GetDescription(this Enum value)
        {
            // Combined flag values or undefined values have no matching field, so fi is null and
            // the plain name is returned.
            var fi = value.GetType().GetField(value.ToString());
            if (fi == null)
                return value.ToString();

            var attributes =
                (DescriptionAttribute[])
                    fi.GetCustomAttributes(typeof (DescriptionAttribute), false);

            return attributes.Length > 0 ? attributes[0].Description : value.ToString();
        }
    }
}
