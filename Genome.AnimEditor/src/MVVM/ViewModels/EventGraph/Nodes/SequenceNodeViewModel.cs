/*
 * Graph item view model for SequenceNode models. Its constructor accepts only a SequenceNode, so
 * any other model type fails at compile time.
 */
namespace Genome.AnimEditor.MVVM.ViewModels.EventGraph.Nodes
{
    using DataModel.EventGraph.Nodes;

    using GraphLibrary.MVVM.ViewModels;
    using GraphLibrary.MVVM.ViewModels.GraphItems;

    [DataModelType(typeof(SequenceNode))]
    public sealed class SequenceNodeViewModel : GraphItemViewModel
    {
        public SequenceNodeViewModel(GraphViewModel graphViewModel, SequenceNode graphItemModel)
            : base(graphViewModel, graphItemModel)
        {
        }
    }
}
