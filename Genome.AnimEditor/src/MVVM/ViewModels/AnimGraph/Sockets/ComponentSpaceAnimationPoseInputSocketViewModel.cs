/*
 * Input socket view model for the ComponentSpaceAnimationPoseInputSocket model type, named in its
 * DataModelType attribute; all socket behaviour comes from InputSocketViewModel.
 */
using DataModelType = GraphLibrary.MVVM.ViewModels.DataModelTypeAttribute;
namespace Genome.AnimEditor.MVVM.ViewModels.AnimGraph.Sockets
{
    [DataModelType(typeof(DataModel.AnimGraph.Sockets.ComponentSpaceAnimationPoseInputSocket))]
    public sealed class ComponentSpaceAnimationPoseInputSocketViewModel :
        GraphLibrary.MVVM.ViewModels.Sockets.InputSocketViewModel
    {
        /// <summary>
        /// The typed model parameter rejects other socket kinds at compile time; the socket model
        /// and its owning node view model are forwarded to the base unchanged.
        /// </summary>
        public ComponentSpaceAnimationPoseInputSocketViewModel(
            DataModel.AnimGraph.Sockets.ComponentSpaceAnimationPoseInputSocket socketModel,
            GraphLibrary.MVVM.ViewModels.GraphItems.GraphItemViewModel owner)
            : base(socketModel, owner)
        {
        }
    }
}
