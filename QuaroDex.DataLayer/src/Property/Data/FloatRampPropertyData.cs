/*
 * Builds a ramp property from rampchannel elements, reading each into a FloatRampChannel owned by
 * this object, and clones the property with its channels. Clone carries ScaleFactor and the
 * offsets across. Load does not read them and the base Save does not write them.
 */
using System;
using System.Linq;
using System.Xml.Linq;

namespace QuaroDex.DataLayer.Property.Data
{
    public class FloatRampPropertyData : RampPropertyData
    {
        public FloatRampPropertyData(Property owner) : base(owner)
        {
            
        }

        #region Saving and Loading

        public override PropertyData Clone(Property owner)
        {
            var data = new FloatRampPropertyData(owner)
            {
                IsExposed = IsExposed,
                ScaleFactor = ScaleFactor,
                OffsetX = OffsetX,
                OffsetY = OffsetY,
            };

            // Channels are cloned against the new data, so the copy's channels belong to the copy.
            Channels.ForEach(c => data.Channels.Add(c.Clone(data)));

            return data;
        }

        public override PropertyData Load(XElement item)
        {
            if (item == null)
                throw new ArgumentNullException("item");

            // Clearing before reading makes Load replace any existing channels instead of adding
            // to them.
            Channels.Clear();
            item.Descendants("rampchannel").ToList().ForEach(e => Channels.Add(new FloatRampChannel(this).Load(e)));
            // Makes sure one channel is selected after a load. With no rampchannel elements no
            // channel is selected.
            if (Channels.Any() && Channels.All(c => !c.Selected))
            {
                Channels[0].Selected = true;
            }

            if (item.Attribute("is_exposed") != null)
                IsExposed = Boolean.Parse(item.Attribute("is_exposed").Value);

            return this;
        }

        #endregion Saving and Loading
    }
}
