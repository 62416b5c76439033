/*
 * Collapses the blueprint's graphs category as an InsignificantCommand: Do and Redo set
 * Graphs.IsCollapsed to true and Undo sets it to false.
 */
using System;
using Genome.DataModel;
using UiLibrary.Commands;

namespace Genome.AnimEditor.Commands
{
    internal class CollapseGraphsCategoryCommand : InsignificantCommand
    {
        private readonly AnimationBlueprint blueprint;

        public CollapseGraphsCategoryCommand(AnimationBlueprint blueprint)
            : base("Collapse graphs category")
        {
            if (blueprint == null)
            {
                throw new ArgumentNullException("blueprint");
            }

            this.blueprint = blueprint;
        }

        public override void Do()
        {
            this.blueprint.Graphs.IsCollapsed = true;
            base.Do();
        }

        public override void Undo()
        {
            // No earlier state is recorded, so Undo leaves the category expanded even if it was
            // collapsed before Do.
            this.blueprint.Graphs.IsCollapsed = false;
            base.Undo();
        }

        public override void Redo()
        {
            this.blueprint.Graphs.IsCollapsed = true;
            base.Redo();
        }
    }
}
