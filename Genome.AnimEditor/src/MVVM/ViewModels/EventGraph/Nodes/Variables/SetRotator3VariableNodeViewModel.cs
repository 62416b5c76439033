/*
 * Graph item view model for SetRotator3VariableNode models. The constructor accepts only that
 * model type, and all behaviour comes unchanged from GraphItemViewModel.
 */
namespace Genome.AnimEditor.MVVM.ViewModels.EventGraph.Nodes.Variables
{
    using DataModel.EventGraph.Nodes.Variables;

    using GraphLibrary.MVVM.ViewModels;
    using GraphLibrary.MVVM.ViewModels.GraphItems;

    [DataModelType(typeof(SetRotator3VariableNode))]
    public sealed class SetRotator3VariableNodeViewModel : GraphItemViewModel
    {
        public SetRotator3VariableNodeViewModel(GraphViewModel graphViewModel, SetRotator3VariableNode graphItemModel)
            : base(graphViewModel, graphItemModel)
        {
        }
    }
}
