/*
 * View-model for an animation-sequence output socket; it adds nothing to OutputSocketViewModel and
 * only ties the output socket model type to its view through the attribute.
 */
namespace Genome.AnimEditor.MVVM.ViewModels.CommonGraph.Sockets
{
    using GraphLibrary.MVVM.ViewModels;
    using Genome.DataModel.CommonGraph.Sockets;
    using GraphLibrary.MVVM.ViewModels.Sockets;
    using GraphLibrary.MVVM.ViewModels.GraphItems;

    [DataModelType(typeof(AnimationSequenceOutputSocket))]
    public sealed class AnimationSequenceOutputSocketViewModel : OutputSocketViewModel
    {
        public AnimationSequenceOutputSocketViewModel(AnimationSequenceOutputSocket socketModel, GraphItemViewModel owner)
			: base(socketModel, owner)
		{
		}
    }
}
