/*
 * Commits an UnconditionalTransition connection once both its begin and end socket view models are
 * set. It copies their socket models onto the connection model and issues a
 * CreateConnectionCommand on the document's command stack.
 */
namespace Genome.AnimEditor.MVVM.ViewModels.StateMachine.Transitions
{
    using System.Linq;

    using GraphLibrary.Commands;
    using GraphLibrary.MVVM.ViewModels;
    using GraphLibrary.MVVM.ViewModels.Connections;

    using BelraLor.Graph;

    using UiLibrary.Commands;

    [DataModelType(typeof(DataModel.StateMachine.Transitions.UnconditionalTransition))]
    public sealed class UnconditionalTransitionViewModel : TransitionViewModel
    {
        public UnconditionalTransitionViewModel(GraphViewModel owner, Connection model)
            : base(owner, model)
        {
        }

        public override void CommitChanges()
        {
            // If either socket is missing, nothing happens: the model is left untouched and no
            // command is issued.
            if (this.beginSocket != null && this.endSocket != null)
            {
                Graph currentGraph = this.GraphViewModel.Document.CurrentGraph;
                this.Model.Begin = this.beginSocket.SocketModel;
                this.Model.End = this.endSocket.SocketModel;

                // Along with the create command, this passes a DeleteConnectionCommand for each
                // connection already on the begin socket. Both kinds of command target the
                // document's current graph.
                this.GraphViewModel.Document.Commands.Do(
                    new CreateConnectionCommand(
                        currentGraph,
                        this.Model,
                        this.Model.Begin.Connections.Select(c => new DeleteConnectionCommand(currentGraph, c) as Command).ToArray()));
            }
        }
    }
}
