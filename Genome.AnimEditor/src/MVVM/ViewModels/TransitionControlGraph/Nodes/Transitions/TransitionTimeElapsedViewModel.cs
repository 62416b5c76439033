/*
 * Links TransitionTimeElapsedNode to a view model using DataModelType; it adds no state and
 * forwards construction to FloatResultDependentViewModel.
 */
using GraphLibrary.MVVM.ViewModels;
using Genome.DataModel.TransitionControlGraph.Nodes.Transitions;

namespace Genome.AnimEditor.MVVM.ViewModels.TransitionControlGraph.Nodes.Transitions
{
#region TransitionTimeElapsedViewModel

[DataModelType(typeof(TransitionTimeElapsedNode))]
public class TransitionTimeElapsedViewModel : FloatResultDependentViewModel
{
    public TransitionTimeElapsedViewModel(GraphViewModel graphViewModel, TransitionTimeElapsedNode graphItemModel)
        : base(graphViewModel, graphItemModel)
    { }
}

#endregion // TransitionTimeElapsedViewModel
} // namespace Genome.AnimEditor.MVVM.ViewModels.TransitionControlGraph.Nodes.Transitions
