/*
 * Adds one new execution output socket to a SequenceNode as an undoable command. Do builds the
 * socket once and attaches it. Undo detaches it, and Redo re-attaches that same instance, so its
 * Guid stays the same across undo and redo.
 */
using System;
using Genome.DataModel;
using Genome.DataModel.EventGraph.Nodes;
using Genome.DataModel.EventGraph.Sockets;
using UiLibrary.Commands;

namespace Genome.AnimEditor.Commands
{
	public sealed class AddExecutionOutputSocketCommand : Command
	{
		private readonly SequenceNode targetNode;
		/// <summary>
		/// Created only in Do, and reused by Undo and Redo.
		/// </summary>
		private ExecOutputSocket createdOutputSocket;

		public AddExecutionOutputSocketCommand(SequenceNode targetNode)
			: base("Add Execution output socket")
		{
			if (targetNode == null)
			{
				throw new ArgumentNullException("targetNode");
			}
			this.targetNode = targetNode;
		}

		public override void Do()
		{
			base.Do();

			CreateNewSockets();
			AddCreatedSockets();
		}

		public override void Undo()
		{
			RemoveSockets();
			base.Undo();
		}

		public override void Redo()
		{
			base.Redo();
			AddCreatedSockets();
		}

		private void CreateNewSockets()
		{
			// The name uses the output count before the add, so with 2 existing outputs it becomes
			// "SequenceNodeOutSocket 2".
			createdOutputSocket = new ExecOutputSocket(string.Format("SequenceNodeOutSocket {0}", targetNode.ThenExecOutputs.Count)) { Id = Guid.NewGuid() };
		}

		private void RemoveSockets()
		{
			targetNode.ThenExecOutputs.Remove(createdOutputSocket);
			createdOutputSocket.Owner = null;
			targetNode.UpdateOutputSockets();
		}

		private void AddCreatedSockets()
		{
			targetNode.ThenExecOutputs.Add(createdOutputSocket);
			createdOutputSocket.Owner = targetNode;
			targetNode.UpdateOutputSockets();
		}
	}
}
