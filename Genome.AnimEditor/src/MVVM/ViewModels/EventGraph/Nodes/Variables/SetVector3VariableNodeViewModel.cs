/*
 * Graph item view model for SetVector3VariableNode models. The constructor accepts only that model
 * type, and all behaviour comes unchanged from GraphItemViewModel.
 */
namespace Genome.AnimEditor.MVVM.ViewModels.EventGraph.Nodes.Variables
{
    using DataModel.EventGraph.Nodes.Variables;

    using GraphLibrary.MVVM.ViewModels;
    using GraphLibrary.MVVM.ViewModels.GraphItems;

    [DataModelType(typeof(SetVector3VariableNode))]
    public sealed class SetVector3VariableNodeViewModel : GraphItemViewModel
    {
        public SetVector3VariableNodeViewModel(GraphViewModel graphViewModel, SetVector3VariableNode graphItemModel)
            : base(graphViewModel, graphItemModel)
        {
        }
    }
}
