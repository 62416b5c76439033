using System;
using UiLibrary.Commands;
using WorldOutlinerPlugin.WorldOutliner;
using WorldOutlinerPlugin.EoCPluginDataModel;

namespace WorldOutlinerPlugin.WorldOutliner.Commands
{
    /// <summary>A command which sets the text filter of a level.</summary>
    public sealed class SetTextFilterCommand : InsignificantCommand
    {
        /// <summary>The level whose text filter is modified.</summary>
        private readonly LevelEntity levelEntity;

        /// <summary>A string containing the text filter.</summary>
        private string textFilter;

        /// <summary>Initializes a new instance of the <see cref="SetTextFilterCommand"/> class.</summary>
        /// <param name="levelEntity">The level whose text filter is modified.</param>
        /// <param name="textFilter">A string containing the text filter.</param>
        public SetTextFilterCommand(LevelEntity levelEntity, string textFilter)
            : base("Set Text Filter Command")
        {
            if (levelEntity == null)
            {
                throw new ArgumentNullException("levelEntity");
            }

            this.levelEntity = levelEntity;
            // Null is accepted here, unlike the level, so a null filter may be applied and later
            // restored.
            this.textFilter = textFilter;
        }

        /// <summary>Executes the command.</summary>
        public override void Do()
        {
            base.Do();
            this.ApplyTextFilter();
        }

        /// <summary>Unexecutes the command.</summary>
        public override void Undo()
        {
            this.ApplyTextFilter();
            base.Undo();
        }

        /// <summary>Reexecutes the command.</summary>
        public override void Redo()
        {
            base.Redo();
            this.ApplyTextFilter();
        }

        /// <summary>Applies the text filter.</summary>
        private void ApplyTextFilter()
        {
            // When the values already match, nothing is swapped and the field keeps its value, so
            // a command created with the current filter does nothing on any call.
            if (this.levelEntity.TextFilter != this.textFilter)
            {
                string oldTextFilter    = this.levelEntity.TextFilter;
                this.levelEntity.TextFilter = this.textFilter;
                // The field now holds the text to restore next time, letting Do, Undo and Redo
                // share this one swap.
                this.textFilter         = oldTextFilter;
            }
        }
    }
}
