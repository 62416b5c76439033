/*
 * Ties the FloatDivNode data model type to a graph item view model via DataModelType; it adds no
 * state, and construction is left to the base.
 */
using GraphLibrary.MVVM.ViewModels;
namespace Genome.AnimEditor.MVVM.ViewModels.CommonGraph.Nodes.Math.Float
{
    [DataModelType(typeof(DataModel.CommonGraph.Nodes.Math.Float.FloatDivNode))]
    public sealed class FloatDivNodeViewModel : GraphLibrary.MVVM.ViewModels.GraphItems.GraphItemViewModel
    {
        public FloatDivNodeViewModel(GraphViewModel graphViewModel, BelraLor.Graph.GraphItem graphItemModel)
            : base(graphViewModel, graphItemModel)
        {
        }
    }
}
