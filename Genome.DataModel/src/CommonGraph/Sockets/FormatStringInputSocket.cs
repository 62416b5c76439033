/*
 * A StringInputSocket variant that inherits, unchanged, the string default, XML handling,
 * StringLink creation and the StringOutputSocket pairing rule; only its runtime type differs.
 */
using BelraLor.Graph;
using BelraLor.Helpers;
using Genome.DataModel.CommonGraph.Links;
using Genome.DataModel.Attributes;

namespace Genome.DataModel.CommonGraph.Sockets
{
    [CounterpartSocketType(typeof(StringOutputSocket))]
    public class FormatStringInputSocket : StringInputSocket
    {
        public FormatStringInputSocket(string role)
            : base(role)
        {
        }

        public FormatStringInputSocket(FormatStringInputSocket stringInputSocket) 
            : base(stringInputSocket)
        {
            DefaultValue = stringInputSocket.DefaultValue;
        }
    }
}
