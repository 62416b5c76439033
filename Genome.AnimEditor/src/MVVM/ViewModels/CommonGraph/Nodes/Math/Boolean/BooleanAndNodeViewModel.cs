/*
 * Ties the BooleanAndNode data model type to a graph item view model through DataModelType; the
 * constructor adds nothing and forwards the graph and item model to the base.
 */
using GraphLibrary.MVVM.ViewModels;
namespace Genome.AnimEditor.MVVM.ViewModels.CommonGraph.Nodes.Math.Boolean
{
    [DataModelType(typeof(DataModel.CommonGraph.Nodes.Math.Boolean.BooleanAndNode))]
    public sealed class BooleanAndNodeViewModel : GraphLibrary.MVVM.ViewModels.GraphItems.GraphItemViewModel
    {
        public BooleanAndNodeViewModel(GraphViewModel graphViewModel, BelraLor.Graph.GraphItem graphItemModel)
            : base(graphViewModel, graphItemModel)
        {
        }
    }
}
