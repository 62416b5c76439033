/*
 * Provides the view model for TransitionCrossfadeDurationNode, linked by DataModelType; the only
 * code is a constructor that passes the graph and node unchanged to FloatResultDependentViewModel.
 */
using GraphLibrary.MVVM.ViewModels;
using Genome.DataModel.TransitionControlGraph.Nodes.Transitions;

namespace Genome.AnimEditor.MVVM.ViewModels.TransitionControlGraph.Nodes.Transitions
{
#region TransitionCrossfadeDurationViewModel

[DataModelType(typeof(TransitionCrossfadeDurationNode))]
public class TransitionCrossfadeDurationViewModel : FloatResultDependentViewModel
{
    public TransitionCrossfadeDurationViewModel(GraphViewModel graphViewModel, TransitionCrossfadeDurationNode graphItemModel)
        : base(graphViewModel, graphItemModel)
    { }
}

#endregion // TransitionCrossfadeDurationViewModel
} // namespace Genome.AnimEditor.MVVM.ViewModels.TransitionControlGraph.Nodes.Transitions
