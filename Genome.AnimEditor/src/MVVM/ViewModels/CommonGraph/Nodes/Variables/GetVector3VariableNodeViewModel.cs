/*
 * Supplies the editor view model for a GetVector3VariableNode, tied to it by the DataModelType
 * attribute. Its constructor accepts only that node type and passes it unchanged to
 * GraphItemViewModel.
 */
using Genome.DataModel.CommonGraph.Nodes.Variables;
using GraphLibrary.MVVM.ViewModels;
using GraphLibrary.MVVM.ViewModels.GraphItems;

namespace Genome.AnimEditor.MVVM.ViewModels.CommonGraph.Nodes.Variables
{

    [DataModelType(typeof(GetVector3VariableNode))]
    public sealed class GetVector3VariableNodeViewModel : GraphItemViewModel
    {
        public GetVector3VariableNodeViewModel(GraphViewModel graphViewModel, GetVector3VariableNode graphItemModel)
            : base(graphViewModel, graphItemModel)
        {
        }
    }

}
