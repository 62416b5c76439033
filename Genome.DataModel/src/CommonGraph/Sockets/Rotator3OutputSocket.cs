/*
 * Output end of a Rotator3 connection. It starts a Rotator3Link in its owner's owner with itself
 * as Begin, and after the base check it pairs only with Rotator3InputSocket.
 */
using BelraLor;
using BelraLor.Graph;
using Genome.DataModel.CommonGraph.Links;
using Genome.DataModel.Attributes;

namespace Genome.DataModel.CommonGraph.Sockets
{
    [CounterpartSocketType(typeof(Rotator3InputSocket))]
    public sealed class Rotator3OutputSocket : OutputSocket
    {
        public Rotator3OutputSocket(string role) 
            : base(role)
        {
        }

        /// <summary>
        /// Copying needs nothing beyond the base, because this socket carries no default rotation.
        /// </summary>
        public Rotator3OutputSocket(Rotator3OutputSocket rotatorOutputSocket)
            : base(rotatorOutputSocket)
        {
        }

        public override Connection CreateConnection()
        {
            return new Rotator3Link(Owner.Owner)
            {
                Begin = this
            };
        }

        public override bool CanConnectTo(Socket other)
        {
            return base.CanConnectTo(other) && other is Rotator3InputSocket;
        }
    }
}
