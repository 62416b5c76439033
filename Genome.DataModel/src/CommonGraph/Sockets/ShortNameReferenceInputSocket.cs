/*
 * Input end of a short-name reference connection whose default is a ShortNameReference kept by
 * name. Load builds one from the default attribute's text, and Save writes its Name.
 */
using System.Xml.Linq;

using BelraLor.Graph;
using Genome.DataModel.CommonGraph.Links;
using Genome.DataModel.Attributes;
using Genome.DataModel.ShortNames;

namespace Genome.DataModel.CommonGraph.Sockets
{
    [CounterpartSocketType(typeof(ShortNameReferenceOutputSocket))]
    public class ShortNameReferenceInputSocket : InputSocket
    {
        public ShortNameReference DefaultValue { get; set; } = ShortNameReference.None;

		public ShortNameReferenceInputSocket(string role)
			: base(role)
		{
		}

		public ShortNameReferenceInputSocket(ShortNameReferenceInputSocket stringInputSocket) : base(stringInputSocket)
		{
			DefaultValue = stringInputSocket.DefaultValue;
		}

		public override void Clear()
		{
			base.Clear();
			DefaultValue = ShortNameReference.None;
		}

		public override Socket Load(XElement item)
		{
			base.Load(item);
			// A missing attribute keeps the current reference. A present one always replaces it
			// with a new ShortNameReference built from the text.
			if (item?.Attribute("default") != null)
			{
				DefaultValue = new ShortNameReference(item.Attribute("default").Value);
			}
			return this;
		}

		public override XElement Save()
		{
            var node = base.Save();
			// DefaultValue must be non-null here, since its Name is read directly.
			node.Add(new XAttribute("default", DefaultValue.Name));
			return node;
		}

		public override Connection CreateConnection()
		{
			return new ShortNameReferenceLink(Owner.Owner)
			{
				End = this
			};
		}

		public override bool CanConnectTo(Socket other)
		{
			return base.CanConnectTo(other) && other is ShortNameReferenceOutputSocket;
		}
	}
}
