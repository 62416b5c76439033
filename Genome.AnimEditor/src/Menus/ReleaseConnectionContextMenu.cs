/*
 * Library popup used when a connection has only one end attached. It lists only node types that
 * expose a socket whose type is declared, through CounterpartSocketTypeAttribute, as a counterpart
 * of the attached socket's type. Clicking an entry builds an add-node command at the given
 * position and attaches the free end to the new node's first matching socket. It then appends
 * deletions of surplus connections and the connection's creation to that same command. If the
 * popup loses activation while an end is still free, both ends are cleared.
 */
namespace Genome.AnimEditor.Menus
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Windows.Forms;
	using Documents;
	using BelraLor;
	using Controls;
	using DataModel;
	using DataModel.Attributes;
	using BelraLor.Graph;

	internal sealed class ReleaseConnectionContextMenu : LibraryContextMenu
	{
		/// <summary>
		/// Half-open connection being completed. Exactly one of Begin and End is expected to be
		/// set.
		/// </summary>
		private readonly Connection connection;

		public ReleaseConnectionContextMenu
		(
			AnimationBlueprintDocument document,
			Vector2 nodePosition,
			Connection connection
		) : base(document)
		{
			if (connection == null)
			{
				throw new ArgumentNullException(nameof(connection));
			}

			this.connection = connection;

			// The base constructor already filled the list without a filter, so the list is
			// refilled once the filter is set.
			Library.ItemFilter = ItemFilter;
			Library.PopulateLibraryList();
			Library.LibraryItemClicked += (sender, args) =>
			{
				try
				{
					var command = document.GetAddNewNodeCommand(args.ClickedItem, nodePosition);
					var node = command?.GraphItem;
					// When the document gives no command or node for the clicked item, the popup
					// closes and nothing changes.
					if (node == null)
					{
						Close();
						return;
					}
					
					// The attached end is Begin when it is set, otherwise End.
					var currentSocket = connection.Begin ?? connection.End;
					var currentSocketType = currentSocket.GetType();
					var counterpartSocketTypes = GetCounterpartSocketTypes(currentSocketType);
					// First throws if the new node has no socket of a counterpart type. The catch
					// below reports that.
					var counterpartSocket = node.AllSockets.First(socket => counterpartSocketTypes.Contains(socket.GetType()));
					if (connection.Begin != null)
					{
						connection.End = counterpartSocket;
					}
					else	
					{
						connection.Begin = counterpartSocket;
					}
					
					if (connection.Begin != null && connection.End != null)
					{
						var graph = document.CurrentGraph;
						// Evicts the first existing connections so the new one fits. It takes
						// count minus MaxConnections plus one, clamped at zero. Example:
						// MaxConnections 1 with one connection takes one. MaxConnections 3 with
						// one connection takes max(-1, 0) = 0.
						command.Commands.AddRange
						(
							currentSocket
								.Connections
								.Take(Math.Max(currentSocket.Connections.Count - currentSocket.MaxConnections + 1, 0))
								.Select(con => new GraphLibrary.Commands.DeleteConnectionCommand(con.Graph, con))
						);
						
						command.Commands.Add(new GraphLibrary.Commands.CreateConnectionCommand(graph, connection));

						// Node creation, evictions and the new connection are run as one command.
						document.Commands.Do(command);
					}
				}
				catch (Exception exc)
				{
					AlnoTix.ToolFramework.Instance.MessageService?.PostErrorMessage(string.Format
					(
						"Can't add new node to animation blueprint.\nNode type - {0}\nDetailed message:\n{1}\nStack trace:\n{2}",
						args.ClickedItem.GraphItemType?.FullName,
						exc.Message,
						exc.StackTrace
					));
				}

				// Reached after success or after a reported failure. The early return above closes
				// on its own.
				Close();
			};
		}

		/// <summary>
		/// Uses reflection over the node type's public properties. A property matches if its type
		/// is a counterpart socket type, or if it is generic with a counterpart type as its first
		/// type argument, as for a list of sockets.
		/// </summary>
		private bool ItemFilter(GraphItemDescriptor graphItemDescriptor)
		{
			var connectionSocketType = (connection.Begin ?? connection.End).GetType();
			var counterpartSocketTypes = GetCounterpartSocketTypes(connectionSocketType).ToList();
			return graphItemDescriptor
				.GraphItemType
				.GetProperties()
				.Any(property => counterpartSocketTypes.Contains(property.PropertyType) || property.PropertyType.IsGenericType && counterpartSocketTypes.Contains(property.PropertyType.GetGenericArguments()[0]));
		}

		private IEnumerable<Type> GetCounterpartSocketTypes(Type socketType)
		{
			// Inherit is false, so the attribute must sit on the exact runtime socket type.
			var attrs = socketType.GetCustomAttributes(typeof(CounterpartSocketTypeAttribute), false);
			if (attrs.Length == 0)
			{
				AlnoTix.ToolFramework.Instance.MessageService?.PostErrorMessage($"[Genome] {nameof(CounterpartSocketTypeAttribute)} for {socketType} is not found. Please, add it to that socket");
				// The missing attribute is reported to the user and null is returned.
				return null;
			}

			return attrs.Cast<CounterpartSocketTypeAttribute>().Select(attr => attr.SocketType);
		}

		protected override void OnDeactivate(EventArgs e)
		{
			base.OnDeactivate(e);

			// Closing without completing the connection leaves an end free. Clearing both ends and
			// updating the document discards the pending connection.
			if (connection.Begin == null || connection.End == null)
			{
				connection.Begin = connection.End = null;
				Library.ActiveDocument.Update();
			}
		}
	}
}
