/*
 * Keeps a graph transition linked to the socket view models of the states at its two ends.
 * SyncToModel runs the base sync. Then, for each non-null model endpoint, it finds the socket with
 * that exact model among the graph's state view models and adds this transition to that socket's
 * Connections. The sockets it finds are cached in beginSocket and endSocket. OnSocketMoved reads
 * them and skips the base handling once both ends are known.
 */
using System.Linq;
using GraphLibrary.MVVM.ViewModels;
using GraphLibrary.MVVM.ViewModels.Connections;
using GraphLibrary.MVVM.ViewModels.Sockets;
using BelraLor.Graph;
using Genome.AnimEditor.MVVM.ViewModels.StateMachine.States;
using Genome.AnimEditor.MVVM.ViewModels.StateMachine.Sockets;
using Genome.DataModel.StateMachine.Sockets;

namespace Genome.AnimEditor.MVVM.ViewModels.StateMachine.Transitions
{
#region TransitionViewModel

public abstract class TransitionViewModel : ConnectionViewModel
{
    protected TransitionViewModel(GraphViewModel owner, Connection model)
        : base(owner, model)
    { }

    public SocketViewModel BeginSocket => beginSocket;
    public SocketViewModel EndSocket => endSocket;

    public override ConnectionViewModel SyncToModel()
    {
        base.SyncToModel();

        if (Model != null)
        {
            if (Model.Begin != null)
            {
                // The cast requires Model.Begin to be a TransitionSocket; any other socket type
                // throws InvalidCastException.
                AddSelfToBeginSocketViewModel((TransitionSocket)Model.Begin);
            }
            if (Model.End != null)
            {
                AddSelfToEndSocketViewModel((TransitionSocket)Model.End);
            }
        }

        return this;
    }

    public override void OnSocketMoved(SocketViewModel socket, System.Windows.Point newAnchorPoint)
    {
        // The base handling runs only while one end is still unresolved; after SyncToModel has
        // found both sockets, moves are ignored here.
        if (beginSocket == null || endSocket == null)
        {
            base.OnSocketMoved(socket, newAnchorPoint);
        }
    }

    private void AddSelfToEndSocketViewModel(TransitionSocket model)
    {
        // First throws InvalidOperationException when no state in GraphItems has a non-null socket
        // whose SocketModel is this very instance. The end state must therefore already be in the
        // graph before syncing.
        endSocket = GraphViewModel.GraphItems.OfType<BaseStateViewModel>().Select(stateViewModel => stateViewModel.Socket).Where(socket => socket != null).First(socketViewModel => ReferenceEquals(socketViewModel.SocketModel, model));

        // The Contains check stops repeated SyncToModel calls from adding this transition to the
        // socket twice.
        if (endSocket.Connections.Contains(this) == false)
        {
            endSocket.Connections.Add(this);
        }
    }

    private void AddSelfToBeginSocketViewModel(TransitionSocket model)
    {
        beginSocket = GraphViewModel.GraphItems.OfType<BaseStateViewModel>().Select(stateViewModel => stateViewModel.Socket).Where(socket => socket != null).First(socketViewModel => ReferenceEquals(socketViewModel.SocketModel, model));

        if (beginSocket.Connections.Contains(this) == false)
        {
            beginSocket.Connections.Add(this);
        }
    }
}

#endregion // TransitionViewModel
} // namespace Genome.AnimEditor.MVVM.ViewModels.StateMachine.Transitions
