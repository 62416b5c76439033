/*
 * Ties the BooleanNeNode data model type to a graph item view model via DataModelType;
 * construction passes the owning graph and item model straight to the base.
 */
using GraphLibrary.MVVM.ViewModels;
namespace Genome.AnimEditor.MVVM.ViewModels.CommonGraph.Nodes.Math.Boolean
{
    [DataModelType(typeof(DataModel.CommonGraph.Nodes.Math.Boolean.BooleanNeNode))]
    public sealed class BooleanNeNodeViewModel : GraphLibrary.MVVM.ViewModels.GraphItems.GraphItemViewModel
    {
        public BooleanNeNodeViewModel(GraphViewModel graphViewModel, BelraLor.Graph.GraphItem graphItemModel)
            : base(graphViewModel, graphItemModel)
        {
        }
    }
}
