/*
 * Output socket view model tagged with the AnimationPoseOutputSocket data model type; it adds
 * nothing to OutputSocketViewModel.
 */
using DataModelType = GraphLibrary.MVVM.ViewModels.DataModelTypeAttribute;
namespace Genome.AnimEditor.MVVM.ViewModels.AnimGraph.Sockets
{
    [DataModelType(typeof(DataModel.AnimGraph.Sockets.AnimationPoseOutputSocket))]
    public sealed class AnimationPoseOutputSocketViewModel : GraphLibrary.MVVM.ViewModels.Sockets.OutputSocketViewModel
    {
        /// <summary>
        /// Accepts only the matching typed socket model, plus the node view model that owns the
        /// socket, and passes both to the base as given.
        /// </summary>
        public AnimationPoseOutputSocketViewModel(DataModel.AnimGraph.Sockets.AnimationPoseOutputSocket socketModel,
            GraphLibrary.MVVM.ViewModels.GraphItems.GraphItemViewModel owner) : base(socketModel, owner)
        {
        }
    }
}
