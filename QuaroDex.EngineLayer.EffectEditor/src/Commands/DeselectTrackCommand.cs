using System;
using QuaroDex.DataLayer;
using UiLibrary.Commands;

namespace QuaroDex.EngineLayer.EffectEditor.Commands
{
    /// <summary>
    ///     Deselect track command.
    /// </summary>
    internal class DeselectTrackCommand : InsignificantCommand
    {
        /// <summary>
        ///     Track to deselect.
        /// </summary>
        private readonly Track track;

        /// <summary>
        ///     Constructor of Deselect track command.
        /// </summary>
        /// <param name="track">Track to deselect.</param>
        private DeselectTrackCommand(Track track)
            : base("Deselect Track")
        {
            // The constructor is private; CreateCommand filters out null before calling it.
            if (track == null)
            {
                throw new System.ArgumentNullException("track", "Track can't be equal to null");
            }

            this.track = track;
        }

        /// <summary>
        ///     Creates DeselectTrackCommand.
        /// </summary>
        /// <param name="track">Track to deselect.</param>
        /// <returns>DeselectTrackCommand instance.</returns>
        public static Command CreateCommand(Track track)
        {
            // A null track yields a null command rather than an exception, and callers must check
            // for it.
            Command selectCommand = null;
            if (track != null)
            {
                selectCommand = new DeselectTrackCommand(track);
            }

            return selectCommand;
        }

        /// <summary>
        ///     Performs Deselect track command.
        /// </summary>
        public override void Do()
        {
            this.track.Selected = false;
            base.Do();
        }

        /// <summary>
        ///     Reverts Deselect track command.
        /// </summary>
        public override void Undo()
        {
            // Undo always sets Selected to true, whatever it was before Do.
            this.track.Selected = true;
            base.Undo();
        }

        /// <summary>
        ///     Performs deselect track command again.
        /// </summary>
        public override void Redo()
        {
            this.track.Selected = false;
            base.Redo();
        }
    }
}
