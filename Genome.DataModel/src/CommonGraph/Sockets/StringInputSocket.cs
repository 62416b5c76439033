/*
 * Input end of a string connection with a text default stored verbatim in the default attribute.
 * It is not sealed: FormatStringInputSocket derives from it and reuses all of its loading, saving
 * and linking.
 */
using System.Xml.Linq;

using BelraLor.Graph;
using Genome.DataModel.CommonGraph.Links;
using Genome.DataModel.Attributes;

namespace Genome.DataModel.CommonGraph.Sockets
{
    [CounterpartSocketType(typeof(StringOutputSocket))]
    public class StringInputSocket : InputSocket
    {
        public string DefaultValue { get; set; } = string.Empty;

		public StringInputSocket(string role)
			: base(role)
		{
		}

		public StringInputSocket(StringInputSocket stringInputSocket) : base(stringInputSocket)
		{
			DefaultValue = stringInputSocket.DefaultValue;
		}

		public override void Clear()
		{
			base.Clear();
			DefaultValue = string.Empty;
		}

		public override Socket Load(XElement item)
		{
			base.Load(item);
			// Without the attribute the current text stays; an empty attribute gives an empty
			// default.
			if (item?.Attribute("default") != null)
			{
				DefaultValue = item.Attribute("default").Value;
			}
			return this;
		}

		public override XElement Save()
		{
            var node = base.Save();
			// Written even when empty; a null DefaultValue would make XAttribute throw.
			node.Add(new XAttribute("default", DefaultValue));
			return node;
		}

		public override Connection CreateConnection()
		{
			return new StringLink(Owner.Owner)
			{
				End = this
			};
		}

		public override bool CanConnectTo(Socket other)
		{
			return base.CanConnectTo(other) && other is StringOutputSocket;
		}
	}
}
