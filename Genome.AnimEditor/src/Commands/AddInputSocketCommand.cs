/*
 * Adds one input socket to a VariableInputSocketsNode as an undoable command. Do asks the node to
 * create the socket through CreateInputSocket and then attaches it. Undo removes that same
 * instance and clears its Owner, and Redo reattaches it without creating a new one. Each change
 * ends with UpdateInputSockets on the node.
 */
using System;
using Genome.DataModel.CommonGraph.Nodes;
using BelraLor.Graph;
using UiLibrary.Commands;

namespace Genome.AnimEditor.Commands
{
    public class AddInputSocketCommand : Command
    {
        private readonly VariableInputSocketsNode targetNode;
        /// <summary>
        /// Created once in Do and kept so that Undo and Redo act on the same socket.
        /// </summary>
        private InputSocket createdSocket;

        public AddInputSocketCommand(VariableInputSocketsNode targetNode) : base(String.Format("Adds socket to {0}", targetNode.Name))
        {
            if (targetNode == null)
            {
                throw new ArgumentNullException("targetNode");
            }
            this.targetNode = targetNode;
        }

        #region Overrides

        public override void Do()
        {
            base.Do();

            // Creating the socket here and not in Redo keeps its identity the same across a redo.
            CreateNewSocket();
            AddCreatedSocket();
        }

        public override void Undo()
        {
            RemoveSocket();

            base.Undo();
        }

        public override void Redo()
        {
            base.Redo();

            AddCreatedSocket();
        }

        #endregion

        #region Private methods

        private void CreateNewSocket()
        {
            createdSocket = targetNode.CreateInputSocket();
        }
        
        private void RemoveSocket()
        {
            targetNode.InputSockets.Remove(createdSocket);
            createdSocket.Owner = null;

            // Called only after both the list and the Owner have changed.
            targetNode.UpdateInputSockets();
        }
        
        private void AddCreatedSocket()
        {
            targetNode.InputSockets.Add(createdSocket);
            createdSocket.Owner = targetNode;

            targetNode.UpdateInputSockets();
        }

        #endregion
    }
}
