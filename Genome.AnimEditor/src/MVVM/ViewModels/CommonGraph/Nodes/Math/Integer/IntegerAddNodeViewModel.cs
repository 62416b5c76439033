/*
 * Ties the IntegerAddNode data model type to a graph item view model through DataModelType; the
 * constructor passes both arguments to the base and adds no state.
 */
using GraphLibrary.MVVM.ViewModels;
namespace Genome.AnimEditor.MVVM.ViewModels.CommonGraph.Nodes.Math.Integer
{
    [DataModelType(typeof(DataModel.CommonGraph.Nodes.Math.Integer.IntegerAddNode))]
    public sealed class IntegerAddNodeViewModel : GraphLibrary.MVVM.ViewModels.GraphItems.GraphItemViewModel
    {
        public IntegerAddNodeViewModel(GraphViewModel graphViewModel, BelraLor.Graph.GraphItem graphItemModel)
            : base(graphViewModel, graphItemModel)
        {
        }
    }
}
