/*
 * Graph item view model tied to LayeredBlendPerBoneNode by DataModelType; unlike its siblings it
 * is not sealed, and it only forwards graph and node to GraphItemViewModel.
 */
using System.Windows;
using Genome.DataModel.AnimGraph.Nodes.Blends;
using GraphLibrary.MVVM.ViewModels;
using GraphLibrary.MVVM.ViewModels.GraphItems;
using BelraLor.Helpers;

namespace Genome.AnimEditor.MVVM.ViewModels.AnimGraph.Nodes.Blends;

[DataModelType(typeof(LayeredBlendPerBoneNode))]
public class LayeredBlendPerBoneNodeViewModel : GraphItemViewModel
{
    public LayeredBlendPerBoneNodeViewModel(GraphViewModel graphViewModel, LayeredBlendPerBoneNode graphItemModel)
        : base(graphViewModel, graphItemModel)
    {
    }
}
