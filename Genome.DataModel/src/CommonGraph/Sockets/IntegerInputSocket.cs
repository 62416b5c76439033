/*
 * Input end of an integer connection holding an int default plus minimum and maximum bounds for
 * it. Only DefaultValue is copied, cleared, loaded and saved; the bounds start at the full int
 * range.
 */
using System;
using System.Xml.Linq;

using BelraLor.Graph;
using Genome.DataModel.CommonGraph.Links;
using Genome.DataModel.EventGraph;
using Genome.DataModel.Attributes;

namespace Genome.DataModel.CommonGraph.Sockets
{
    [CounterpartSocketType(typeof(IntegerOutputSocket))]
    public sealed class IntegerInputSocket : InputSocket
    {
        public int DefaultValue { get; set; }

        /// <summary>
        /// With int.MaxValue and int.MinValue as defaults, every int lies within the bounds until a
        /// caller narrows them.
        /// </summary>
        public int MaxDefaultValue { get; set; } = int.MaxValue;

        public int MinDefaultValue { get; set; } = int.MinValue;

        public IntegerInputSocket(string role)
            : base(role)
        {
        }

        public IntegerInputSocket(IntegerInputSocket integerInputSocket) : base(integerInputSocket)
        {
            DefaultValue = integerInputSocket.DefaultValue;
        }

        public override void Clear()
        {
            base.Clear();
            DefaultValue = 0;
        }

        public override Socket Load(XElement item)
        {
            base.Load(item);
            if (item?.Attribute("default") != null)
            {
                // int.Parse uses the current culture and throws OverflowException for text beyond
                // the int range, such as "2147483648".
                DefaultValue = int.Parse(item.Attribute("default").Value);
            }
            return this;
        }

        public override XElement Save()
        {
            var node = base.Save();
            // Also written with the current culture, matching the parse in Load.
            node.Add(new XAttribute("default", DefaultValue.ToString()));
            return node;
        }

        public override Connection CreateConnection()
        {
            return new IntegerLink(Owner.Owner)
            {
                End = this
            };
        }

        public override bool CanConnectTo(Socket other)
        {
            return base.CanConnectTo(other) && other is IntegerOutputSocket;
        }
    }
}
