/*
 * Attaches a link view model to the socket view models at its model's two ends by registering
 * itself in their Connections lists. DataModelTypeAttribute ties it to Link models.
 */
using System.Linq;
using GraphLibrary.MVVM.ViewModels.Connections;
using GraphLibrary.MVVM.ViewModels.GraphItems;
using GraphLibrary.MVVM.ViewModels.Sockets;
using BelraLor.Graph;

namespace GraphLibrary.MVVM.ViewModels.Links
{
    [DataModelType(typeof (Link))]
    public class LinkViewModel : ConnectionViewModel
    {
        public LinkViewModel(GraphViewModel owner, Link model) : base(owner, model)
        {
        }

        /// <summary>
        /// Begin is treated as an output socket and End as an input socket, and a missing end is
        /// skipped. Returns this so that callers can chain the call.
        /// </summary>
        public override ConnectionViewModel SyncToModel()
        {
            if (Model != null)
            {
                if (Model.Begin != null)
                {
                    AddSelfToSocketViewModel(Model.Begin as OutputSocket);
                }
                if (Model.End != null)
                {
                    AddSelfToSocketViewModel(Model.End as InputSocket);
                }
            }
            return this;
        }

	    private void AddSelfToSocketViewModel(InputSocket model)
        {
            // First throws InvalidOperationException if no graph item view model holds a socket
            // wrapping this model, so the socket's item must already be in
            // GraphViewModel.GraphItems. The Contains check stops repeated syncs from adding this
            // link twice.
            endSocket = GraphViewModel.GraphItems.First(graphItem => graphItem.InputSockets.Any(inputSocket => inputSocket.SocketModel == model)).InputSockets.First(inputSocket => inputSocket.SocketModel == model);
            if (!endSocket.Connections.Contains(this)) endSocket.Connections.Add(this);
        }

        private void AddSelfToSocketViewModel(OutputSocket model)
        {
            beginSocket = GraphViewModel.GraphItems.First(graphItem => graphItem.OutputSockets.Any(outputSocket => outputSocket.SocketModel == model)).OutputSockets.First(outputSocket => outputSocket.SocketModel == model);
            if(!beginSocket.Connections.Contains(this)) beginSocket.Connections.Add(this);
        }
    }
}
