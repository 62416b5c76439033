/*
 * Graph item view model tagged with the BooleanNotNode model type; the constructor forwards its
 * two arguments unchanged and the class adds no state of its own.
 */
using GraphLibrary.MVVM.ViewModels;
namespace Genome.AnimEditor.MVVM.ViewModels.CommonGraph.Nodes.Math.Boolean
{
    [DataModelType(typeof(DataModel.CommonGraph.Nodes.Math.Boolean.BooleanNotNode))]
    public sealed class BooleanNotNodeViewModel : GraphLibrary.MVVM.ViewModels.GraphItems.GraphItemViewModel
    {
        public BooleanNotNodeViewModel(GraphViewModel graphViewModel, BelraLor.Graph.GraphItem graphItemModel)
            : base(graphViewModel, graphItemModel)
        {
        }
    }
}
