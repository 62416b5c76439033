/*
 * Holds one float lower bound parsed from constraint text and writes it back as a constraint
 * element. The constructor parses with float styles and thousands separators under
 * GlobalizationHelper.NumberFormatInfo. Save formats with that same format info, so a saved value
 * round-trips through the constructor. Null or malformed text throws a FormatException naming
 * ClassId.
 */
using System;
using System.Globalization;
using System.Xml.Linq;
using BelraLor.Helpers;

namespace QuaroDex.DataLayer.Property.Constraints
{
    public class MinimumFloatConstraint : PropertyConstraint
    {
        #region Required constants

        public const string ClassId = "4944057f-9671-4e17-b3ae-f65b0bacff41";

        #endregion Required constants

        #region Feilds

        public float Value { get; set; }

        #endregion Feilds

        public MinimumFloatConstraint(string value)
        {
            float float_val;
            // TryParse yields false instead of throwing, so every input it cannot read leads to
            // the FormatException below.
            if (float.TryParse(value, NumberStyles.Float | NumberStyles.AllowThousands, GlobalizationHelper.NumberFormatInfo, out float_val))
            {
                Value = float_val;
            }
            else
                throw new FormatException(string.Format("Incorrect format of 'constraint' tag. Tag with 'classid' equals to '{0}' should has float type", ClassId));
        }

        #region Saving

        /// <summary>
        /// Platform comes from the base class. The value attribute is formatted exactly as the
        /// constructor parses it.
        /// </summary>
        public override XElement Save()
        {
            return
                new XElement("constraint",
                    new XAttribute("classid", ClassId),
                    new XAttribute("platform", Platform.ToString()),
                    new XAttribute("value", Value.ToString(GlobalizationHelper.NumberFormatInfo))
                );
        }

        #endregion Saving
    }
}
