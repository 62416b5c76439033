/*
 * Input socket view model whose DataModelType attribute names the AnimationPoseInputSocket model
 * type; the class adds no behaviour beyond InputSocketViewModel.
 */
using DataModelType = GraphLibrary.MVVM.ViewModels.DataModelTypeAttribute;
namespace Genome.AnimEditor.MVVM.ViewModels.AnimGraph.Sockets
{
    [DataModelType(typeof(DataModel.AnimGraph.Sockets.AnimationPoseInputSocket))]
    public sealed class AnimationPoseInputSocketViewModel : GraphLibrary.MVVM.ViewModels.Sockets.InputSocketViewModel
    {
        /// <summary>
        /// The typed parameter means only an AnimationPoseInputSocket model can be wrapped; it and
        /// the owning node view model go to the base unchanged.
        /// </summary>
        public AnimationPoseInputSocketViewModel(
            DataModel.AnimGraph.Sockets.AnimationPoseInputSocket socketModel,
            GraphLibrary.MVVM.ViewModels.GraphItems.GraphItemViewModel owner)
            : base(socketModel, owner)
        {
        }
    }
}
