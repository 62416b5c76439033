using System;
using QuaroDex.DataLayer;
using UiLibrary.Commands;

namespace QuaroDex.EngineLayer.EffectEditor.Commands
{
    /// <summary>
    ///     Command to expand TrackGroup.
    /// </summary>
    internal class ExpandTrackGroupCommand : InsignificantCommand
    {
        /// <summary>
        ///     TrackGroup, that should be expanded.
        /// </summary>
        private readonly TrackGroup trackGroup;

        /// <summary>
        ///     Constructor of expand TrackGroup command.
        /// </summary>
        /// <param name="trackGroup">TrackGroup, that should be expanded.</param>
        /// <exception cref="System.ArgumentNullException">TrackGroup shouldn't be null.</exception>
        public ExpandTrackGroupCommand(TrackGroup trackGroup) : base("Expand track group")
        {
            if (trackGroup == null)
            {
                throw new ArgumentNullException("trackGroup", "TrackGroup can't be equal to null");
            }

            this.trackGroup = trackGroup;
        }

        /// <summary>
        ///     Performs operation.
        /// </summary>
        public override void Do()
        {
            // Undo always collapses the group, without saving the state it had before Do.
            this.trackGroup.IsCollapsed = false;
            base.Do();
        }

        /// <summary>
        ///     Undo operation.
        /// </summary>
        public override void Undo()
        {
            this.trackGroup.IsCollapsed = true;
            base.Undo();
        }

        /// <summary>
        ///     Redo operation.
        /// </summary>
        public override void Redo()
        {
            this.trackGroup.IsCollapsed = false;
            base.Redo();
        }
    }
}
