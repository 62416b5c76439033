/*
 * Removes a connection as an undoable command and also restores graph items whose owner or
 * position changed when the connection's Graph was cleared. Do records the connection's list index
 * and snapshots every item of the current graph and its descendants with its owner and index, once
 * before and once after clearing Graph. Undo puts the changed items back and reinserts the
 * connection at its old index.
 */
using System.Collections.Generic;
using System.Linq;
using UiLibrary.Commands;
using BelraLor.Graph;

namespace GraphLibrary.Commands
{
    public class DeleteConnectionCommand : Command
	{
		private readonly Graph currentGraph;

		private readonly Connection connection;

		private int connectionIndex;

		private IEnumerable<KeyValuePair<GraphItem, KeyValuePair<Graph, int>>> changedGraphItems;

		public DeleteConnectionCommand(Graph currentGraph, Connection connection)
			: base("Delete Connection")
		{
			this.currentGraph = currentGraph ?? throw new System.ArgumentNullException(nameof(currentGraph));
			this.connection = connection ?? throw new System.ArgumentNullException(nameof(connection));
		}

		public override void Do()
		{
			base.Do();
			connectionIndex = currentGraph.Connections.Connections.IndexOf(connection);
			currentGraph.Connections.Connections.Remove(connection);
			// ToDictionary throws if the same item appears twice among the scanned graphs.
			var allBefore = currentGraph.ThisAndDescendants.SelectMany(item => item.Items)
				.ToDictionary(item => item, item => new KeyValuePair<Graph, int>(item.Owner, item.Owner.Items.IndexOf(item)));
			connection.Graph = null;
			var allAfter = currentGraph.ThisAndDescendants.SelectMany(item => item.Items)
				.ToDictionary(item => item, item => new KeyValuePair<Graph, int>(item.Owner, item.Owner.Items.IndexOf(item)));
			changedGraphItems = allBefore.Except(allAfter);
		}

		public override void Undo()
		{
			connection.Graph = currentGraph;
			foreach (var item in changedGraphItems)
			{
				item.Value.Key.Items.Remove(item.Key);
			}

			foreach (var item in changedGraphItems)
			{
				item.Value.Key.Items.Insert(item.Value.Value, item.Key);
			}

			currentGraph.Connections.Connections.Insert(connectionIndex, connection);
			base.Undo();
		}

		public override void Redo()
		{
			base.Redo();
			currentGraph.Connections.Connections.Remove(connection);
			connection.Graph = null;
		}
	}
}
