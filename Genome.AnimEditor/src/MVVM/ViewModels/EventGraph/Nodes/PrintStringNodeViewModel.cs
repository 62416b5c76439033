/*
 * Extends the generic node view model so that committing an edit to a PrintStringNode's
 * StringToPrint socket also rebuilds the node's parameters. The caller's commands stay first in
 * the combined list. After them comes a delete command for each connection that touches a current
 * Params socket, and then a ChangePrintStringParamsCommand that carries the new default text. The
 * combined array then goes to the base commit.
 */
namespace Genome.AnimEditor.MVVM.ViewModels.EventGraph.Nodes
{
    using System.Collections.Generic;
    using System.Linq;

    using Commands;

    using DataModel.CommonGraph.Sockets;
    using DataModel.EventGraph.Nodes;

    using GraphLibrary.Commands;
    using GraphLibrary.MVVM.ViewModels;
    using GraphLibrary.MVVM.ViewModels.GraphItems;
    using GraphLibrary.MVVM.ViewModels.Sockets;

    using BelraLor.Graph;

    using UiLibrary.Commands;

    using CommonGraph.Sockets;

    [DataModelType(typeof(PrintStringNode))]
    public sealed class PrintStringNodeViewModel : GraphItemViewModel
    {
        public PrintStringNodeViewModel(GraphViewModel graphViewModel, GraphItem graphItemModel)
            : base(graphViewModel, graphItemModel)
        {
        }

        public override void CommitSocketChanges(SocketViewModel socket, params Command[] commands)
        {
            PrintStringNode node = (PrintStringNode)GraphItemModel;

            // Commits on any other socket pass through to the base with their commands unchanged.
            if (socket.SocketModel.Equals(node.StringToPrint))
            {
                List<Command> commandList = new List<Command>();

                commandList.AddRange(commands);

                foreach (StringInputSocket param in node.Params)
                {
                    // Each Params socket adds its own delete commands. A connection whose Begin
                    // and End are both Params sockets matches twice and so gets two delete
                    // commands.
                    commandList.AddRange(
                        node.Owner.Connections.Connections
                             .Where(connection => connection.Begin == param || connection.End == param)
                             .Select(connection => new DeleteConnectionCommand(connection.Graph, connection)));
                }

                // The cast assumes the StringToPrint socket's view model is a
                // StringInputSocketViewModel; its DefaultValue becomes the new text.
                commandList.Add(new ChangePrintStringParamsCommand(node, ((StringInputSocketViewModel)socket).DefaultValue));

                commands = commandList.ToArray();
            }

            base.CommitSocketChanges(socket, commands);
        }
    }
}
