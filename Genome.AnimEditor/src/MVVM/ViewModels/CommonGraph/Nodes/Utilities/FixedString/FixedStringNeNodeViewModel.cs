/*
 * Supplies the editor view model for a FixedStringNeNode, tied to it by the DataModelType
 * attribute. The constructor takes any GraphItem, so nothing here checks the model's type, and all
 * behaviour is inherited.
 */
using Genome.DataModel.CommonGraph.Nodes.Utilities.FixedString;
using GraphLibrary.MVVM.ViewModels;
using GraphLibrary.MVVM.ViewModels.GraphItems;
using BelraLor.Graph;

namespace Genome.AnimEditor.MVVM.ViewModels.CommonGraph.Nodes.Utilities.FixedString
{

    [DataModelType(typeof(FixedStringNeNode))]
    public sealed class FixedStringNeNodeViewModel : GraphItemViewModel
    {
        public FixedStringNeNodeViewModel(GraphViewModel graphViewModel, GraphItem graphItemModel)
            : base(graphViewModel, graphItemModel)
        {
        }
    }

}
