/*
 * Ties the IntegerToBooleanNode data model type to a graph item view model through DataModelType;
 * the constructor hands both arguments to GraphItemViewModel without any extra work.
 */
using GraphLibrary.MVVM.ViewModels;
namespace Genome.AnimEditor.MVVM.ViewModels.CommonGraph.Nodes.Math.Conversion
{
    [DataModelType(typeof(DataModel.CommonGraph.Nodes.Math.Conversion.IntegerToBooleanNode))]
    public sealed class IntegerToBooleanNodeViewModel : GraphLibrary.MVVM.ViewModels.GraphItems.GraphItemViewModel
    {
        public IntegerToBooleanNodeViewModel(GraphViewModel graphViewModel, BelraLor.Graph.GraphItem graphItemModel)
            : base(graphViewModel, graphItemModel)
        {
        }
    }
}
