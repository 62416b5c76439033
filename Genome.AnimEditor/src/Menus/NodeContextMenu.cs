/*
 * Extends the base node menu for nodes of type VariableInputSocketsNode with a "Sockets Actions"
 * category holding an add entry and a remove entry. A click is matched to its action by the item's
 * text, compared with the same constants used to build the entries. Each action runs through the
 * document's command stack. Any exception is posted to the tool framework's message service
 * instead of being rethrown.
 */
namespace Genome.AnimEditor.Menus
{
	using System;
	using System.Linq;
	using System.Windows.Forms;
	using BelraLor.Graph;
	using UiLibrary.Commands;
	using UiLibrary.Controls;
	using Documents;
	using Commands;
	using DataModel.CommonGraph.Nodes;
	using DataModel.CommonGraph.Sockets;

	public sealed class NodeContextMenu : BaseNodeContextMenu
	{
		private const string addSocketNodeText = "Add Socket";
		private const string removeSocketsNodeText = "Remove Sockets";

		public NodeContextMenu(AnimationBlueprintDocument document, GraphItem graphItem) : base(document, graphItem)
		{
		}

		protected override void PopulateItems()
		{
			base.PopulateItems();

			// For any other graph item the cast gives null, and only the base entries are shown.
			var variableInputSocketsNode = GraphItem as VariableInputSocketsNode;
			if (variableInputSocketsNode != null)
			{
				var verticalCategoryListItem =
					new VerticalCategoryListItem(null, "Sockets Actions", categoryList, true, false, false, null);
				categoryList.Items.Add(verticalCategoryListItem);
				
				var addSocketCategoryItem = CreateCategoryListItem(addSocketNodeText, verticalCategoryListItem);
				categoryList.Items.Add(addSocketCategoryItem);

				// The third argument is true only if at least one input socket passes
				// CanRemoveSocket.
				var deleteSocketsCategoryItem = CreateCategoryListItem
				(
					removeSocketsNodeText,
					verticalCategoryListItem,
					variableInputSocketsNode.InputSockets.Any(s => variableInputSocketsNode.CanRemoveSocket(s))
				);
				categoryList.Items.Add(deleteSocketsCategoryItem);

				// The entries are added after the base items, so layout is rebuilt and a repaint
				// is requested.
				categoryList.UpdateLayout();
				categoryList.Invalidate();
			}
		}

		protected override void CategoryListOnClick(object sender, VerticalCategoryList.ItemClickedEventArgs eventArgs)
		{
			// Matching is by display text, so renaming a constant changes both the label and the
			// dispatch together.
			if (eventArgs.ClickedItem.Text == addSocketNodeText)
			{
				AddNewSocket();
			}
			else if (eventArgs.ClickedItem.Text == removeSocketsNodeText)
			{
				DeleteSockets();
			}

			// The base handler runs after either action, and also for clicks that match neither
			// text.
			base.CategoryListOnClick(sender, eventArgs);
		}

		private void AddNewSocket()
		{
			try
			{
				document.Commands.Do(new AddInputSocketCommand((VariableInputSocketsNode) GraphItem));
			}
			catch (Exception exc)
			{
				// When the message service is null, the failure is dropped without any report.
				AlnoTix.ToolFramework.Instance.MessageService?.PostErrorMessage(string.Format
				(
					"[Genome] Can't add new socket. Detailed error messaged: {0}\nStack trace:\n{1}",
					exc.Message,
					exc.StackTrace
				));
			}
		}

		private void DeleteSockets()
		{
			try
			{
				var node = (VariableInputSocketsNode) GraphItem;
				// One composite command. For every input socket after the first two, it deletes
				// each connection touching that socket and then removes the socket. Each socket's
				// connections are dropped before the socket itself. Example: with five input
				// sockets, sockets three to five are handled. With two or fewer, the array is
				// empty.
				var superCommand = new Command
				(
					"Remove sockets",
					true,
					node
						.InputSockets
						.Skip(2)
						.SelectMany
						(
							socket => node
								.Owner
								.Connections
								.Connections
								.Where(connection => connection.Begin == socket || connection.End == socket)
								.Select(connection => new GraphLibrary.Commands.DeleteConnectionCommand(connection.Graph, connection))
								.Concat
								(
									new Command[]
									{
										new RemoveInputSocketCommand(socket)
									}
								)
						).ToArray()
				);

				// Running one composite command means all the deletions go through the command
				// stack as a single command.
				document.Commands.Do(superCommand);
			}
			catch (Exception exc)
			{
				AlnoTix.ToolFramework.Instance.MessageService?.PostErrorMessage(string.Format
				(
					"[Genome] Can't remove sockets. Detailed error messaged: {0}\nStack trace:\n{1}",
					exc.Message,
					exc.StackTrace
				));
			}
		}
	}
}
