/*
 * Input-side socket view model; it passes the socket model and its owning item view model
 * unchanged to SocketViewModel.
 */
using GraphLibrary.MVVM.ViewModels.GraphItems;
using BelraLor.Graph;

namespace GraphLibrary.MVVM.ViewModels.Sockets
{
    public class InputSocketViewModel : SocketViewModel
    {
        public InputSocketViewModel(Socket socketModel, GraphItemViewModel owner) : base(socketModel, owner)
        {

        }
    }
}
