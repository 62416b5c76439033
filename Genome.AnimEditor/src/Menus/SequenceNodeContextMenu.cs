/*
 * Adds a "Sockets Actions" category to the base node menu when the item is a SequenceNode. It
 * offers adding one execution output pin and removing the extra ones. Clicks are dispatched by
 * comparing the clicked item's text with the label constants. Both actions go through the
 * document's command stack. Exceptions are posted to the message service and are not rethrown.
 */
namespace Genome.AnimEditor.Menus
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Windows.Forms;
	using BelraLor.Graph;
	using UiLibrary.Commands;
	using UiLibrary.Controls;
	using Documents;
	using Commands;
	using DataModel.EventGraph.Nodes;
	using DataModel.EventGraph.Sockets;

	public sealed class SequenceNodeContextMenu : BaseNodeContextMenu
	{
		private const string addSequenceOutSocketsNodeText = "Add Execution Pin";
		private const string removeSequenceOutSocketsNodeText = "Remove Execution Pins";

		public SequenceNodeContextMenu(AnimationBlueprintDocument document, GraphItem graphItem) : base(document, graphItem)
		{
		}

		protected override void PopulateItems()
		{
			base.PopulateItems();

			// Other node types fall through and keep only the base entries.
			var sequenceNode = GraphItem as SequenceNode;
			if (sequenceNode != null)
			{
				var verticalCategoryListItem =
						new VerticalCategoryListItem(null, "Sockets Actions", categoryList, true, false, false, null);
				categoryList.Items.Add(verticalCategoryListItem);

				var addExOutSocketCategoryItem = CreateCategoryListItem(addSequenceOutSocketsNodeText, verticalCategoryListItem);
				categoryList.Items.Add(addExOutSocketCategoryItem);

				// The remove entry's enabled state comes from CanRemoveAnySockets on the node.
				var deleteExOutSocketsCategoryItem = CreateCategoryListItem
				(
					removeSequenceOutSocketsNodeText,
					verticalCategoryListItem,
					sequenceNode.CanRemoveAnySockets()
				);
				categoryList.Items.Add(deleteExOutSocketsCategoryItem);

				// Items are appended after the base ones, so the list is laid out again and
				// repainted.
				categoryList.UpdateLayout();
				categoryList.Invalidate();
			}
		}

		protected override void CategoryListOnClick(object sender, VerticalCategoryList.ItemClickedEventArgs eventArgs)
		{
			// Labels double as identifiers for dispatch, so each constant must stay unique within
			// the list.
			if (eventArgs.ClickedItem.Text == addSequenceOutSocketsNodeText)
			{
				AddExecutionOutputSocket();
			}
			else if (eventArgs.ClickedItem.Text == removeSequenceOutSocketsNodeText)
			{
				DeleteExecutionOutputSockets();
			}

			// The base handler runs last, whichever branch was taken.
			base.CategoryListOnClick(sender, eventArgs);
		}

		private void AddExecutionOutputSocket()
		{
			try
			{
				document.Commands.Do(new AddExecutionOutputSocketCommand((SequenceNode) GraphItem));
			}
			catch (Exception exc)
			{
				// If the message service is null, the error is not shown anywhere.
				AlnoTix.ToolFramework.Instance.MessageService?.PostErrorMessage(string.Format
				(
					"[Genome] Can't add new execution pins. Detailed error messaged: {0}\nStack trace:\n{1}",
					exc.Message,
					exc.StackTrace
				));
			}
		}

		private void DeleteExecutionOutputSockets()
		{
			try
			{
				var node = (SequenceNode) GraphItem;
				var deleteCommands = new List<Command>();
				
				// Every output pin after the first two is handled. Example: five pins give three
				// removals, and two pins give none. Each pin's connection deletions are queued
				// before its own remove command.
				foreach (var socket in node.ThenExecOutputs.Skip(2))
				{
					deleteCommands.AddRange(node.Owner.Connections.Connections
						.Where(connection => connection.Begin == socket || connection.End == socket)
						.Select(connection => new GraphLibrary.Commands.DeleteConnectionCommand(connection.Graph,
							connection))
						.Concat(new Command[]
						{
							new RemoveExecutionOutputSocketCommand(socket)
						}));
				}

				// All the collected deletions and removals are wrapped into one command. It may be
				// empty if the node has two pins or fewer.
				var superCommand = new Command("Remove sequence sockets", true, deleteCommands.ToArray());

				document.Commands.Do(superCommand);
			}
			catch (Exception exc)
			{
				AlnoTix.ToolFramework.Instance.MessageService?.PostErrorMessage(string.Format
				(
					"[Genome] Can't remove execution pins. Detailed error messaged: {0}\nStack trace:\n{1}",
					exc.Message,
					exc.StackTrace
				));
			}
		}
	}
}
