/*
 * Graph item view model tagged with the FloatLeNode model type; the constructor forwards the graph
 * and item model to the base, which supplies all behaviour.
 */
using GraphLibrary.MVVM.ViewModels;
namespace Genome.AnimEditor.MVVM.ViewModels.CommonGraph.Nodes.Math.Float
{
    [DataModelType(typeof(DataModel.CommonGraph.Nodes.Math.Float.FloatLeNode))]
    public sealed class FloatLeNodeViewModel : GraphLibrary.MVVM.ViewModels.GraphItems.GraphItemViewModel
    {
        public FloatLeNodeViewModel(GraphViewModel graphViewModel, BelraLor.Graph.GraphItem graphItemModel)
            : base(graphViewModel, graphItemModel)
        {
        }
    }
}
