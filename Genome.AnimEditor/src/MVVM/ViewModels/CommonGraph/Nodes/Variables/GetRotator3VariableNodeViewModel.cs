/*
 * Supplies the editor view model for a GetRotator3VariableNode, tied to it by the DataModelType
 * attribute. Its constructor accepts only that node type and passes it unchanged to
 * GraphItemViewModel, which supplies all behaviour.
 */
using Genome.DataModel.CommonGraph.Nodes.Variables;
using GraphLibrary.MVVM.ViewModels;
using GraphLibrary.MVVM.ViewModels.GraphItems;

namespace Genome.AnimEditor.MVVM.ViewModels.CommonGraph.Nodes.Variables
{

    [DataModelType(typeof(GetRotator3VariableNode))]
    public sealed class GetRotator3VariableNodeViewModel : GraphItemViewModel
    {
        public GetRotator3VariableNodeViewModel(GraphViewModel graphViewModel, GetRotator3VariableNode graphItemModel)
            : base(graphViewModel, graphItemModel)
        {
        }
    }

}
