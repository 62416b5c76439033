/*
 * Attaches a view model to RelevantAnimationTimeRemainingNode through DataModelType; nothing is
 * added beyond forwarding the graph view model and the typed node to the
 * FloatResultDependentViewModel base.
 */
using GraphLibrary.MVVM.ViewModels;
using Genome.DataModel.TransitionControlGraph.Nodes.AssetPlayer;

namespace Genome.AnimEditor.MVVM.ViewModels.TransitionControlGraph.Nodes.AssetPlayer
{
#region RelevantAnimationTimeRemainingViewModel

[DataModelType(typeof(RelevantAnimationTimeRemainingNode))]
public class RelevantAnimationTimeRemainingViewModel : FloatResultDependentViewModel
{
    public RelevantAnimationTimeRemainingViewModel(GraphViewModel graphViewModel, RelevantAnimationTimeRemainingNode graphItemModel)
        : base(graphViewModel, graphItemModel)
    { }
}

#endregion // RelevantAnimationTimeRemainingViewModel
} // namespace Genome.AnimEditor.MVVM.ViewModels.TransitionControlGraph.Nodes.AssetPlayer
