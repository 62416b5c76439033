/*
 * Output socket view model tagged with the ComponentSpaceAnimationPoseOutputSocket model type; it
 * adds no members to OutputSocketViewModel.
 */
using DataModelType = GraphLibrary.MVVM.ViewModels.DataModelTypeAttribute;
namespace Genome.AnimEditor.MVVM.ViewModels.AnimGraph.Sockets
{
    [DataModelType(typeof(DataModel.AnimGraph.Sockets.ComponentSpaceAnimationPoseOutputSocket))]
    public sealed class ComponentSpaceAnimationPoseOutputSocketViewModel
        : GraphLibrary.MVVM.ViewModels.Sockets.OutputSocketViewModel
    {
        /// <summary>
        /// Takes only the component-space output socket model and its owning node view model, and
        /// hands both to the base without change.
        /// </summary>
        public ComponentSpaceAnimationPoseOutputSocketViewModel(
            DataModel.AnimGraph.Sockets.ComponentSpaceAnimationPoseOutputSocket socketModel,
            GraphLibrary.MVVM.ViewModels.GraphItems.GraphItemViewModel owner) : base(socketModel, owner)
        {
        }
    }
}
