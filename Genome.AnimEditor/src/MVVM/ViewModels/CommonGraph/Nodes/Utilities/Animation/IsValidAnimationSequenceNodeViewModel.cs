/*
 * Supplies the editor view model for an IsValidAnimationSequenceNode, tied to it by the
 * DataModelType attribute. The constructor takes any GraphItem, so nothing here checks the model's
 * type, and GraphItemViewModel supplies all behaviour.
 */
using Genome.DataModel.CommonGraph.Nodes.Utilities.Animation;
using GraphLibrary.MVVM.ViewModels;
using GraphLibrary.MVVM.ViewModels.GraphItems;
using BelraLor.Graph;

namespace Genome.AnimEditor.MVVM.ViewModels.CommonGraph.Nodes.Utilities.Animation
{

    [DataModelType(typeof(IsValidAnimationSequenceNode))]
    public sealed class IsValidAnimationSequenceNodeViewModel : GraphItemViewModel
    {
        public IsValidAnimationSequenceNodeViewModel(GraphViewModel graphViewModel, GraphItem graphItemModel)
            : base(graphViewModel, graphItemModel)
        {
        }
    }

}
