/*
 * Supplies the editor view model for a ShortNameReferenceToStringNode, tied to it by the
 * DataModelType attribute. The constructor takes any GraphItem, so nothing here checks the model's
 * type, and GraphItemViewModel supplies all behaviour.
 */
using Genome.DataModel.CommonGraph.Nodes.Utilities.String;
using GraphLibrary.MVVM.ViewModels;
using GraphLibrary.MVVM.ViewModels.GraphItems;
using BelraLor.Graph;

namespace Genome.AnimEditor.MVVM.ViewModels.CommonGraph.Nodes.Utilities.String
{

    [DataModelType(typeof(ShortNameReferenceToStringNode))]
    public sealed class ShortNameReferenceToStringNodeViewModel : GraphItemViewModel
    {
        public ShortNameReferenceToStringNodeViewModel(GraphViewModel graphViewModel, GraphItem graphItemModel)
            : base(graphViewModel, graphItemModel)
        {
        }
    }

}
