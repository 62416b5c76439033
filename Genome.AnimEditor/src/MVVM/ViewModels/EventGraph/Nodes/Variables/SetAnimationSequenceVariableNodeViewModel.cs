/*
 * Graph item view model for SetAnimationSequenceVariableNode models. The constructor is typed to
 * that model, and all behaviour comes unchanged from GraphItemViewModel.
 */
namespace Genome.AnimEditor.MVVM.ViewModels.EventGraph.Nodes.Variables
{
    using DataModel.EventGraph.Nodes.Variables;

    using GraphLibrary.MVVM.ViewModels;
    using GraphLibrary.MVVM.ViewModels.GraphItems;

    [DataModelType(typeof(SetAnimationSequenceVariableNode))]
    public sealed class SetAnimationSequenceVariableNodeViewModel : GraphItemViewModel
    {
        public SetAnimationSequenceVariableNodeViewModel(GraphViewModel graphViewModel, SetAnimationSequenceVariableNode graphItemModel)
            : base(graphViewModel, graphItemModel)
        {
        }
    }
}
