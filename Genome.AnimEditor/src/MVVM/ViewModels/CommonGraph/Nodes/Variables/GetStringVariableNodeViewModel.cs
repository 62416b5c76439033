/*
 * Supplies the editor view model for a GetStringVariableNode, tied to it by the DataModelType
 * attribute. The constructor takes any GraphItem, so nothing here checks the model's type, and all
 * behaviour is inherited.
 */
using Genome.DataModel.CommonGraph.Nodes.Variables;
using GraphLibrary.MVVM.ViewModels;
using GraphLibrary.MVVM.ViewModels.GraphItems;
using BelraLor.Graph;

namespace Genome.AnimEditor.MVVM.ViewModels.CommonGraph.Nodes.Variables
{

    [DataModelType(typeof(GetStringVariableNode))]
    public sealed class GetStringVariableNodeViewModel : GraphItemViewModel
    {
        public GetStringVariableNodeViewModel(GraphViewModel graphViewModel, GraphItem graphItemModel)
            : base(graphViewModel, graphItemModel)
        {
        }
    }

}
