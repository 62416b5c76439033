/*
 * Expands the blueprint's graphs category by clearing Graphs.IsCollapsed, and collapses it again
 * on Undo. The base command is called after each flag change.
 */
using System;
using Genome.DataModel;
using UiLibrary.Commands;

namespace Genome.AnimEditor.Commands
{
    class ExpandGraphsCategoryCommand : InsignificantCommand
    {
        private readonly AnimationBlueprint blueprint;

        public ExpandGraphsCategoryCommand(AnimationBlueprint blueprint)
            : base("Expand graphs category")
        {
            if (ReferenceEquals(blueprint, null))
            {
                throw new ArgumentNullException("blueprint");
            }

            this.blueprint = blueprint;
        }

        public override void Do()
        {
            this.blueprint.Graphs.IsCollapsed = false;
            base.Do();
        }

        /// <summary>
        /// The collapsed state is written as a fixed true, not a saved earlier value, so Undo
        /// returns to collapsed whatever the state was before Do.
        /// </summary>
        public override void Undo()
        {
            this.blueprint.Graphs.IsCollapsed = true;
            base.Undo();
        }

        public override void Redo()
        {
            this.blueprint.Graphs.IsCollapsed = false;
            base.Redo();
        }
    }
}
