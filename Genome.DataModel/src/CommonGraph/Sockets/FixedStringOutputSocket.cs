/*
 * Output end of a fixed-string connection that begins a FixedStringLink. Beyond the base checks,
 * it pairs only with FixedStringInputSocket, which keeps these links apart from StringInputSocket
 * and its subclasses.
 */
using BelraLor.Graph;
using Genome.DataModel.CommonGraph.Links;
using Genome.DataModel.Attributes;

namespace Genome.DataModel.CommonGraph.Sockets
{
    [CounterpartSocketType(typeof(FixedStringInputSocket))]
    public class FixedStringOutputSocket : OutputSocket
    {
        public FixedStringOutputSocket(string role) 
            : base(role)
        {
        }

        public FixedStringOutputSocket(FixedStringOutputSocket stringOutputSocket)
            : base(stringOutputSocket)
        {
        }

        public override Connection CreateConnection()
        {
            // Passes the owner's owner to the link and fills only Begin.
            return new FixedStringLink(Owner.Owner)
            {
                Begin = this
            };
        }

        public override bool CanConnectTo(Socket other)
        {
            return base.CanConnectTo(other) && other is FixedStringInputSocket;
        }
    }
}
