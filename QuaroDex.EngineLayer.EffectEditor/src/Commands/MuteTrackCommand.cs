/*
 * Wraps a track's Muted flag in an undoable command: Do and Redo set it to true, Undo sets it to
 * false, and each then calls the matching base method.
 */
namespace QuaroDex.EngineLayer.EffectEditor.Commands
{
    using System;

    using QuaroDex.DataLayer;

    using UiLibrary.Commands;

    /// <summary>
    /// Mute track 
    /// </summary>
    internal class MuteTrackCommand : Command
    {
        /// <summary>
        /// Track for mute
        /// </summary>
        private readonly Track track;

        #region Constructors and Destructors

        /// <summary>
        ///     The constructor.
        /// </summary>
        /// <param name="track">
        /// Track for mute
        /// </param>
        public MuteTrackCommand(Track track)
            : base("Mute Track")
        {
            if (track == null)
            {
                throw new ArgumentNullException("track");
            }

            this.track = track;
        }

        #endregion

        #region Public methods

        public override void Do()
        {
            this.track.Muted = true;
            base.Do();
        }

        public override void Redo()
        {
            this.track.Muted = true;
            base.Redo();
        }

        public override void Undo()
        {
            // Undo always clears the flag rather than restoring an earlier value, so undoing the
            // mute of a track that was already muted leaves it unmuted.
            this.track.Muted = false;
            base.Undo();
        }

        #endregion
    }
}
