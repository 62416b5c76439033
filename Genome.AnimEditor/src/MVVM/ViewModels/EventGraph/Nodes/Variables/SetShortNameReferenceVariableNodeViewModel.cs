/*
 * Graph item view model for SetShortNameReferenceVariableNode models. The constructor accepts only
 * that model type, and all behaviour comes unchanged from GraphItemViewModel.
 */
namespace Genome.AnimEditor.MVVM.ViewModels.EventGraph.Nodes.Variables
{
    using DataModel.EventGraph.Nodes.Variables;

    using GraphLibrary.MVVM.ViewModels;
    using GraphLibrary.MVVM.ViewModels.GraphItems;

    [DataModelType(typeof(SetShortNameReferenceVariableNode))]
    public sealed class SetShortNameReferenceVariableNodeViewModel : GraphItemViewModel
    {
        public SetShortNameReferenceVariableNodeViewModel(GraphViewModel graphViewModel, SetShortNameReferenceVariableNode graphItemModel)
            : base(graphViewModel, graphItemModel)
        {
        }
    }
}
