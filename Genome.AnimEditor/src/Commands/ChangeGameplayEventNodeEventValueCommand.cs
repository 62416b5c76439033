/*
 * Narrows the parametrized event-value change command to gameplay event nodes, passing the node
 * and new GameplayEvent straight to the base constructor.
 */
using Genome.DataModel.EventGraph.Nodes.Events;
using Genome.DataModel.Events;

namespace Genome.AnimEditor.Commands
{
	public class ChangeGameplayEventNodeEventValueCommand : ChangeParametrizedEventNodeEventValueCommand
    {
		public ChangeGameplayEventNodeEventValueCommand(GameplayEventNode node, GameplayEvent eventValue) : base(node, eventValue) { }
	}
}
