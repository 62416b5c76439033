/*
 * Undoable removal of one input socket from a VariableInputSocketsNode, with the owning node fixed
 * at construction. Do records the socket's index in InputSockets and removes it. Undo inserts it
 * back at that index and restores its owner. Redo removes it again without re-reading the index,
 * so it relies on the list being as Undo left it.
 */
using BelraLor.Graph;
using Genome.DataModel.CommonGraph.Nodes;
using UiLibrary.Commands;

namespace Genome.AnimEditor.Commands
{
    public sealed class RemoveInputSocketCommand : Command
    {
        private readonly InputSocket mRemovingSocket;
        private readonly VariableInputSocketsNode mTargetNode;

        private int mIndex;

        public RemoveInputSocketCommand(InputSocket removingSocket) : base($"Removes socket from {removingSocket.Owner.Name}")
        {
            if (removingSocket == null)
                throw new System.ArgumentNullException("removingSocket");

            mRemovingSocket = removingSocket;
            // The cast throws unless the owner is a VariableInputSocketsNode.
            mTargetNode = (VariableInputSocketsNode)removingSocket.Owner;
        }

        public override void Do()
        {
            base.Do();

            PrepareForRemoving();
            RemoveSocket();
        }

        public override void Undo()
        {
            RestoreSocket();

            base.Undo();
        }

        public override void Redo()
        {
            base.Redo();

            RemoveSocket();
        }

        private void PrepareForRemoving()
        {
            mIndex = mTargetNode.InputSockets.IndexOf(mRemovingSocket);
        }

        private void RemoveSocket()
        {
            mTargetNode.InputSockets.Remove(mRemovingSocket);
            // Clearing Owner detaches the socket; RestoreSocket sets it back to the same node.
            mRemovingSocket.Owner = null;

            mTargetNode.UpdateInputSockets();
        }

        private void RestoreSocket()
        {
            mTargetNode.InputSockets.Insert(mIndex, mRemovingSocket);
            mRemovingSocket.Owner = mTargetNode;

            mTargetNode.UpdateInputSockets();
        }
    }
}
