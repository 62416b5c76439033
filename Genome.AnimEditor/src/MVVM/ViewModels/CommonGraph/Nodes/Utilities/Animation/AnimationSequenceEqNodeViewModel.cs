/*
 * Supplies the editor view model for an AnimationSequenceEqNode, tied to it by the DataModelType
 * attribute. The constructor takes any GraphItem, so nothing here checks the model's type, and all
 * behaviour is inherited.
 */
using Genome.DataModel.CommonGraph.Nodes.Utilities.Animation;
using GraphLibrary.MVVM.ViewModels;
using GraphLibrary.MVVM.ViewModels.GraphItems;
using BelraLor.Graph;

namespace Genome.AnimEditor.MVVM.ViewModels.CommonGraph.Nodes.Utilities.Animation
{

    [DataModelType(typeof(AnimationSequenceEqNode))]
    public sealed class AnimationSequenceEqNodeViewModel : GraphItemViewModel
    {
        public AnimationSequenceEqNodeViewModel(GraphViewModel graphViewModel, GraphItem graphItemModel)
            : base(graphViewModel, graphItemModel)
        {
        }
    }

}
