/*
 * Input end of a float connection with a float default stored as text in the default attribute.
 * Load and Save both format through GlobalizationHelper.NumberFormatInfo, so the text Save writes
 * is parsed by Load with the same number format.
 */
using System;
using System.Xml.Linq;

using BelraLor.Graph;
using Genome.DataModel.CommonGraph.Links;
using BelraLor.Helpers;
using Genome.DataModel.EventGraph;
using Genome.DataModel.Attributes;

namespace Genome.DataModel.CommonGraph.Sockets
{
    [CounterpartSocketType(typeof(FloatOutputSocket))]
    public sealed class FloatInputSocket : InputSocket
    {
        public float DefaultValue { get; set; }

        public FloatInputSocket(string role)
            : base(role)
        {
        }

        public FloatInputSocket(FloatInputSocket floatInputSocket) : base(floatInputSocket)
        {
            DefaultValue = floatInputSocket.DefaultValue;
        }

        public override void Clear()
        {
            base.Clear();
            DefaultValue = 0;
        }

        public override Socket Load(XElement item)
        {
            base.Load(item);
            // Without the attribute the previous default stays. Malformed text makes float.Parse
            // throw FormatException.
            if (item?.Attribute("default") != null)
            {
                DefaultValue = float.Parse(item.Attribute("default").Value, GlobalizationHelper.NumberFormatInfo);
            }
            return this;
        }

        public override XElement Save()
        {
            var node = base.Save();
            // Uses the same format info as Load, so the separators match on the way back in.
            node.Add(new XAttribute("default", DefaultValue.ToString(GlobalizationHelper.NumberFormatInfo)));
            return node;
        }

        public override Connection CreateConnection()
        {
            return new FloatLink(Owner.Owner)
            {
                End = this
            };
        }

        public override bool CanConnectTo(Socket other)
        {
            return base.CanConnectTo(other) && other is FloatOutputSocket;
        }
    }
}
