/*
 * Ties the BooleanToIntegerNode data model type to a graph item view model through DataModelType;
 * the constructor hands both arguments to GraphItemViewModel without any extra work.
 */
using GraphLibrary.MVVM.ViewModels;
namespace Genome.AnimEditor.MVVM.ViewModels.CommonGraph.Nodes.Math.Conversion
{
    [DataModelType(typeof(DataModel.CommonGraph.Nodes.Math.Conversion.BooleanToIntegerNode))]
    public sealed class BooleanToIntegerNodeViewModel : GraphLibrary.MVVM.ViewModels.GraphItems.GraphItemViewModel
    {
        public BooleanToIntegerNodeViewModel(GraphViewModel graphViewModel, BelraLor.Graph.GraphItem graphItemModel)
            : base(graphViewModel, graphItemModel)
        {
        }
    }
}
