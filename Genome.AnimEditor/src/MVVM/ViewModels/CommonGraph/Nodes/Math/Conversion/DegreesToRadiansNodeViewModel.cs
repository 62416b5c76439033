/*
 * Graph item view model tagged with the DegreesToRadiansNode model type; it declares nothing of
 * its own, so the constructor only forwards the graph and item model.
 */
using GraphLibrary.MVVM.ViewModels;
namespace Genome.AnimEditor.MVVM.ViewModels.CommonGraph.Nodes.Math.Conversion
{
    [DataModelType(typeof(DataModel.CommonGraph.Nodes.Math.Conversion.DegreesToRadiansNode))]
    public sealed class DegreesToRadiansNodeViewModel : GraphLibrary.MVVM.ViewModels.GraphItems.GraphItemViewModel
    {
        public DegreesToRadiansNodeViewModel(GraphViewModel graphViewModel,
            BelraLor.Graph.GraphItem graphItemModel)
            : base(graphViewModel, graphItemModel)
        {
        }
    }
}
