/*
 * Undoable removal of one execution output from a SequenceNode's ThenExecOutputs list. The node is
 * taken from the socket's owner at construction, and the socket's position is recorded when Do
 * runs. Undo inserts the socket back at that position and re-attaches it to the node, and Redo
 * removes it again using the same saved position.
 */
using Genome.DataModel.EventGraph.Nodes;
using Genome.DataModel.EventGraph.Sockets;
using UiLibrary.Commands;

namespace Genome.AnimEditor.Commands
{
    public sealed class RemoveExecutionOutputSocketCommand : Command
    {
        private readonly SequenceNode mTargetNode;
        private readonly ExecOutputSocket mSequenceOutSocket;

        private int mIndexSequenceOutSocket;

        public RemoveExecutionOutputSocketCommand(ExecOutputSocket sequenceOutSocket) : base("Remove out socket from sequence node")
        {
            if (sequenceOutSocket == null)
                throw new System.ArgumentNullException("sequenceOutSocket");

            mSequenceOutSocket = sequenceOutSocket;
            // The cast throws unless the socket's owner is a SequenceNode.
            mTargetNode = (SequenceNode)sequenceOutSocket.Owner;
        }

        public override void Do()
        {
            base.Do();

            PrepareForRemoving();
            RemoveSockets();
        }

        public override void Undo()
        {
            RestoreSockets();

            base.Undo();
        }

        public override void Redo()
        {
            base.Redo();

            RemoveSockets();
        }

        private void PrepareForRemoving()
        {
            mIndexSequenceOutSocket = mTargetNode.ThenExecOutputs.IndexOf(mSequenceOutSocket);
        }

        private void RemoveSockets()
        {
            mTargetNode.ThenExecOutputs.Remove(mSequenceOutSocket);
            mSequenceOutSocket.Owner = null;

            // Called after every change to ThenExecOutputs, both here and in RestoreSockets.
            mTargetNode.UpdateOutputSockets();
        }

        private void RestoreSockets()
        {
            mTargetNode.ThenExecOutputs.Insert(mIndexSequenceOutSocket, mSequenceOutSocket);
            mSequenceOutSocket.Owner = mTargetNode;

            mTargetNode.UpdateOutputSockets();
        }
    }
}
