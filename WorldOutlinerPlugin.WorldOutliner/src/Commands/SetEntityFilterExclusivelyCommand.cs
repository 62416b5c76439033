using System;
using System.Collections.Generic;
using UiLibrary.Commands;
using WorldOutlinerPlugin.WorldOutliner;
using WorldOutlinerPlugin.EoCPluginDataModel;

namespace WorldOutlinerPlugin.WorldOutliner.Commands
{
    /// <summary>A command which sets the dictionary of entity filters for a level entity.</summary>
    public sealed class SetEntityFilterExclusivelyCommand : InsignificantCommand
    {
        /// <summary>The level which has its entity filters modified.</summary>
        private LevelEntity level;

        /// <summary>Dictionaries containing mappings of types to boolean values.</summary>
        /// <remarks>These are the previous and the new entity filters of the level.</remarks>
        private Dictionary<Type, bool> oldFilters, newFilters;

        /// <summary>Initializes a new instance of the <see cref="SetEntityFilterExclusivelyCommand"/> class.</summary>
        /// <param name="level">The level whose entity filters are modified.</param>
        /// <param name="newFilters">A dictionary containing mappings of types to boolean values.</param>
        public SetEntityFilterExclusivelyCommand(LevelEntity level, Dictionary<Type, bool> newFilters)
            : base("Apply Entity Filter Exclusively")
        {
            if (level == null)
            {
                throw new ArgumentNullException("level");
            }

            // An empty dictionary is rejected as if it were null, so the command always applies at
            // least one filter.
            if (newFilters == null || newFilters.Count == 0)
            {
                throw new ArgumentNullException("newFilters");
            }

            this.level      = level;
            // The filters are copied so later changes to the caller's dictionary do not alter what
            // Redo applies.
            this.newFilters = new Dictionary<Type, bool>(newFilters);
        }

        /// <summary>Executes the command.</summary>
        public override void Do()
        {
            base.Do();

            // The previous filters are captured only on the first Do, so a repeated Do keeps the
            // state from before the first application rather than this command's own filters.
            if (oldFilters == null)
            {
                // This stores the level's dictionary reference, not a copy; Undo relies on the
                // level not changing that dictionary in place afterwards.
                oldFilters = this.level.EntityFilters;
            }

            this.level.EntityFilters = this.newFilters;
        }

        /// <summary>Unexecutes the command.</summary>
        public override void Undo()
        {
            this.level.EntityFilters = this.oldFilters;
            base.Undo();
        }

        /// <summary>Reexecutes the command.</summary>
        public override void Redo()
        {
            base.Redo();
            this.level.EntityFilters = this.newFilters;
        }
    }
}
