/*
 * Input socket for a three-component vector that connects only to Vector3OutputSocket. It keeps a
 * default vector, which Save writes as one comma-separated "default" attribute and Load reads
 * back.
 */
using System;
using System.Xml.Linq;
using Genome.DataModel.Attributes;
using Genome.DataModel.CommonGraph.Links;
using BelraLor.Helpers;
using BelraLor;
using BelraLor.Graph;

namespace Genome.DataModel.CommonGraph.Sockets
{
	[CounterpartSocketType(typeof(Vector3OutputSocket))]
	public sealed class Vector3InputSocket : InputSocket
	{
		private const char partsSplitter = ',';
		public Vector3 DefaultValue { get; set; } = Vector3.Zero;

		public Vector3InputSocket(string role)
			: base(role)
		{}

		public Vector3InputSocket(Vector3InputSocket vector3InputSocket) 
			: base(vector3InputSocket) 
		{
			DefaultValue = vector3InputSocket.DefaultValue;
		}

		public override void Clear()
		{
			base.Clear();

			DefaultValue = BelraLor.Vector3.Zero;
		}

		public override Socket Load(XElement item)
		{
			base.Load(item);
			var parts = item.Attribute("default").Value.Split(partsSplitter);
			// A value that does not split into exactly three parts leaves DefaultValue unchanged.
			// Each part is parsed with the same number format that Save uses.
			if (parts.Length == 3)
			{
                DefaultValue = new Vector3(float.Parse(parts[0], GlobalizationHelper.NumberFormatInfo),
                    float.Parse(parts[1], GlobalizationHelper.NumberFormatInfo),
                    float.Parse(parts[2], GlobalizationHelper.NumberFormatInfo));
			}
			
			return this;
		}

		public override XElement Save()
		{
        	XElement result = base.Save();
			// For example, (1, 2, 3) is written as "1,2,3".
			var parts = String.Format("{0},{1},{2}", 
                DefaultValue.X.ToString(GlobalizationHelper.NumberFormatInfo), 
                DefaultValue.Y.ToString(GlobalizationHelper.NumberFormatInfo),
                DefaultValue.Z.ToString(GlobalizationHelper.NumberFormatInfo));
			result.Add(new XAttribute("default", parts));

			return result;
		}

		public override Connection CreateConnection()
		{
			// Owner.Owner is the graph that owns this socket's node, and the link is created with
			// this socket as its End.
			return new Vector3Link(Owner.Owner) { End = this };
		}

		public override bool CanConnectTo(Socket other)
		{
			return base.CanConnectTo(other) && 
		       other is Vector3OutputSocket;
		}
	}
}
