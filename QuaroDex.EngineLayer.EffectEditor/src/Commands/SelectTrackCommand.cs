/*
 * Selects a track as an undoable InsignificantCommand: Do and Redo set Selected to true, and Undo
 * sets it to false.
 */
namespace QuaroDex.EngineLayer.EffectEditor.Commands
{
    using System;

    using QuaroDex.DataLayer;

    using UiLibrary.Commands;

    /// <summary>
    /// Select track with undo/redo support
    /// </summary>
    internal class SelectTrackCommand : InsignificantCommand
    {
        /// <summary>
        /// Track to select
        /// </summary>
        private readonly Track track;

        #region Constructors and Destructors

        public SelectTrackCommand(Track track)
            : base("Select Track")
        {
            if (track == null)
            {
                throw new ArgumentNullException("track", "Track can't be equal to null");
            }

            // The track reference is stored once and used by every later Do, Redo and Undo.
            this.track = track;
        }

        #endregion

        #region Public methods

        public override void Do()
        {
            this.track.Selected = true;
            base.Do();
        }

        public override void Redo()
        {
            this.track.Selected = true;
            base.Redo();
        }

        public override void Undo()
        {
            // Undo always clears Selected rather than restoring the state before Do, so a track
            // that was already selected ends up deselected.
            this.track.Selected = false;
            base.Undo();
        }

        #endregion
    }
}
