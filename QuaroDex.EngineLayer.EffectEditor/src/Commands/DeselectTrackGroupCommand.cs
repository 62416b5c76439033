using System;
using QuaroDex.DataLayer;
using UiLibrary.Commands;

namespace QuaroDex.EngineLayer.EffectEditor.Commands
{
    /// <summary>
    ///     Deselect track group command.
    /// </summary>
    internal class DeselectTrackGroupCommand : InsignificantCommand
    {
        /// <summary>
        ///     Track group to deselect.
        /// </summary>
        private readonly TrackGroup trackGroup;

        /// <summary>
        ///     Constructor of Deselect TrackGroup command.
        /// </summary>
        /// <param name="trackGroup">TrackGroup to deselect.</param>
        private DeselectTrackGroupCommand(TrackGroup trackGroup)
            : base("Deselect Track Group")
        {
            // The constructor is private and reached only through CreateCommand, which never
            // passes null.
            if (trackGroup == null)
            {
                throw new ArgumentNullException("trackGroup", "TrackGroup can't be equal to null");
            }

            this.trackGroup = trackGroup;
        }

        /// <summary>
        ///     Creates DeselectTrackGroupCommand.
        /// </summary>
        /// <param name="trackGroup">TrackGroup to deselect.</param>
        /// <returns>DeselectTrackGroupCommand instance.</returns>
        public static Command CreateCommand(TrackGroup trackGroup)
        {
            // A null group gives back a null command, so the result must be checked before use.
            Command selectCommand = null;
            if (trackGroup != null)
            {
                selectCommand = new DeselectTrackGroupCommand(trackGroup);
            }

            return selectCommand;
        }

        /// <summary>
        ///     Performs Deselect group command.
        /// </summary>
        public override void Do()
        {
            this.trackGroup.Selected = false;
            base.Do();
        }

        /// <summary>
        ///     Reverts Deselect group command.
        /// </summary>
        public override void Undo()
        {
            // Undo always sets the group to selected, without restoring any earlier value.
            this.trackGroup.Selected = true;
            base.Undo();
        }

        /// <summary>
        ///     Performs deselect group command again.
        /// </summary>
        public override void Redo()
        {
            this.trackGroup.Selected = false;
            base.Redo();
        }
    }
}
