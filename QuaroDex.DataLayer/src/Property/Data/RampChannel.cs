/*
 * Base for ramp channels: holds the key frames and header fields, dispatches packed-data
 * generation to the subclass method for the channel type, and reads and writes both channel state
 * and channel definitions as XML. Color and Name come from a matching definition on the owner when
 * one exists, and fall back to the instance's own values otherwise.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Drawing;

namespace QuaroDex.DataLayer.Property.Data
{
    /// <summary>
    /// Subclasses supply packing, loading, saving, equality and cloning for their key frame type.
    /// </summary>
    public abstract class RampChannel
    {
        public readonly RampPropertyData Owner;

        protected RampChannel(RampPropertyData owner)
        {
            Owner = owner;
            Type = RampChannelType.Linear;
            Id = Guid.Empty;
            color = Color.LightGray;
            name = "New channel";

            Selected = false;
        }

        public RampChannelType Type { get; set; }
        public Guid Id { get; set; }
        private Color color;
        /// <summary>
        /// Looks up the definition with the same Id among the owner's property definition channels
        /// and returns its stored color; reading the field rather than the property keeps the
        /// lookup from running again on the definition.
        /// </summary>
        public Color Color
        {
            get
            {
                if (Owner != null)
                {
                    var channel = Owner.Owner.PropertyDefinition.ChannelsDefinition.FirstOrDefault(it => it.Id == Id);
                    if (channel != null)
                    {
                        return channel.color;
                    }
                }
                return color;
            }
        }
        private string name;
        public string Name
        {
            get
            {
                if (Owner != null)
                {
                    // Uses the same lookup as Color, so a channel's displayed name follows its
                    // definition.
                    var channel = Owner.Owner.PropertyDefinition.ChannelsDefinition.FirstOrDefault(it => it.Id == Id);
                    if (channel != null)
                    {
                        return channel.name;
                    }
                }
                return name;
            }
        }
        public bool Selected { get; set; }

        public bool IsExposed { get; set; }

        /// <summary>
        /// Readonly keeps the list instance fixed, so Load, Clone and the conversions change its
        /// contents in place.
        /// </summary>
        public readonly List<KeyFrame> KeyFrames = new List<KeyFrame>();

        /// <summary>
        /// An unrecognised Type value throws InvalidOperationException rather than returning null.
        /// </summary>
        public List<RampPackedData> GetValuesForBinaryBank()
        {
            List<RampPackedData> ret = null;
            switch (Type)
            {
                case RampChannelType.Linear:
                    {
                        ret = GetLinearValuesForBinaryBank();
                        break;
                    }
                case RampChannelType.Spline:
                    {
                        ret = GetSplineValuesForBinaryBank();
                        break;
                    }
                case RampChannelType.FreeTangentSpline:
                    {
                        ret = GetFreeTangentSplineValuesForBinaryBank();
                        break;
                    }
                default:
                    throw new InvalidOperationException("Unknown type of ramp channel: " + Type);
            }
            return ret;
        }

        protected abstract List<RampPackedData> GetSplineValuesForBinaryBank();

        protected abstract List<RampPackedData> GetLinearValuesForBinaryBank();

        protected abstract List<RampPackedData> GetFreeTangentSplineValuesForBinaryBank();

        public abstract RampChannel Load(XElement item);

        /// <summary>
        /// Reads a channel tag into Id, name and color; all three attributes must be present and
        /// color must parse as a 32-bit ARGB integer, otherwise FormatException is thrown. These
        /// fields back Color and Name for any channel whose Id matches.
        /// </summary>
        public RampChannel LoadDefinition(XElement item)
        {
            if (item.Attribute("id") != null
                && item.Attribute("color") != null
                && item.Attribute("name") != null)
            {
                Id = new Guid(item.Attribute("id").Value);
                name = item.Attribute("name").Value;
                int colorArgb;
                if (int.TryParse(item.Attribute("color").Value, out colorArgb))
                {
                    color = Color.FromArgb(colorArgb);
                }
                else
                {
                    throw new FormatException("Incorrect format of 'channel' tag. Attribute 'color' should be Integer");
                }
            }
            else
            {
                throw new FormatException("Incorrect format of 'channel' tag. Each tag should contains 'id', 'name' and 'color' attributes");
            }
            return this;
        }

        public abstract XElement Save();

        /// <summary>
        /// Writes through the Color and Name getters, so when a matching owner definition exists,
        /// its values are saved instead of this instance's fields.
        /// </summary>
        public XElement SaveDefinition()
        {
            return new XElement("channel",
                new XAttribute("name", Name),
                new XAttribute("id", Id.ToString()),
                new XAttribute("color", Color.ToArgb().ToString()));
        }

        public override string ToString()
        {
            return Type.ToString();
        }

        public abstract override bool Equals(object obj);

        public abstract override int GetHashCode();

        public abstract RampChannel Clone(RampPropertyData owner);

        /// <summary>
        /// Drops control points and keeps only keys; Type is left unchanged.
        /// </summary>
        public void ConvertToFixedTangentCurve()
        {
            KeyFrames.RemoveAll(k => k.IsControlPoint);
        }

        public abstract void ConvertToFreeTangentCurve();
    }
}
