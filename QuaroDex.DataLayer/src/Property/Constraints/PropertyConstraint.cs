/*
 * PropertyConstraint is the base for per-platform value limits, and each subclass writes itself
 * through Save. Load is a factory: it requires "classid", "platform" and "value" attributes and
 * picks the subclass from the classid. It passes the raw value text to that subclass's constructor
 * and then sets Platform from the platform attribute.
 */
using System;
using System.Xml.Linq;
using BelraLor.Helpers;

namespace QuaroDex.DataLayer.Property.Constraints
{
    public abstract class PropertyConstraint
    {
        protected PropertyConstraint() { }

        public abstract XElement Save();

        public Guid Platform { get; set; }

        public static PropertyConstraint Load(XElement item)
        {
            PropertyConstraint container = null;

            if ((item.Attribute("classid") != null) && (item.Attribute("platform") != null) && (item.Attribute("value") != null))
            {
                // Lower-casing lets classid Guid text written in upper case match the lower-case
                // cases.
                switch (item.Attribute("classid").Value.ToLower())
                {
                    case "4944057f-9671-4e17-b3ae-f65b0bacff41":
                        container = new MinimumFloatConstraint(item.Attribute("value").Value);
                        break;
                    case "dac71a24-ca97-40dd-93b5-306579b73197":
                        container = new MaximumFloatConstraint(item.Attribute("value").Value);
                        break;
                    case "93b62b05-582c-4379-925b-8cfc78962b9a":
                        container = new MaximumChannelsConstraint(item.Attribute("value").Value);
                        break;
                    case "1a0ec3ec-dcdc-4fcd-b947-f9daac975f53":
                        container = new MinimumIntegerConstraint(item.Attribute("value").Value);
                        break;
                    case "0232292f-143c-41cc-8a50-6c8da0951cbd":
                        container = new MaximumIntegerConstraint(item.Attribute("value").Value);
                        break;
                    default:
                        // A well-formed tag with an unrecognised classid is rejected here instead
                        // of returning null.
                        throw new InvalidOperationException("Unknown type of constraint");
                }
            }
            else
            {
                throw new FormatException("Incorrect format of 'constraint' tag. Each tag should contains attributes 'classid', 'value' and 'platform'");
            }

            // Parsed only after the subclass is built, so malformed platform text throws
            // FormatException at this point.
            container.Platform = new Guid(item.Attribute("platform").Value);

            return container;
        }
    }
}
