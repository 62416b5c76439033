/*
 * Maps RelevantAnimationLengthNode to a view model with the DataModelType attribute; the
 * constructor only forwards the owning graph and typed node to FloatResultDependentViewModel,
 * which holds all behaviour.
 */
using GraphLibrary.MVVM.ViewModels;
using Genome.DataModel.TransitionControlGraph.Nodes.AssetPlayer;

namespace Genome.AnimEditor.MVVM.ViewModels.TransitionControlGraph.Nodes.AssetPlayer
{
#region RelevantAnimationLengthViewModel

[DataModelType(typeof(RelevantAnimationLengthNode))]
public class RelevantAnimationLengthViewModel : FloatResultDependentViewModel
{
    public RelevantAnimationLengthViewModel(GraphViewModel graphViewModel, RelevantAnimationLengthNode graphItemModel)
        : base(graphViewModel, graphItemModel)
    { }
}

#endregion // RelevantAnimationLengthViewModel
} // namespace Genome.AnimEditor.MVVM.ViewModels.TransitionControlGraph.Nodes.AssetPlayer
