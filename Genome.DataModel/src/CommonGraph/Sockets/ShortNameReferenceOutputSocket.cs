/*
 * Output end of a short-name reference connection. It begins a ShortNameReferenceLink belonging to
 * its owner's owner and, beyond the base check, connects only to ShortNameReferenceInputSocket.
 */
using BelraLor.Graph;
using Genome.DataModel.CommonGraph.Links;
using Genome.DataModel.Attributes;

namespace Genome.DataModel.CommonGraph.Sockets
{
    [CounterpartSocketType(typeof(ShortNameReferenceInputSocket))]
    public class ShortNameReferenceOutputSocket : OutputSocket
    {
        public ShortNameReferenceOutputSocket(string role) 
            : base(role)
        {
        }

        public ShortNameReferenceOutputSocket(ShortNameReferenceOutputSocket stringOutputSocket)
            : base(stringOutputSocket)
        {
        }

        public override Connection CreateConnection()
        {
            return new ShortNameReferenceLink(Owner.Owner)
            {
                Begin = this
            };
        }

        public override bool CanConnectTo(Socket other)
        {
            // A plain StringInputSocket is refused here, even though both sockets carry text.
            return base.CanConnectTo(other) && other is ShortNameReferenceInputSocket;
        }
    }
}
