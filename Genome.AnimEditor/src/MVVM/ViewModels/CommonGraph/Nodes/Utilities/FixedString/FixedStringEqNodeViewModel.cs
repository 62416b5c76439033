/*
 * Supplies the editor view model for a FixedStringEqNode, tied to it by the DataModelType
 * attribute. The constructor takes any GraphItem, so nothing here checks the model's type, and all
 * behaviour is inherited.
 */
using Genome.DataModel.CommonGraph.Nodes.Utilities.FixedString;
using GraphLibrary.MVVM.ViewModels;
using GraphLibrary.MVVM.ViewModels.GraphItems;
using BelraLor.Graph;

namespace Genome.AnimEditor.MVVM.ViewModels.CommonGraph.Nodes.Utilities.FixedString
{

    [DataModelType(typeof(FixedStringEqNode))]
    public sealed class FixedStringEqNodeViewModel : GraphItemViewModel
    {
        public FixedStringEqNodeViewModel(GraphViewModel graphViewModel, GraphItem graphItemModel)
            : base(graphViewModel, graphItemModel)
        {
        }
    }

}
