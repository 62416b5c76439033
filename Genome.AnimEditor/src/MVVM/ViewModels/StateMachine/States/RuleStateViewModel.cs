/*
 * View model for RuleState models that copies position changes onto the model's X and Y as they
 * happen. It also finds its parent transition among the graph's connection view models.
 */
namespace Genome.AnimEditor.MVVM.ViewModels.StateMachine.States
{
    using System.Linq;

    using GraphLibrary.MVVM.ViewModels;
    using GraphLibrary.MVVM.ViewModels.Connections;
    using GraphLibrary.MVVM.ViewModels.GraphItems;

    using BelraLor.Graph;

    using Transitions;

    [DataModelType(typeof(DataModel.StateMachine.States.RuleState))]
    public sealed class RuleStateViewModel : BaseStateViewModel
    {
        public RuleStateViewModel(GraphViewModel graphViewModel, GraphItem graphItemModel)
            : base(graphViewModel, graphItemModel)
        {
        }
        
        public new DataModel.StateMachine.States.RuleState GraphItemModel => (DataModel.StateMachine.States.RuleState)base.GraphItemModel;

        /// <summary>
        /// Looked up on every read. It returns the first connection whose Model is the rule's
        /// ParentTransition, or null if no connection matches or the match is not a
        /// ConditionalTransitionViewModel.
        /// </summary>
        public ConditionalTransitionViewModel ParentTransition =>
            this.GraphViewModel.Connections.FirstOrDefault(
                connection => connection.Model == this.GraphItemModel.ParentTransition) as
                ConditionalTransitionViewModel;

        public override float X
        {
            set
            {
                // The model receives the value read back from X after the base setter runs, not
                // the raw argument.
                base.X = value;
                this.GraphItemModel.X = this.X;
            }
        }

        public override float Y
        {
            set
            {
                base.Y = value;
                this.GraphItemModel.Y = this.Y;
            }
        }
    }
}
