/*
 * Marks this view model with DataModelType(ConditionalTransition). It adds no members, so syncing
 * and socket wiring all come from TransitionViewModel.
 */
using GraphLibrary.MVVM.ViewModels;
using BelraLor.Graph;
using Genome.DataModel.StateMachine.Transitions;

namespace Genome.AnimEditor.MVVM.ViewModels.StateMachine.Transitions
{
#region ConditionalTransitionViewModel

[DataModelType(typeof(ConditionalTransition))]
public sealed class ConditionalTransitionViewModel : TransitionViewModel
{
    public ConditionalTransitionViewModel(GraphViewModel owner, Connection model) 
        : base(owner, model)
    { }
}

#endregion // ConditionalTransitionViewModel
} // namespace Genome.AnimEditor.MVVM.ViewModels.StateMachine.Transitions
