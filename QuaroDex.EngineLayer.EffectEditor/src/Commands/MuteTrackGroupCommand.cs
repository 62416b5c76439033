/*
 * Mutes every track in a caller-supplied list as one undoable step: Do and Redo set Muted to true
 * on each track, and Undo sets it to false on each.
 */
namespace QuaroDex.EngineLayer.EffectEditor.Commands
{
    using System;
    using System.Collections.Generic;

    using QuaroDex.DataLayer;

    using UiLibrary.Commands;

    /// <summary>
    /// Mute all tracks in track group
    /// </summary>
    internal class MuteTrackGroupCommand : Command
    {
        /// <summary>
        /// Tracks to mute
        /// </summary>
        private readonly List<Track> tracks;

        #region Constructors and Destructors

        /// <summary>
        ///     The constructor.
        /// </summary>
        /// <param name="tracks">
        /// Tracks to mute
        /// </param>
        public MuteTrackGroupCommand(List<Track> tracks)
            : base("Mute Track Group")
        {
            // A null list and an empty list are both rejected, and both raise
            // ArgumentNullException.
            if (tracks == null || tracks.Count == 0)
            {
                throw new ArgumentNullException("tracks");
            }

            // The list reference is stored as given, so tracks later added to or removed from that
            // list change what Do, Redo and Undo act on.
            this.tracks = tracks;
        }

        #endregion

        #region Public methods

        public override void Do()
        {
            this.tracks.ForEach(t => t.Muted = true);
            base.Do();
        }

        public override void Redo()
        {
            this.tracks.ForEach(t => t.Muted = true);
            base.Redo();
        }

        public override void Undo()
        {
            this.tracks.ForEach(t => t.Muted = false);
            base.Undo();
        }

        #endregion
    }
}
