/*
 * Socket menu that adds a "Delete Socket" item for input sockets on a VariableInputSocketsNode.
 * Clicking it deletes every connection touching the socket and then removes the socket, as one
 * composite command.
 */
namespace Genome.AnimEditor.Menus
{
	using System;
	using System.Linq;
	using System.Windows.Forms;
	using BelraLor.Graph;
	using UiLibrary.Commands;
	using Documents;
	using Commands;
	using DataModel.CommonGraph.Nodes;

	public sealed class SocketContextMenu : BaseSocketContextMenu
	{
		public SocketContextMenu(AnimationBlueprintDocument document, Socket socket, bool isDeleteConnectionsEnabled)
			: base(document, socket, isDeleteConnectionsEnabled)
		{
			Initialize();
		}

		protected override void Initialize()
		{
			base.Initialize();

			var variableNode = socket.Owner as VariableInputSocketsNode;
			// The owner must be a VariableInputSocketsNode and the socket an InputSocket.
			// Otherwise only the base items appear.
			if (variableNode != null && socket is InputSocket)
			{
				var item = new ToolStripMenuItem("Delete Socket")
				{
					Enabled = variableNode.CanRemoveSocket((InputSocket) socket),
				};
				item.Click += (sender, args) => DeleteSocket();
				Items.Add(item);
			}
		}

		private void DeleteSocket()
		{
			try
			{
				// Scans every connection of the graph that owns the node for either end equal to
				// this socket.
				var commands = socket.Owner.Owner.Connections.Connections
						.Where(connection => connection.Begin == socket || connection.End == socket)
						.Select(connection => new GraphLibrary.Commands.DeleteConnectionCommand(connection.Graph, connection))
						.Concat(new Command[]
						{
							new RemoveInputSocketCommand((InputSocket) socket)
						}).ToArray();

				// The remove command is always last, so the composite is named after it.
				var command = new Command(commands.Last().Name, true, commands);
				document.Commands.Do(command);
			}
			catch (Exception exc)
			{
				AlnoTix.ToolFramework.Instance.MessageService?.PostErrorMessage(string.Format
				(
					"[Genome] Can't remove socket. Detailed error messaged: {0}\nStack trace:\n{1}",
					exc.Message,
					exc.StackTrace
				));
			}
		}
	}
}
