/*
 * Input end of a boolean connection that keeps a bool default. The default is persisted in the
 * default attribute by Load and Save and reset to false by Clear.
 */
using System;
using System.Xml.Linq;

using BelraLor.Graph;
using Genome.DataModel.CommonGraph.Links;
using Genome.DataModel.EventGraph;
using Genome.DataModel.Attributes;
using BelraLor.Helpers;

namespace Genome.DataModel.CommonGraph.Sockets
{
    [CounterpartSocketType(typeof(BooleanOutputSocket))]
    public sealed class BooleanInputSocket : InputSocket
    {
        public bool DefaultValue { get; set; }

        public BooleanInputSocket(string role)
            : base(role)
        {
        }

        public BooleanInputSocket(BooleanInputSocket booleanInputSocket) : base(booleanInputSocket)
        {
            DefaultValue = booleanInputSocket.DefaultValue;
        }

        public override void Clear()
        {
            base.Clear();
            DefaultValue = false;
        }

        public override Socket Load(XElement item)
        {
            base.Load(item);
            // Without a default attribute the current value is kept, not reset. bool.Parse accepts
            // "True" or "false" in any letter case and throws FormatException on other text such
            // as "1".
            if (item?.Attribute("default") != null)
            {
                DefaultValue = bool.Parse(item.Attribute("default").Value);
            }
            
            return this;
        }

        public override XElement Save()
        {
            var node = base.Save();
            // Always written, as "True" or "False", which Load reads back.
            node.Add(new XAttribute("default", DefaultValue.ToString()));
            return node;
        }

        public override Connection CreateConnection()
        {
            return new BooleanLink(Owner.Owner)
            {
                End = this
            };
        }

        public override bool CanConnectTo(Socket other)
        {
            return base.CanConnectTo(other) && other is BooleanOutputSocket;
        }
    }
}
