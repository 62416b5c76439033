/*
 * Output end of an integer connection. It begins an IntegerLink, passing its owner's owner, and
 * accepts only an IntegerInputSocket once the base check passes.
 */
using BelraLor.Graph;
using Genome.DataModel.CommonGraph.Links;
using Genome.DataModel.Attributes;

namespace Genome.DataModel.CommonGraph.Sockets
{
    [CounterpartSocketType(typeof(IntegerInputSocket))]
    public sealed class IntegerOutputSocket : OutputSocket
    {
        public IntegerOutputSocket(string role) 
            : base(role)
        {
        }

        public IntegerOutputSocket(IntegerOutputSocket integerOutputSocket)
            : base(integerOutputSocket)
        {
        }

        public override Connection CreateConnection()
        {
            return new IntegerLink(Owner.Owner)
            {
                Begin = this
            };
        }

        public override bool CanConnectTo(Socket other)
        {
            // Both the base rule and the type test must hold; a FloatInputSocket, for example, is
            // refused.
            return base.CanConnectTo(other) && other is IntegerInputSocket;
        }
    }
}
