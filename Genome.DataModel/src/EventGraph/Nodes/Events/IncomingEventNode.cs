/*
 * Abstract parametrized event node that adds no sockets or state and only forwards both
 * constructors to ParametrizedEventNode.
 */
using BelraLor.Graph;
using Genome.DataModel.Events;

namespace Genome.DataModel.EventGraph.Nodes.Events
{
    public abstract class IncomingEventNode : ParametrizedEventNode
    {
        protected IncomingEventNode()
        {
        }

        protected IncomingEventNode(IncomingEventNode node)
            : base(node)
        {
        }
    }
}
