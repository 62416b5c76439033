/*
 * Gives the CurrentTimeAnimationNode data model a view model through the DataModelType attribute;
 * it adds nothing and passes the graph and node straight to FloatResultDependentViewModel.
 */
using GraphLibrary.MVVM.ViewModels;
using Genome.DataModel.TransitionControlGraph.Nodes.AssetPlayer;

namespace Genome.AnimEditor.MVVM.ViewModels.TransitionControlGraph.Nodes.AssetPlayer
{
#region CurrentTimeAnimationViewModel

[DataModelType(typeof(CurrentTimeAnimationNode))]
public class CurrentTimeAnimationViewModel : FloatResultDependentViewModel
{
    public CurrentTimeAnimationViewModel(GraphViewModel graphViewModel, CurrentTimeAnimationNode graphItemModel)
        : base(graphViewModel, graphItemModel)
    { }
}

#endregion // CurrentTimeAnimationViewModel
} // namespace Genome.AnimEditor.MVVM.ViewModels.TransitionControlGraph.Nodes.AssetPlayer
