/*
 * Graph item view model tied to BlendNode by its DataModelType attribute; its constructor accepts
 * any GraphItem and passes it with the graph to GraphItemViewModel.
 */
using System.Windows;
using Genome.DataModel.AnimGraph.Nodes.Blends;
using GraphLibrary.MVVM.ViewModels;
using GraphLibrary.MVVM.ViewModels.GraphItems;
using BelraLor.Helpers;

namespace Genome.AnimEditor.MVVM.ViewModels.AnimGraph.Nodes.Blends;

[DataModelType(typeof(BlendNode))]
public sealed class BlendNodeViewModel : GraphItemViewModel
{
    public BlendNodeViewModel(GraphViewModel graphViewModel, BelraLor.Graph.GraphItem graphItemModel)
        : base(graphViewModel, graphItemModel)
    {
    }
}
