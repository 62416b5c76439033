/*
 * Undoable removal of one blend entry from a BlendPosesByInt node, which is the pose socket and
 * the blend time socket sharing an index, whichever of the two is passed in. Do resolves the node
 * and the pair once and then removes them. Redo repeats only the removal with that saved state.
 * Undo reinserts both at their recorded positions and puts back the active child index captured
 * before the first removal.
 */
using Genome.DataModel.AnimGraph.Nodes.Blends;
using Genome.DataModel.AnimGraph.Sockets;
using Genome.DataModel.CommonGraph.Sockets;
using BelraLor.Graph;
using UiLibrary.Commands;

namespace Genome.AnimEditor.Commands
{
    public sealed class RemoveBlendSocketCommand : Command
    {
        private readonly Socket mRemovingSocket;

        private BlendPosesByIntNode mTargetNode;
        private AnimationPoseInputSocket mBlendPoseSocket;
        private FloatInputSocket mBlendTimeSocket;
        private int mIndexBlendPoseSocket;
        private int mIndexBlendTimeSocket;
        private int mActiveChildIndex;

        public RemoveBlendSocketCommand(Socket removingSocket) : base("Removes blend sockets from BlendPosesByInt node")
        {
            if (removingSocket == null)
                throw new System.ArgumentNullException("removingSocket");

            mRemovingSocket = removingSocket;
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
            // The owner cast throws unless the socket belongs to a BlendPosesByIntNode; a socket
            // that is not a pose socket is cast to a blend time socket.
            mTargetNode = (BlendPosesByIntNode)mRemovingSocket.Owner;
            mActiveChildIndex = mTargetNode.ActiveChildIndex.DefaultValue;

            var index = mRemovingSocket is AnimationPoseInputSocket
                ? mTargetNode.BlendPoses.IndexOf((AnimationPoseInputSocket)mRemovingSocket)
                : mTargetNode.BlendTimes.IndexOf((FloatInputSocket)mRemovingSocket);

            mBlendPoseSocket = mTargetNode.BlendPoses[index];
            mBlendTimeSocket = mTargetNode.BlendTimes[index];
        }

        private void RemoveSockets()
        {
            // Time goes out before pose, each index read from the list as it stands then, so
            // RestoreSockets inserts in the opposite order. Example: [A, P, T, B] gives time index
            // 2, then pose index 1 in [A, P, B]; inserting P at 1 and then T at 2 rebuilds the
            // list.
            mIndexBlendTimeSocket = mTargetNode.InputSockets.IndexOf(mBlendTimeSocket);
            mTargetNode.InputSockets.Remove(mBlendTimeSocket);
            mBlendTimeSocket.Owner = null;

            mIndexBlendPoseSocket = mTargetNode.InputSockets.IndexOf(mBlendPoseSocket);
            mTargetNode.InputSockets.Remove(mBlendPoseSocket);
            mBlendPoseSocket.Owner = null;

            mTargetNode.UpdateInputSockets();
            // With one pose fewer, a selected index past the new maximum falls back to 0.
            if (mTargetNode.ActiveChildIndex.DefaultValue > mTargetNode.ActiveChildIndex.MaxDefaultValue)
                mTargetNode.ActiveChildIndex.DefaultValue = 0;
        }

        private void RestoreSockets()
        {
            mTargetNode.InputSockets.Insert(mIndexBlendPoseSocket, mBlendPoseSocket);
            mTargetNode.InputSockets.Insert(mIndexBlendTimeSocket, mBlendTimeSocket);
            mBlendPoseSocket.Owner = mTargetNode;
            mBlendTimeSocket.Owner = mTargetNode;

            mTargetNode.UpdateInputSockets();
            mTargetNode.ActiveChildIndex.DefaultValue = mActiveChildIndex;
        }
    }
}
