/*
 * Replaces the ParametrizedEvent of a ParametrizedEventNode and rebuilds the node's input and
 * output parameter sockets from the new event's parameter lists. The constructor queues a
 * DeleteConnectionCommand for each connection touching a current parameter socket. Do snapshots
 * the current sockets, builds new ones by reflection, installs them and swaps the event. Undo
 * reinstalls the snapshot and swaps back, and Redo reinstalls the sockets built in Do.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Genome.DataModel.EventGraph.Nodes.Events;
using Genome.DataModel.Events;
using GraphLibrary.Commands;
using BelraLor.Graph;
using UiLibrary.Commands;

namespace Genome.AnimEditor.Commands
{
	public class ChangeParametrizedEventNodeEventValueCommand : Command
	{
		private ParametrizedEvent eventValue;
		private readonly ParametrizedEventNode node;
		private List<InputSocket> oldInputSockets;
		private List<OutputSocket> oldOutputSockets;

		private List<InputSocket> newInputSockets;
		private List<OutputSocket> newOutputSockets;

		public ChangeParametrizedEventNodeEventValueCommand(ParametrizedEventNode node, ParametrizedEvent eventValue )
			: base(string.Format("Change {0} event value", node.Name))
		{
			if (node == null)
			{
				throw new ArgumentNullException("node");
			}
			this.node = node;
			this.eventValue = eventValue;

			CreateUnlinkSubCommands(node.InputParams);
			CreateUnlinkSubCommands(node.OutputParams);
		}

		private void CreateUnlinkSubCommands<T>(List<T> paramSockets) where T : Socket
		{
			foreach (var socket in paramSockets)
			{
				// The matches are copied into a list when the command is built, and AddRange below
				// enumerates the Select at once.
				var socketConnections = new List<Connection>(node.Owner.Connections.Connections.Where(connection =>
						connection.Begin == socket || connection.End == socket));

				var subCommands = socketConnections.Select(connection => new DeleteConnectionCommand(connection.Graph, connection));
				Commands.AddRange(subCommands);
			}

		}


		public override void Do()
		{
			base.Do();

			PrepareRemove();
			// This must run before SwapValues, because until then eventValue holds the incoming
			// event whose params define the new sockets.
			CreateNewSockets();

			SetNewSockets();
			SwapValues();
			node.UpdateSockets();
		}

		public override void Undo()
		{
			RestoreOldSockets();
			SwapValues();
			node.UpdateSockets();
			base.Undo();
		}

		public override void Redo()
		{
			base.Redo();
			SetNewSockets();
			SwapValues();
			node.UpdateSockets();
		}



		private void SwapValues()
		{
			var temp = node.EventValue;
			node.EventValue = eventValue;
			eventValue = temp;
		}

		private void PrepareRemove()
		{
			oldInputSockets = new List<InputSocket>();
			oldOutputSockets = new List<OutputSocket>();
			oldInputSockets.AddRange(node.InputParams);
			oldOutputSockets.AddRange(node.OutputParams);
		}

		private void CreateSockets<T> (List<ParametrizedEvent.Param> parms, List<T> outSockets) where T : Socket
		{
			foreach (var param in parms)
			{
				// param.Type is resolved as a type name and param.Role is passed as the
				// constructor argument. The cast throws if the built object is not a T.
				var newSocket = (T) Activator.CreateInstance(Type.GetType(param.Type), param.Role);
				newSocket.Id = Guid.NewGuid();
				newSocket.Owner = node;
				outSockets.Add(newSocket);
			}
		}

		private void CreateNewSockets()
		{
			newInputSockets = new List<InputSocket>();
			CreateSockets(eventValue.InputParams, newInputSockets);

			newOutputSockets = new List<OutputSocket>();
			CreateSockets(eventValue.OutputParams, newOutputSockets);
		}

		private void SetSockets<T>(List<T> inSockets, List<T> outSockets) where T : Socket
		{
			// Detaches the node's current sockets, clears that live list and refills it from the
			// saved list. The saved lists are separate objects, so clearing the node's list leaves
			// them intact.
			foreach (T inSocket in outSockets)
			{
				inSocket.Owner = null;
			}

			outSockets.Clear();
			if (inSockets.Count > 0)
			{
				outSockets.AddRange(inSockets);
				foreach (T outSocket in outSockets)
				{
					outSocket.Owner = node;
				}
			}
		}

		private void SetNewSockets()
		{
			SetSockets(newInputSockets, node.InputParams);
			SetSockets(newOutputSockets, node.OutputParams);
		}

		private void RestoreOldSockets()
		{
			SetSockets(oldInputSockets, node.InputParams);
			SetSockets(oldOutputSockets, node.OutputParams);
		}
	}
}
