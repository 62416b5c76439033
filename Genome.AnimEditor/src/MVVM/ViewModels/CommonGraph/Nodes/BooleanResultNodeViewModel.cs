/*
 * Supplies the editor view model for a BooleanResultNode, tied to it by the DataModelType
 * attribute. All behaviour comes from GraphItemViewModel, and the constructor accepts any
 * GraphItem.
 */
using Genome.DataModel.CommonGraph.Nodes;
using GraphLibrary.MVVM.ViewModels;
using GraphLibrary.MVVM.ViewModels.GraphItems;
using BelraLor.Graph;

namespace Genome.AnimEditor.MVVM.ViewModels.CommonGraph.Nodes
{

    [DataModelType(typeof(BooleanResultNode))]
    public sealed class BooleanResultNodeViewModel : GraphItemViewModel
    {
        public BooleanResultNodeViewModel(GraphViewModel graphViewModel, GraphItem graphItemModel)
            : base(graphViewModel, graphItemModel)
        {
        }
    }

}
