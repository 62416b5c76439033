/*
 * Adds one blend-pose input socket and one float blend-time input socket to a BlendPosesByIntNode
 * as an undoable command. Do builds both sockets once, each with a fresh Guid id, and attaches
 * them. Undo detaches those same two instances and Redo reattaches them, so ids and names stay
 * stable across undo and redo. Each change to the node's InputSockets is followed by setting or
 * clearing the sockets' Owner and then calling UpdateInputSockets.
 */
using System;
using Genome.DataModel.AnimGraph.Nodes.Blends;
using Genome.DataModel.AnimGraph.Sockets;
using Genome.DataModel.CommonGraph.Sockets;
using BelraLor.Graph;
using UiLibrary.Commands;

namespace Genome.AnimEditor.Commands
{
    public class AddBlendSocketCommand : Command
    {
        /// <summary>
        /// The node that receives the sockets; it is never null, because the constructor rejects
        /// null.
        /// </summary>
        private readonly BlendPosesByIntNode targetNode;
        /// <summary>
        /// Kept between Do, Undo and Redo so the same instance is removed and re-added.
        /// </summary>
        private AnimationPoseInputSocket createdBlendPoseSocket;
        private FloatInputSocket createdBlendTimeSocket;

        public AddBlendSocketCommand(BlendPosesByIntNode targetNode) : base("Adds blend sockets to BlendPosesByInt Node")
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

            // Sockets are created only here and not in Redo, so a redo reuses the original objects
            // and their ids.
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

        #endregion

        #region Private methods

        private void CreateNewSockets()
        {
            // The name suffix is the count before adding; for example, a node with 2 blend poses
            // gets a socket named "... 2".
            createdBlendPoseSocket = new AnimationPoseInputSocket("BlendPosesByIntNodeBlendPoseSocket " + targetNode.BlendPoses.Count) { Id = Guid.NewGuid() };
            // New blend-time sockets default to 0.1.
            createdBlendTimeSocket = new FloatInputSocket("BlendPosesByIntNodeBlendTimeSocket " + targetNode.BlendTimes.Count) { Id = Guid.NewGuid(), DefaultValue = 0.1f };
        }

        private void RemoveSockets()
        {
            targetNode.InputSockets.Remove(createdBlendPoseSocket);
            targetNode.InputSockets.Remove(createdBlendTimeSocket);
            createdBlendPoseSocket.Owner = null;
            createdBlendTimeSocket.Owner = null;
            
            // Runs only after both sockets have been removed and unowned.
            targetNode.UpdateInputSockets();
        }
        
        private void AddCreatedSockets()
        {
            targetNode.InputSockets.Add(createdBlendPoseSocket);
            targetNode.InputSockets.Add(createdBlendTimeSocket);
            createdBlendPoseSocket.Owner = targetNode;
            createdBlendTimeSocket.Owner = targetNode;

            targetNode.UpdateInputSockets();
        }

        #endregion
    }
}
