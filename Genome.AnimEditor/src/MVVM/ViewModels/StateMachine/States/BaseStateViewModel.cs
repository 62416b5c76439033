/*
 * Common base for state-machine state view models, each of which may expose one
 * TransitionSocketViewModel built from its BaseState model's Socket. InitializeFromModel creates
 * that socket view model only when the model has a socket. Otherwise Socket stays null, which is
 * why SyncToModel uses a null-conditional call.
 */
namespace Genome.AnimEditor.MVVM.ViewModels.StateMachine.States
{
    using DataModel.StateMachine.States;

    using GraphLibrary.MVVM.ViewModels;
    using GraphLibrary.MVVM.ViewModels.GraphItems;

    using BelraLor.Graph;

    using Sockets;

    public abstract class BaseStateViewModel : GraphItemViewModel
    {
        protected TransitionSocketViewModel socket;

        protected BaseStateViewModel(GraphViewModel graphViewModel, GraphItem graphItemModel)
            : base(graphViewModel, graphItemModel)
        {
        }

        public TransitionSocketViewModel Socket
        {
            get => this.socket;
            set
            {
                if (this.socket != value)
                {
                    this.socket = value;
                    this.OnPropertyChanged(nameof(this.Socket));
                }
            }
        }
        
        /// <summary>
        /// Hides the base property behind a BaseState-typed one. The cast throws if the model is
        /// not a BaseState.
        /// </summary>
        public new BaseState GraphItemModel => (BaseState)base.GraphItemModel;

        protected override void InitializeFromModel()
        {
            base.InitializeFromModel();

            if (this.GraphItemModel.Socket != null)
            {
                this.Socket = new TransitionSocketViewModel(this.GraphItemModel.Socket, this);
            }
        }

        public override void SyncToModel()
        {
            base.SyncToModel();

            // Keeps the socket view model in step with the model after the base sync.
            this.Socket?.SyncToModel();
        }
    }
}
