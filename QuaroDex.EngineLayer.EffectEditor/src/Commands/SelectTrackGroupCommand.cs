/*
 * Selects a track group as an undoable InsignificantCommand by setting its Selected flag to true
 * on Do and Redo and to false on Undo, calling the matching base method after each change.
 */
namespace QuaroDex.EngineLayer.EffectEditor.Commands
{
    using System;

    using QuaroDex.DataLayer;

    using UiLibrary.Commands;

    /// <summary>
    /// Select track group with undo/redo support
    /// </summary>
    internal class SelectTrackGroupCommand : InsignificantCommand
    {
        /// <summary>
        /// TrackGroup to select
        /// </summary>
        private readonly TrackGroup trackGroup;

        #region Constructors and Destructors

        /// <summary>
        ///     The constructor.
        /// </summary>
        /// <param name="trackGroup">
        /// TrackGroup to select
        /// </param>
        public SelectTrackGroupCommand(TrackGroup trackGroup)
           : base("Select Track Group")
        {
            // A null group fails here with ArgumentNullException, so Do, Redo and Undo never have
            // to check for it.
            if (trackGroup == null)
            {
                throw new ArgumentNullException("trackGroup", "TrackGroup can't be equal to null");
            }

            this.trackGroup = trackGroup;
        }

        #endregion

        #region Public methods

        public override void Do()
        {
            this.trackGroup.Selected = true;
            base.Do();
        }

        public override void Redo()
        {
            this.trackGroup.Selected = true;
            base.Redo();
        }

        public override void Undo()
        {
            // Undo clears the flag unconditionally, so a group that was selected before Do is left
            // deselected.
            this.trackGroup.Selected = false;
            base.Undo();
        }

        #endregion
    }
}
