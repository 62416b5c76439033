/*
 * Graph item view model tagged with the FloatGeNode model type; the constructor forwards the graph
 * and item model to the base, which supplies all behaviour.
 */
using GraphLibrary.MVVM.ViewModels;
namespace Genome.AnimEditor.MVVM.ViewModels.CommonGraph.Nodes.Math.Float
{
    [DataModelType(typeof(DataModel.CommonGraph.Nodes.Math.Float.FloatGeNode))]
    public sealed class FloatGeNodeViewModel : GraphLibrary.MVVM.ViewModels.GraphItems.GraphItemViewModel
    {
        public FloatGeNodeViewModel(GraphViewModel graphViewModel, BelraLor.Graph.GraphItem graphItemModel)
            : base(graphViewModel, graphItemModel)
        {
        }
    }
}
