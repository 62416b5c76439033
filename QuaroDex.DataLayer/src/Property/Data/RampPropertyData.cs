/*
 * Base for ramp properties. It holds the channel list plus scale and offset settings, saves the
 * channels inside a rampchanneldata element, and defines text, equality and hashing over the
 * channels. Subclasses create the concrete channel type in Load and Clone.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace QuaroDex.DataLayer.Property.Data
{
    public abstract class RampPropertyData : PropertyData
    {
        #region Prepared values

        public static float[] ScaleRatios = { 1.0f, 1.25f, 1.5f, 2.0f, 3.0f, 4.0f, 6.0f, 8.0f };

        #endregion Prepared values

        #region Values

        public int ScaleFactor;
        public float OffsetX = 0;
        public float OffsetY = 0;

        public List<RampChannel> Channels
        {
            get { return channels; }
        }
        /// <summary>
        /// The reference is readonly: callers change the contents through Channels but cannot
        /// replace the list.
        /// </summary>
        private readonly List<RampChannel> channels = new List<RampChannel>();

        #endregion Values

        public RampPropertyData(Property owner) : base(owner)
        {
            
        }

        #region Saving and Loading

        /// <summary>
        /// Writes only channel elements; IsExposed, ScaleFactor and the offsets are not part of
        /// this element.
        /// </summary>
        public override object Save()
        {
            var item = new XElement("rampchanneldata");
            Channels.ForEach(c => item.Add(c.Save()));
            return item;
        }

        #endregion Saving and Loading

        #region Object overriden

        public override string ToString()
        {
            // Aggregate is seeded with an empty string, so no channels yields an empty string.
            return Channels.Select(c => c.ToString()).Aggregate(String.Empty, (text, channelText) => text + channelText) ?? String.Empty;
        }

        /// <summary>
        /// Two objects are equal only if they have the same concrete type, the same channel count,
        /// and pairwise equal channels in order.
        /// </summary>
        public override bool Equals(object obj)
        {
            var isEqualed = false;

            var data = obj as RampPropertyData;

            if (data != null && data.Channels.Count == Channels.Count && GetType() == data.GetType())
            {
                isEqualed = Channels.Zip(data.Channels, (channel1, channel2) => channel1.Equals(channel2)).All(b => b);
            }

            return isEqualed;
        }

        /// <summary>
        /// ORs the last channel's hash with the count. Equal data have equal last channels and
        /// counts, so their hashes agree. No channels gives 0.
        /// </summary>
        public override int GetHashCode()
        {
            return Channels.Count > 0
                    ? Channels.Last().GetHashCode() | Channels.Count
                    : Channels.Count;
        }

        #endregion Object overriden
    }
}
