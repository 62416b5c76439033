/*
 * Socket view model for TransitionSocket models that adds an IsActive flag. The flag lives only in
 * this view model; the socket model is never read or written for it.
 */
namespace Genome.AnimEditor.MVVM.ViewModels.StateMachine.Sockets
{
    using DataModel.StateMachine.Sockets;

    using GraphLibrary.MVVM.ViewModels;
    using GraphLibrary.MVVM.ViewModels.GraphItems;
    using GraphLibrary.MVVM.ViewModels.Sockets;

    using BelraLor.Graph;

    [DataModelType(typeof(TransitionSocket))]
    public sealed class TransitionSocketViewModel : SocketViewModel
    {
        private bool isActive;

        public bool IsActive
        {
            get => this.isActive;
            set
            {
                // Returning early on an equal value means PropertyChanged fires only when the flag
                // actually flips.
                if (this.isActive == value)
                {
                    return;
                }

                this.isActive = value;
                this.OnPropertyChanged(nameof(this.IsActive));
            }
        }

        public TransitionSocketViewModel(Socket socketModel, GraphItemViewModel owner)
            : base(socketModel, owner)
        {
        }
    }
}
