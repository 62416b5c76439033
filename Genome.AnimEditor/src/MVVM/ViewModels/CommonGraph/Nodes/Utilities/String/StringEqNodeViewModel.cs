/*
 * Supplies the editor view model for a StringEqNode, tied to it by the DataModelType attribute.
 * The constructor takes any GraphItem, so nothing here checks the model's type, and all behaviour
 * is inherited.
 */
using Genome.DataModel.CommonGraph.Nodes.Utilities.String;
using GraphLibrary.MVVM.ViewModels;
using GraphLibrary.MVVM.ViewModels.GraphItems;
using BelraLor.Graph;

namespace Genome.AnimEditor.MVVM.ViewModels.CommonGraph.Nodes.Utilities.String
{

    [DataModelType(typeof(StringEqNode))]
    public sealed class StringEqNodeViewModel : GraphItemViewModel
    {
        public StringEqNodeViewModel(GraphViewModel graphViewModel, GraphItem graphItemModel)
            : base(graphViewModel, graphItemModel)
        {
        }
    }

}
