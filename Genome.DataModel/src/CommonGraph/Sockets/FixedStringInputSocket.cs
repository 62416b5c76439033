/*
 * Input end of a fixed-string connection with a string default read from and written to the
 * default attribute. It connects only to FixedStringOutputSocket, never to the plain string
 * sockets.
 */
using System.Xml.Linq;

using BelraLor.Graph;
using Genome.DataModel.CommonGraph.Links;
using Genome.DataModel.Attributes;

namespace Genome.DataModel.CommonGraph.Sockets
{
    [CounterpartSocketType(typeof(FixedStringOutputSocket))]
    public class FixedStringInputSocket : InputSocket
    {
        public string DefaultValue { get; set; } = string.Empty;

		public FixedStringInputSocket(string role)
			: base(role)
		{
		}

		public FixedStringInputSocket(FixedStringInputSocket stringInputSocket) : base(stringInputSocket)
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
			// A missing attribute keeps the current default; a present but empty one sets it to
			// the empty string.
			if (item?.Attribute("default") != null)
			{
				DefaultValue = item.Attribute("default").Value;
			}
			return this;
		}

		public override XElement Save()
		{
            var node = base.Save();
			// XAttribute rejects a null value, so DefaultValue must not be null when saving.
			node.Add(new XAttribute("default", DefaultValue));
			return node;
		}

		public override Connection CreateConnection()
		{
			return new FixedStringLink(Owner.Owner)
			{
				End = this
			};
		}

		public override bool CanConnectTo(Socket other)
		{
			return base.CanConnectTo(other) && other is FixedStringOutputSocket;
		}
	}
}
