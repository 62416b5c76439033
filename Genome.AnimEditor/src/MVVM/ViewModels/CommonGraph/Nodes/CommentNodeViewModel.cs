/*
 * Supplies the editor view model for a CommentNode, tied to it by the DataModelType attribute. It
 * adds nothing to CommentGraphItemViewModel and takes a CommentGraphItem as its model.
 */
using Genome.DataModel.CommonGraph.Nodes;
using GraphLibrary.MVVM.ViewModels;
using GraphLibrary.MVVM.ViewModels.GraphItems;
using BelraLor.Graph;

namespace Genome.AnimEditor.MVVM.ViewModels.CommonGraph.Nodes
{

    [DataModelType(typeof(CommentNode))]
    public sealed class CommentNodeViewModel : CommentGraphItemViewModel
    {
        public CommentNodeViewModel(GraphViewModel graphViewModel, CommentGraphItem graphItemModel)
            : base(graphViewModel, graphItemModel)
        {
        }
    }

}
