/*
 * Holds one float limit parsed from constraint text and writes it back as a constraint element.
 * The constructor parses with float styles plus thousands separators under
 * GlobalizationHelper.NumberFormatInfo. Save formats Value with the same format info, so a saved
 * value reads back through the constructor. Null, empty or non-numeric text throws a
 * FormatException whose message carries ClassId.
 */
using System;
using System.Globalization;
using System.Xml.Linq;
using BelraLor.Helpers;

namespace QuaroDex.DataLayer.Property.Constraints
{
    public class MaximumChannelsConstraint : PropertyConstraint
    {
        #region Required constants

        public const string ClassId = "93b62b05-582c-4379-925b-8cfc78962b9a";

        #endregion Required constants

        #region Feilds

        public float Value { get; set; }

        #endregion Feilds

        public MaximumChannelsConstraint(string value)
        {
            float float_val;
            // TryParse returns false instead of throwing on null or bad text, so every unparsable
            // input reaches the FormatException below.
            if (float.TryParse(value, NumberStyles.Float | NumberStyles.AllowThousands, GlobalizationHelper.NumberFormatInfo, out float_val))
            {
                Value = float_val;
            }
            else
                throw new FormatException(string.Format("Incorrect format of 'constraint' tag. Tag with 'classid' equals to '{0}' should has float type", ClassId));
        }

        #region Saving

        /// <summary>
        /// Platform comes from the base class. The value attribute uses the same format info as the
        /// constructor.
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
