/*
 * Graph item view model for ResolveAnimSequenceNode models, paired through DataModelType. The
 * constructor passes the graph and the model straight to GraphItemViewModel and adds no behaviour.
 */
namespace Genome.AnimEditor.MVVM.ViewModels.EventGraph.Nodes
{
    using GraphLibrary.MVVM.ViewModels;
    using GraphLibrary.MVVM.ViewModels.GraphItems;

    using BelraLor.Graph;

    [DataModelType(typeof(DataModel.EventGraph.Nodes.ResolveAnimSequenceNode))]
    public sealed class ResolveAnimSequenceNodeViewModel : GraphItemViewModel
    {
        public ResolveAnimSequenceNodeViewModel(GraphViewModel graphViewModel, GraphItem graphItemModel)
            : base(graphViewModel, graphItemModel)
        {
        }
    }
}
