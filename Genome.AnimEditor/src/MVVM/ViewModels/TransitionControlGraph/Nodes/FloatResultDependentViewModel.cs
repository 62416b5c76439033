/*
 * Shared base for node view models whose model is a FloatResultDependentNode. The constructor's
 * parameter type limits the model to that node family; everything else is left to
 * GraphItemViewModel, and this class carries no DataModelType attribute of its own.
 */
using GraphLibrary.MVVM.ViewModels;
using GraphLibrary.MVVM.ViewModels.GraphItems;
using Genome.DataModel;
using Genome.DataModel.TransitionControlGraph.Nodes.DependentBase;

namespace Genome.AnimEditor.MVVM.ViewModels.TransitionControlGraph.Nodes
{
#region FloatResultDependentViewModel

public class FloatResultDependentViewModel : GraphItemViewModel
{
    public FloatResultDependentViewModel(GraphViewModel graphViewModel, FloatResultDependentNode graphItemModel)
        : base(graphViewModel, graphItemModel)
    { }
}

#endregion // FloatResultDependentViewModel
} // namespace Genome.AnimEditor.MVVM.ViewModels.TransitionControlGraph.Nodes
