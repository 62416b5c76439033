/*
 * Output end of a boolean connection. It starts a BooleanLink with this socket as Begin and,
 * beyond the base rules, accepts only a BooleanInputSocket as partner.
 */
using BelraLor.Graph;
using Genome.DataModel.CommonGraph.Links;
using Genome.DataModel.Attributes;

namespace Genome.DataModel.CommonGraph.Sockets
{
    [CounterpartSocketType(typeof(BooleanInputSocket))]
    public sealed class BooleanOutputSocket : OutputSocket
    {
        public BooleanOutputSocket(string role) 
            : base(role)
        {
        }

        /// <summary>
        /// The copy adds nothing to the base copy because this socket holds no default value.
        /// </summary>
        public BooleanOutputSocket(BooleanOutputSocket booleanOutputSocket)
            : base(booleanOutputSocket)
        {
        }

        public override Connection CreateConnection()
        {
            return new BooleanLink(Owner.Owner)
            {
                Begin = this
            };
        }

        public override bool CanConnectTo(Socket other)
        {
            return base.CanConnectTo(other) && other is BooleanInputSocket;
        }
    }
}
