/*
 * Abstract base for nodes whose input sockets can be added and removed. Subclasses supply socket
 * creation and renumbering, and removal is refused unless overridden.
 */
using BelraLor.Graph;

namespace Genome.DataModel.CommonGraph.Nodes
{
	public abstract class VariableInputSocketsNode : Node
	{
		public const int MinimalInputSocketCount = 2;
		public abstract InputSocket CreateInputSocket();

		public abstract void UpdateInputSockets();
		
		protected VariableInputSocketsNode()
		{ }

		protected VariableInputSocketsNode(VariableInputSocketsNode other)
			: base(other)
		{ }

		public virtual bool CanRemoveSocket(InputSocket s)
		{
			return false;
		}
	}
}
