/*
 * Graph item view model tagged with the IntegerToFloatNode model type; it adds no members, and its
 * constructor forwards the owning graph and item model to the base.
 */
using GraphLibrary.MVVM.ViewModels;
namespace Genome.AnimEditor.MVVM.ViewModels.CommonGraph.Nodes.Math.Conversion
{
    [DataModelType(typeof(DataModel.CommonGraph.Nodes.Math.Conversion.IntegerToFloatNode))]
    public sealed class IntegerToFloatNodeViewModel : GraphLibrary.MVVM.ViewModels.GraphItems.GraphItemViewModel
    {
        public IntegerToFloatNodeViewModel(GraphViewModel graphViewModel, BelraLor.Graph.GraphItem graphItemModel)
            : base(graphViewModel, graphItemModel)
        {
        }
    }
}
