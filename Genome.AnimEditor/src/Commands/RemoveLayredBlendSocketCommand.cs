/*
 * Undoable removal of one layer from a LayeredBlendPerBone node. A layer is the pose socket and
 * the blend weight socket at the same index, plus the layer setup property whose LayerReferenceId
 * matches the pose socket's Id. Do resolves all three and their positions once, then removes them,
 * and Redo repeats only the removal. Undo reinserts the sockets in reverse removal order and the
 * property at its saved index.
 */
using BelraLor.Graph;
using Genome.DataModel.AnimGraph.Nodes.Blends;
using Genome.DataModel.AnimGraph.Sockets;
using Genome.DataModel.CommonGraph.Sockets;
using UiLibrary.Commands;
using System.Linq;
using Genome.DataModel.Property.LayeredBlendPerBoneNode;

namespace Genome.AnimEditor.Commands
{
    public class RemoveLayredBlendSocketCommand : Command
    {
        private readonly Socket mRemovingSocket;

        private LayeredBlendPerBoneNode mTargetNode;
        private AnimationPoseInputSocket mBlendPoseSocket;
        private FloatInputSocket mBlendWeightsSocket;
        private LayerCategoryProperty mLayerCategoryProperty;
        private int mIndexBlendPoseSocket;
        private int mIndexBlendWeightsSocket;
        private int mIndexLayerCategoryProperty;

        public RemoveLayredBlendSocketCommand(Socket removingSocket) : base("Remove blend sockets from LayeredBlendPerBone node")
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
            mTargetNode = (LayeredBlendPerBoneNode)mRemovingSocket.Owner;

            // Either socket of a pair may be passed; anything that is not a pose socket is cast to
            // a float socket, which throws for other types.
            var index = mRemovingSocket is AnimationPoseInputSocket
                ? mTargetNode.BlendPoses.IndexOf((AnimationPoseInputSocket)mRemovingSocket)
                : mTargetNode.BlendWeights.IndexOf((FloatInputSocket)mRemovingSocket);

            mBlendPoseSocket = mTargetNode.BlendPoses[index];
            mBlendWeightsSocket = mTargetNode.BlendWeights[index];

            // First throws if no LayerCategoryProperty refers to the pose socket's Id. The
            // property's index is read here only once, while RemoveSockets rereads the socket
            // indexes on every removal.
            mLayerCategoryProperty = (LayerCategoryProperty)mTargetNode.LayerSetupCategory.PropertyContainer.Properties.Where(p => p is LayerCategoryProperty).First(p => ((LayerCategoryProperty)p).LayerReferenceId == mBlendPoseSocket.Id);
            mIndexLayerCategoryProperty = mTargetNode.LayerSetupCategory.PropertyContainer.Properties.IndexOf(mLayerCategoryProperty);
        }

        private void RemoveSockets()
        {
            // Weights go out before pose, each index read from the list as it stands then;
            // RestoreSockets inserts pose and then weights so each insert lands on the index it
            // was read from.
            mIndexBlendWeightsSocket = mTargetNode.InputSockets.IndexOf(mBlendWeightsSocket);
            mTargetNode.InputSockets.Remove(mBlendWeightsSocket);
            mBlendWeightsSocket.Owner = null;

            mIndexBlendPoseSocket = mTargetNode.InputSockets.IndexOf(mBlendPoseSocket);
            mTargetNode.InputSockets.Remove(mBlendPoseSocket);
            mBlendPoseSocket.Owner = null;

            // Removed by reference, then restored at the index saved in PrepareForRemoving.
            mTargetNode.LayerSetupCategory.PropertyContainer.Properties.Remove(mLayerCategoryProperty);

            mTargetNode.UpdateInputSockets();
        }

        private void RestoreSockets()
        {
            mTargetNode.InputSockets.Insert(mIndexBlendPoseSocket, mBlendPoseSocket);
            mTargetNode.InputSockets.Insert(mIndexBlendWeightsSocket, mBlendWeightsSocket);
            mBlendPoseSocket.Owner = mTargetNode;
            mBlendWeightsSocket.Owner = mTargetNode;

            mTargetNode.LayerSetupCategory.PropertyContainer.Properties.Insert(mIndexLayerCategoryProperty, mLayerCategoryProperty);

            mTargetNode.UpdateInputSockets();
        }
    }
}
