/*
 * Registers a view model for RelevantAnimationTimeNode via DataModelType; the constructor accepts
 * only that node type and hands it and the graph on to FloatResultDependentViewModel.
 */
using GraphLibrary.MVVM.ViewModels;
using Genome.DataModel.TransitionControlGraph.Nodes.AssetPlayer;

namespace Genome.AnimEditor.MVVM.ViewModels.TransitionControlGraph.Nodes.AssetPlayer
{
#region RelevantAnimationTimeViewModel

[DataModelType(typeof(RelevantAnimationTimeNode))]
public class RelevantAnimationTimeViewModel : FloatResultDependentViewModel
{
    public RelevantAnimationTimeViewModel(GraphViewModel graphViewModel, RelevantAnimationTimeNode graphItemModel)
        : base(graphViewModel, graphItemModel)
    { }
}

#endregion // RelevantAnimationTimeViewModel
} // namespace Genome.AnimEditor.MVVM.ViewModels.TransitionControlGraph.Nodes.AssetPlayer
