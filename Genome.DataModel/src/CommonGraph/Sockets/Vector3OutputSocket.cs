/*
 * Output counterpart of Vector3InputSocket: it creates a Vector3Link that begins at itself, and it
 * connects only when the base allows it and the other end is a Vector3InputSocket.
 */
using Genome.DataModel.Attributes;
using BelraLor;
using BelraLor.Graph;

namespace Genome.DataModel.CommonGraph.Sockets
{
	[CounterpartSocketType(typeof(Vector3InputSocket))]
	public sealed class Vector3OutputSocket : OutputSocket
	{
		public Vector3OutputSocket(string role) 
            : base(role)
		{}

		public Vector3OutputSocket(Vector3OutputSocket vector3OutputSocket)
			: base(vector3OutputSocket)
		{
			
		}

		public override Connection CreateConnection()
		{
			return new Links.Vector3Link(Owner.Owner) { Begin = this };
		}

		public override bool CanConnectTo(Socket other)
		{
			return base.CanConnectTo(other) && 
		       other is Vector3InputSocket;
		}
	}
}
