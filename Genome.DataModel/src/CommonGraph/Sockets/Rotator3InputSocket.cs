/*
 * Input end of a Rotator3 connection whose default rotation is stored in one default attribute
 * holding X, Y and Z joined by commas. Save builds that text and Load splits it back, with each
 * number formatted through GlobalizationHelper.NumberFormatInfo. Clear and the role constructor
 * start from Rotator3.Zero.
 */
using System;
using System.Xml.Linq;

using BelraLor;
using BelraLor.Graph;
using BelraLor.Helpers;
using Genome.DataModel.CommonGraph.Links;
using Genome.DataModel.EventGraph;
using Genome.DataModel.Attributes;

namespace Genome.DataModel.CommonGraph.Sockets
{
    [CounterpartSocketType(typeof(Rotator3OutputSocket))]
    public sealed class Rotator3InputSocket : InputSocket
    {
        public Rotator3 DefaultValue { get; set; } = Rotator3.Zero;

        public Rotator3InputSocket(string role)
            : base(role)
        {
        }

        public Rotator3InputSocket(Rotator3InputSocket rotatorInputSocket) : base(rotatorInputSocket)
        {
            // Copies the reference; Load below replaces the value rather than changing it, so the
            // source socket keeps its own.
            DefaultValue = rotatorInputSocket.DefaultValue;
        }

        public override void Clear()
        {
            base.Clear();
			DefaultValue = Rotator3.Zero;
		}

        public override Socket Load(XElement item)
        {
            base.Load(item);
            // Unlike the other sockets, Load requires the default attribute here. Reading Value
            // from a missing attribute throws NullReferenceException.
            var value = item.Attribute("default").Value;
            string[] parts = value.Split(partsSplitter);
            // Text that does not split into exactly three parts, such as "1,2", leaves the default
            // unchanged. With a dot as decimal separator, "0,90.5,180" gives X 0, Y 90.5, Z 180.
            if(parts.Length == 3)
            {
                DefaultValue = new Rotator3
                {
                    X = float.Parse(parts[0], GlobalizationHelper.NumberFormatInfo),
                    Y = float.Parse(parts[1], GlobalizationHelper.NumberFormatInfo),
                    Z = float.Parse(parts[2], GlobalizationHelper.NumberFormatInfo)
                };
            }
            return this;
        }

        /// <summary>
        /// The separator Save writes between components and Load splits on.
        /// </summary>
        private const char partsSplitter = ',';

        public override XElement Save()
        {
            var node = base.Save();
            var value = DefaultValue.X.ToString(GlobalizationHelper.NumberFormatInfo) + partsSplitter
                        + DefaultValue.Y.ToString(GlobalizationHelper.NumberFormatInfo) + partsSplitter
                        + DefaultValue.Z.ToString(GlobalizationHelper.NumberFormatInfo);
            node.Add(new XAttribute("default", value));
            return node;
        }

        public override Connection CreateConnection()
        {
            return new Rotator3Link(Owner.Owner)
            {
                End = this
            };
        }

        public override bool CanConnectTo(Socket other)
        {
            return base.CanConnectTo(other) && other is Rotator3OutputSocket;
        }
    }
}
