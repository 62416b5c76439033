using QuaroDex.DataLayer;
using UiLibrary.Commands;

namespace QuaroDex.EngineLayer.EffectEditor.Commands
{
    /// <summary>
    ///     Command to delete track of TrackGroup.
    /// </summary>
    internal class DeleteTrackCommand : Command
    {
        /// <summary>
        ///     Track that should be deleted.
        /// </summary>
        private readonly Track track;

        /// <summary>
        ///     TrackGroup from which track should be deleted.
        /// </summary>
        private readonly TrackGroup trackGroup;

        /// <summary>
        ///     Index of track before delete operation.
        /// </summary>
        private int index;

        /// <summary>
        ///     Construcor of DeleteTrackCommand.
        /// </summary>
        /// <param name="trackGroup">TrackGroup instance.</param>
        /// <param name="track">Track instance, that should be deleted.</param>
        /// <exception cref="System.ArgumentNullException">Thrown in trackGroup is null.</exception>
        /// <exception cref="System.ArgumentNullException">Thrown in track is null.</exception>
        public DeleteTrackCommand(TrackGroup trackGroup, Track track)
            : base("Delete track")
        {
            if (trackGroup == null)
            {
                throw new System.ArgumentNullException("trackGroup", "Track group can't be equal to null");
            }

            if (track == null)
            {
                throw new System.ArgumentNullException("track", "Track can't be equal to null");
            }

            this.trackGroup = trackGroup;
            this.track = track;
        }

        /// <summary>
        ///     Performs delete track operation.
        /// </summary>
        public override void Do()
        {
            // Do and Redo both run DeleteTrack, so the index is read again each time; after an
            // undo the track sits back at the recorded slot, so Redo finds it where Undo put it.
            this.DeleteTrack();
            base.Do();
        }

        /// <summary>
        ///     Revert command.
        /// </summary>
        public override void Undo()
        {
            // Reinserts at the index captured by the last delete, which keeps the track's original
            // position among its siblings rather than appending it at the end.
            this.trackGroup.Tracks.Insert(this.index, this.track);
            base.Undo();
        }

        /// <summary>
        ///     Redo command.
        /// </summary>
        public override void Redo()
        {
            this.DeleteTrack();
            base.Redo();
        }

        #region Track Privates

        /// <summary>
        ///     This method delete's track from track group.
        /// </summary>
        private void DeleteTrack()
        {
            // The index must be read before Remove, because afterwards IndexOf would no longer
            // find the track.
            this.index = this.trackGroup.Tracks.IndexOf(this.track);
            this.trackGroup.Tracks.Remove(this.track);
        }

        #endregion
    }
}
