/*
 * Output end of a float connection. CreateConnection starts a FloatLink with this socket as Begin,
 * and CanConnectTo adds to the base check that the partner is a FloatInputSocket.
 */
using BelraLor.Graph;
using Genome.DataModel.CommonGraph.Links;
using Genome.DataModel.Attributes;

namespace Genome.DataModel.CommonGraph.Sockets
{
    [CounterpartSocketType(typeof(FloatInputSocket))]
    public sealed class FloatOutputSocket : OutputSocket
    {
        public FloatOutputSocket(string role) 
            : base(role)
        {
        }

        /// <summary>
        /// No state beyond the base socket, so copying is left entirely to the base.
        /// </summary>
        public FloatOutputSocket(FloatOutputSocket floatOutputSocket)
            : base(floatOutputSocket)
        {
        }

        public override Connection CreateConnection()
        {
            return new FloatLink(Owner.Owner)
            {
                Begin = this
            };
        }

        public override bool CanConnectTo(Socket other)
        {
            return base.CanConnectTo(other) && other is FloatInputSocket;
        }
    }
}
