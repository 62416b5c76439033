/*
 * Graph item view model tied to ApplyAdditiveNode by its DataModelType attribute; it declares
 * nothing further and hands the graph view model and node to GraphItemViewModel.
 */
using System.Windows;
using Genome.DataModel.AnimGraph.Nodes.Blends;
using GraphLibrary.MVVM.ViewModels;
using GraphLibrary.MVVM.ViewModels.GraphItems;
using BelraLor.Helpers;

namespace Genome.AnimEditor.MVVM.ViewModels.AnimGraph.Nodes.Blends;

[DataModelType(typeof(ApplyAdditiveNode))]
public sealed class ApplyAdditiveNodeViewModel : GraphItemViewModel
{
    public ApplyAdditiveNodeViewModel(GraphViewModel graphViewModel, ApplyAdditiveNode graphItemModel)
        : base(graphViewModel, graphItemModel)
    {
    }
}
