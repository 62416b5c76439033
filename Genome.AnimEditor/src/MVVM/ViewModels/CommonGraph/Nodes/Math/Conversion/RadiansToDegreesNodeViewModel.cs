/*
 * Ties the RadiansToDegreesNode data model type to a graph item view model through DataModelType;
 * the constructor hands both arguments to GraphItemViewModel without extra work.
 */
using GraphLibrary.MVVM.ViewModels;
namespace Genome.AnimEditor.MVVM.ViewModels.CommonGraph.Nodes.Math.Conversion
{
    [DataModelType(typeof(DataModel.CommonGraph.Nodes.Math.Conversion.RadiansToDegreesNode))]
    public sealed class RadiansToDegreesNodeViewModel : GraphLibrary.MVVM.ViewModels.GraphItems.GraphItemViewModel
    {
        public RadiansToDegreesNodeViewModel(GraphViewModel graphViewModel,
            BelraLor.Graph.GraphItem graphItemModel)
            : base(graphViewModel, graphItemModel)
        {
        }
    }
}
