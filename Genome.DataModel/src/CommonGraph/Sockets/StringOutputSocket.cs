/*
 * Output end of a string connection that begins a StringLink. Because CanConnectTo tests with is,
 * it also accepts FormatStringInputSocket, which derives from StringInputSocket.
 */
using BelraLor.Graph;
using Genome.DataModel.CommonGraph.Links;
using Genome.DataModel.Attributes;

namespace Genome.DataModel.CommonGraph.Sockets
{
    [CounterpartSocketType(typeof(StringInputSocket))]
    public class StringOutputSocket : OutputSocket
    {
        public StringOutputSocket(string role) 
            : base(role)
        {
        }

        public StringOutputSocket(StringOutputSocket stringOutputSocket)
            : base(stringOutputSocket)
        {
        }

        /// <summary>
        /// Only Begin is set on the new link, with the owner's owner passed to its constructor.
        /// </summary>
        public override Connection CreateConnection()
        {
            return new StringLink(Owner.Owner)
            {
                Begin = this
            };
        }

        public override bool CanConnectTo(Socket other)
        {
            return base.CanConnectTo(other) && other is StringInputSocket;
        }
    }
}
