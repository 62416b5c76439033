/*
 * Typed link for execution flow, running from an ExecOutputSocket to an ExecInputSocket.
 */
using BelraLor.Graph;
using Genome.DataModel.EventGraph.Nodes.Events;
using Genome.DataModel.EventGraph.Sockets;

namespace Genome.DataModel.EventGraph.Links
{
    public partial class ExecLink : Link
    {
        /// <summary>
        /// Hides the base endpoint behind a typed view; the getter casts, so it throws
        /// InvalidCastException if the base holds any other socket type.
        /// </summary>
        public new ExecOutputSocket Begin
        {
            get { return (ExecOutputSocket)base.Begin; }
            set { base.Begin = value; }
        }

        public new ExecInputSocket End
        {
            get { return (ExecInputSocket)base.End; }
            set { base.End = value; }
        }

        public ExecLink(BelraLor.Graph.Graph graph) 
            : base(graph)
        {
        }

        public ExecLink(ExecLink link)
            : base(link)
        {
        }

        /// <summary>
        /// Goes through the copy constructor, so the copy stays an ExecLink.
        /// </summary>
        public override Connection Clone()
        {
            return new ExecLink(this);
        }
    }
}
