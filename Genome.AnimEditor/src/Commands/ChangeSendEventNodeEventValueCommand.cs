/*
 * Narrows the parametrized event-value change command to send-event nodes, passing the node and
 * new SendEvent straight to the base constructor.
 */
using Genome.DataModel.EventGraph.Nodes.Events;
using Genome.DataModel.Events;

namespace Genome.AnimEditor.Commands
{
    public class ChangeSendEventNodeEventValueCommand : ChangeParametrizedEventNodeEventValueCommand
    {
        public ChangeSendEventNodeEventValueCommand(SendEventNode node, SendEvent eventValue) : base(node, eventValue) { }
    }
}
