/*
 * Output-side counterpart with no behavior beyond SocketViewModel; both constructor arguments go
 * straight to the base.
 */
using GraphLibrary.MVVM.ViewModels.GraphItems;
using BelraLor.Graph;

namespace GraphLibrary.MVVM.ViewModels.Sockets
{
    public class OutputSocketViewModel : SocketViewModel
    {
        public OutputSocketViewModel(Socket socketModel, GraphItemViewModel owner) : base(socketModel, owner)
        {
        }
    }
}
