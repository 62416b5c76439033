/*
 * Graph item view model tied to ComponentToLocalNode by its DataModelType attribute; it adds no
 * members and forwards the graph view model and node to GraphItemViewModel.
 */
using System.Windows;
using Genome.DataModel.AnimGraph.Nodes.ConvertSpaces;
using GraphLibrary.MVVM.ViewModels;
using GraphLibrary.MVVM.ViewModels.GraphItems;
using BelraLor.Helpers;

namespace Genome.AnimEditor.MVVM.ViewModels.AnimGraph.Nodes.ConvertSpaces;

[DataModelType(typeof(ComponentToLocalNode))]
public sealed class ComponentToLocalNodeViewModel : GraphItemViewModel
{
    public ComponentToLocalNodeViewModel(GraphViewModel graphViewModel, ComponentToLocalNode graphItemModel)
        : base(graphViewModel, graphItemModel)
    {
    }
}
