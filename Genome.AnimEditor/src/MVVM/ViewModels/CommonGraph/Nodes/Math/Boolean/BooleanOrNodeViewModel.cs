/*
 * Ties the BooleanOrNode data model type to a graph item view model via DataModelType;
 * construction passes the owning graph and item model straight to the base.
 */
using GraphLibrary.MVVM.ViewModels;
namespace Genome.AnimEditor.MVVM.ViewModels.CommonGraph.Nodes.Math.Boolean
{
    [DataModelType(typeof(DataModel.CommonGraph.Nodes.Math.Boolean.BooleanOrNode))]
    public sealed class BooleanOrNodeViewModel : GraphLibrary.MVVM.ViewModels.GraphItems.GraphItemViewModel
    {
        public BooleanOrNodeViewModel(GraphViewModel graphViewModel, BelraLor.Graph.GraphItem graphItemModel)
            : base(graphViewModel, graphItemModel)
        {
        }
    }
}
