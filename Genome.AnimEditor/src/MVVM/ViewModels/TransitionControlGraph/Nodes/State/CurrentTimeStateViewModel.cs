/*
 * Ties CurrentTimeStateNode to a view model through the DataModelType attribute; it simply
 * forwards the graph and the typed node to FloatResultDependentViewModel.
 */
using GraphLibrary.MVVM.ViewModels;
using Genome.DataModel.TransitionControlGraph.Nodes.State;

namespace Genome.AnimEditor.MVVM.ViewModels.TransitionControlGraph.Nodes.State
{
#region CurrentTimeStateViewModel

[DataModelType(typeof(CurrentTimeStateNode))]
public class CurrentTimeStateViewModel : FloatResultDependentViewModel
{
    public CurrentTimeStateViewModel(GraphViewModel graphViewModel, CurrentTimeStateNode graphItemModel)
        : base(graphViewModel, graphItemModel)
    { }
}

#endregion // CurrentTimeStateViewModel
} // namespace Genome.AnimEditor.MVVM.ViewModels.TransitionControlGraph.Nodes.State
