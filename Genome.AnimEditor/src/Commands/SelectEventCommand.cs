/*
 * Insignificant command that marks an event node's blueprint component as selected on Do and Redo,
 * and clears the flag on Undo. Undo sets the flag to false rather than to the value it had before
 * Do.
 */
using System;
using Genome.DataModel.EventGraph.Nodes;
using UiLibrary.Commands;

namespace Genome.AnimEditor.Commands
{
    internal class SelectEventCommand : InsignificantCommand
    {
        private readonly EventNode eventNode;

        public SelectEventCommand(EventNode eventNode) : base(@"Select event")
        {
            if (eventNode == null)
                throw new ArgumentNullException(nameof(eventNode));

            this.eventNode = eventNode;
        }

        public override void Do()
        {
            eventNode.IsBlueprintComponentSelected = true;
            base.Do();
        }

        public override void Undo()
        {
            eventNode.IsBlueprintComponentSelected = false;
            base.Undo();
        }

        public override void Redo()
        {
            eventNode.IsBlueprintComponentSelected = true;
            base.Redo();
        }
    }

}
