/*
 * Holds one integer upper bound parsed from constraint text and writes it back as a constraint
 * element. Parsing and saving both use the current culture, so text saved under one culture parses
 * back under the same one.
 */
using System;
using System.Xml.Linq;
using BelraLor.Helpers;

namespace QuaroDex.DataLayer.Property.Constraints
{
    public class MaximumIntegerConstraint : PropertyConstraint
    {
        #region Required constants

        public const string ClassId = "0232292f-143c-41cc-8a50-6c8da0951cbd";

        #endregion Required constants

        #region Feilds

        public int Value { get; set; }

        #endregion Feilds

        public MaximumIntegerConstraint(string value)
        {
            int float_val;
            // Integer style accepts surrounding whitespace and a leading sign. Text such as "3.5",
            // null, or a number beyond the Int32 range fails and throws the FormatException below.
            if (int.TryParse(value, out float_val))
            {
                Value = float_val;
            }
            else
                throw new FormatException(string.Format("Incorrect format of 'constraint' tag. Tag with 'classid' equals to '{0}' should has integer type", ClassId));
        }

        #region Saving

        /// <summary>
        /// Value.ToString() uses the current culture, which matches the culture int.TryParse reads
        /// with.
        /// </summary>
        public override XElement Save()
        {
            return
                new XElement("constraint",
                    new XAttribute("classid", ClassId),
                    new XAttribute("platform", Platform.ToString()),
                    new XAttribute("value", Value.ToString())
                );
        }

        #endregion Saving
    }
}
