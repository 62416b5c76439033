/*
 * Socket menu that adds a "Remove execution pin" item for output sockets of a SequenceNode.
 * Clicking it deletes every connection touching that socket and removes the socket, all in one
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
	using DataModel.EventGraph.Nodes;
	using DataModel.EventGraph.Sockets;
	using GraphLibrary.Commands;

	public sealed class SequenceNodeSocketContextMenu : BaseSocketContextMenu
	{
		public SequenceNodeSocketContextMenu(AnimationBlueprintDocument document, Socket socket, bool isDeleteConnectionsEnabled)
			: base(document, socket, isDeleteConnectionsEnabled)
		{
			// Initialize reads the socket field, so it runs only after the base constructor has
			// finished.
			Initialize();
		}

		protected override void Initialize()
		{
			base.Initialize();

			var sequenceNode = socket.Owner as SequenceNode;
			// Both checks are needed: the owner must be a SequenceNode, and the socket's FullRole
			// must begin with the output role prefix, trailing space included.
			if (sequenceNode != null && socket.FullRole.StartsWith("SequenceNodeOutSocket "))
			{
				var item = new ToolStripMenuItem("Remove execution pin")
				{
					Enabled = sequenceNode.CanRemoveAnySockets()
				};
				item.Click += (sender, args) => DeleteOutSockets();
				Items.Add(item);
			}
		}

		private void DeleteOutSockets()
		{
			try
			{
				var commands = ((SequenceNode) socket.Owner).Owner.Connections.Connections
						.Where(connection => connection.Begin == socket || connection.End == socket)
						.Select(connection => new DeleteConnectionCommand(connection.Graph, connection))
						.Concat(new Command[]
						{
							new RemoveExecutionOutputSocketCommand((ExecOutputSocket) socket)
						}).ToArray();
					
				// Concat always appends the remove command last, so the array is never empty and
				// the composite takes that command's name.
				var command = new Command(commands.Last().Name, true, commands);

				document.Commands.Do(command);
			}
			catch (Exception exc)
			{
				AlnoTix.ToolFramework.Instance.MessageService?.PostErrorMessage(string.Format
				(
					"[Genome] Can't remove execution pins.\n\nDetailed error messaged:\n{0}\n\nStack trace:\n{1}",
					exc.Message,
					exc.StackTrace
				));
			}
		}
	}
}
