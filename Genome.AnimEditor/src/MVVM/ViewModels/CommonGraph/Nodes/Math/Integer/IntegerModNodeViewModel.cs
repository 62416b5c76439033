/*
 * Graph item view model tagged with the IntegerModNode model type; it declares no members, and its
 * constructor forwards the graph and item model unchanged.
 */
using GraphLibrary.MVVM.ViewModels;
namespace Genome.AnimEditor.MVVM.ViewModels.CommonGraph.Nodes.Math.Integer
{
    [DataModelType(typeof(DataModel.CommonGraph.Nodes.Math.Integer.IntegerModNode))]
    public sealed class IntegerModNodeViewModel : GraphLibrary.MVVM.ViewModels.GraphItems.GraphItemViewModel
    {
        public IntegerModNodeViewModel(GraphViewModel graphViewModel, BelraLor.Graph.GraphItem graphItemModel)
            : base(graphViewModel, graphItemModel)
        {
        }
    }
}
