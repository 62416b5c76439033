/*
 * Swaps each item's ZIndex with the index-list entry at the same position, so the list always
 * holds the indices not in use, and Do, Undo and Redo all run that one swap.
 */
using System.Collections.Generic;
using BelraLor.Graph;
using UiLibrary.Commands;

namespace GraphLibrary.Commands
{
	public class ChangeGraphZIndicesCommand : Command
	{
		private readonly Graph graph;

		private readonly List<int> newIndices;

		public ChangeGraphZIndicesCommand(Graph graph, List<int> newIndices) : base("Change Z Indices")
		{
			this.graph = graph ?? throw new System.ArgumentNullException(nameof(graph));
			if (newIndices == null || newIndices.Count == 0)
			{
				throw new System.ArgumentNullException(nameof(newIndices));
			}

			this.newIndices = newIndices;
		}

		public override void Do()
		{
			base.Do();
			ChangeOrder();
		}

		public override void Undo()
		{
			ChangeOrder();
			base.Undo();
		}

		public override void Redo()
		{
			base.Redo();
			ChangeOrder();
		}

		/// <summary>
		/// The item list must keep its order between calls, and the index list needs at least as
		/// many entries as there are items, or the lookup throws.
		/// </summary>
		private void ChangeOrder()
		{
			for (int i = 0; i < graph.ItemsContainer.Items.Count; ++i)
			{
				var oldOrdinal = graph.ItemsContainer.Items[i].ZIndex;
				graph.ItemsContainer.Items[i].ZIndex = newIndices[i];
				newIndices[i] = oldOrdinal;
			}
		}
	}
}
