/*
 * Adds a blend pose input socket, a blend weight input socket and a matching layer setup property
 * to a LayeredBlendPerBoneNode as one undoable step. Do creates all three and attaches them. Undo
 * removes them from the node's input list and property container and clears the socket owners,
 * while Redo re-attaches the same instances. The property is linked to the pose socket through
 * that socket's Guid.
 */
using System;
using Genome.DataModel;
using Genome.DataModel.AnimGraph.Nodes.Blends;
using Genome.DataModel.AnimGraph.Sockets;
using Genome.DataModel.CommonGraph.Sockets;
using Genome.DataModel.Property.LayeredBlendPerBoneNode;
using UiLibrary.Commands;

namespace Genome.AnimEditor.Commands
{
	public class AddLayeredBlendSocketCommand : Command
	{
		private readonly LayeredBlendPerBoneNode targetNode;

		private AnimationPoseInputSocket createdBlendPoseSocket;
		private FloatInputSocket createdBlendWeightsSocket;
		private LayerCategoryProperty createdLayerCategoryProperty;

		public AddLayeredBlendSocketCommand(LayeredBlendPerBoneNode targetNode)
			: base("Add blend sockets to LayeredBlendPerBone Node")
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
			// Socket names carry the current list counts, so with 2 blend poses the new one is
			// named LayeredBlendPerBoneNodeBlendPoseSocket2. The weight socket starts at 0.1.
			createdBlendPoseSocket = new AnimationPoseInputSocket(string.Format("LayeredBlendPerBoneNodeBlendPoseSocket{0}",
				targetNode.BlendPoses.Count))
			{
				Id = Guid.NewGuid()
			};
			createdBlendWeightsSocket = new FloatInputSocket(string.Format("LayeredBlendPerBoneNodeBlendWeightsSocket{0}",
				targetNode.BlendWeights.Count))
			{
				Id = Guid.NewGuid(),
				DefaultValue = 0.1f
			};
			// LayerReferenceId ties this property to the pose socket created above, so the pose
			// socket must be built first.
			createdLayerCategoryProperty = new LayerCategoryProperty(targetNode.LayerSetupCategory)
			{
				LayerReferenceId = createdBlendPoseSocket.Id,
			};
			targetNode.LayerSetupCategory.PropertyContainer.Properties.Remove(createdLayerCategoryProperty);
		}

		private void RemoveSockets()
		{
			targetNode.InputSockets.Remove(createdBlendPoseSocket);
			targetNode.InputSockets.Remove(createdBlendWeightsSocket);
			targetNode.LayerSetupCategory.PropertyContainer.Properties.Remove(createdLayerCategoryProperty);
			createdBlendPoseSocket.Owner = null;
			createdBlendWeightsSocket.Owner = null;
			targetNode.UpdateInputSockets();
		}

		private void AddCreatedSockets()
		{
			// Both sockets go into InputSockets, then the property is added, then owners are set.
			// UpdateInputSockets runs last, once the node's lists are complete.
			targetNode.InputSockets.Add(createdBlendPoseSocket);
			targetNode.InputSockets.Add(createdBlendWeightsSocket);
			targetNode.LayerSetupCategory.PropertyContainer.Properties.Add(createdLayerCategoryProperty);
			createdBlendPoseSocket.Owner = targetNode;
			createdBlendWeightsSocket.Owner = targetNode;
			targetNode.UpdateInputSockets();
		}

		#endregion
	}
}
