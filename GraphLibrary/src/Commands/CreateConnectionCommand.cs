/*
 * Adds a connection to a graph's connection list as an undoable command and sets the connection's
 * Graph back-reference. Redo repeats Do, and any child commands go to the base command.
 */
using UiLibrary.Commands;
using BelraLor.Graph;

namespace GraphLibrary.Commands
{
    public class CreateConnectionCommand : Command
	{
		private readonly Graph currentGraph;

		private readonly Connection newConnection;

		public CreateConnectionCommand(Graph currentGraph, Connection newConnection, params Command[] childCommands)
			: base("Create Connection", true, childCommands)
		{
			this.currentGraph = currentGraph ?? throw new System.ArgumentNullException(nameof(currentGraph));
			this.newConnection = newConnection ?? throw new System.ArgumentNullException(nameof(newConnection));
		}

		public override void Do()
		{
			base.Do();
			currentGraph.Connections.Connections.Add(newConnection);
			newConnection.Graph = currentGraph;
		}

		public override void Undo()
		{
			// Undo clears the back-reference before removing the connection from the list, the
			// reverse of the order Do uses.
			newConnection.Graph = null;
			currentGraph.Connections.Connections.Remove(newConnection);
			base.Undo();
		}

		public override void Redo()
		{
			base.Redo();
			currentGraph.Connections.Connections.Add(newConnection);
			newConnection.Graph = currentGraph;
		}
	}
}
