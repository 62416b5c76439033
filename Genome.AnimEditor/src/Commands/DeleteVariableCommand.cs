/*
 * Deletes a blueprint variable together with every node in the blueprint's descendant graphs that
 * refers to it and every connection touching those nodes. The node and connection deletions become
 * child commands stored in Commands, and the variable's removal from the blueprint list is layered
 * on top, with its position saved so Undo puts it back in place.
 */
using System;
using System.Linq;
using Genome.DataModel;
using Genome.DataModel.CommonGraph.Nodes.Variables;
using Genome.DataModel.Variables;
using GraphLibrary.Commands;
using BelraLor.Graph;
using UiLibrary.Commands;

namespace Genome.AnimEditor.Commands
{
    internal class DeleteVariableCommand : Command
    {
        private readonly AnimationBlueprint blueprint;
        private readonly Variable variable;

        private int variableIndex;

        public DeleteVariableCommand(AnimationBlueprint blueprint, Variable variable)
            : base(String.Format("Delete {0}", variable.Name))
        {
            if (blueprint == null)
            {
                throw new ArgumentNullException("blueprint");
            }

            if (variable == null)
            {
                throw new ArgumentNullException("variable");
            }

            // Selects items that are IVariableNode with this Variable; the list is materialized so
            // the connection filter checks a fixed set.
            var variableNodes = blueprint.Graphs.Descendants.SelectMany(graph => graph.Items).Where(
                item => item is IVariableNode && ((IVariableNode)item).Variable == variable).ToList();
            var connectionsToDelete = blueprint.Graphs.Descendants.SelectMany(graph => graph.Connections.Connections).Where(
                connection => (connection.Begin != null && variableNodes.Contains(connection.Begin.Owner))
                    || (connection.End != null && variableNodes.Contains(connection.End.Owner)));

            // Node deletions come first in the list, then connection deletions; ToList also runs
            // the connection query here, at construction time.
            Commands = variableNodes.Select(item => new DeleteGraphItemCommand(item.Owner, item) as Command).Concat(
                connectionsToDelete.Select(item => new DeleteConnectionCommand(item.Graph, item)))
                .ToList();

            this.blueprint = blueprint;
            this.variable = variable;
        }

        public override void Do()
        {
            base.Do();
            // The index is read just before removal so Undo can reinsert at the same position.
            this.variableIndex = this.blueprint.Variables.Variables.IndexOf(this.variable);
            this.blueprint.Variables.Variables.Remove(this.variable);
        }

        public override void Undo()
        {
            // The variable goes back into the list before the base undo runs for the child
            // commands.
            this.blueprint.Variables.Variables.Insert(this.variableIndex, this.variable);
            base.Undo();
        }

        public override void Redo()
        {
            base.Redo();
            // Reuses the index saved by Do instead of reading it again.
            this.blueprint.Variables.Variables.Remove(this.variable);
        }
    }
}
