using System;
using QuaroDex.DataLayer;
using BelraLor;
using UiLibrary.Commands;

namespace QuaroDex.EngineLayer.EffectEditor.Commands
{
    /// <summary>
    ///     Command to move track.
    /// </summary>
    internal class MoveTrackCommand : Command
    {
        /// <summary>
        ///     Target track.
        /// </summary>
        private readonly Track targetTrack;

        /// <summary>
        ///     New parend track group.
        /// </summary>
        private TrackGroup newParentTrackGroup;

        /// <summary>
        ///     New index of the track.
        /// </summary>
        private int newIndex;

        /// <summary>
        ///     Constructor of Move track command.
        /// </summary>
        /// <param name="track">Track to move.</param>
        /// <param name="trackGroup">New parent track group.</param>
        /// <param name="newIndex">New index.</param>
        /// <exception cref="System.ArgumentNullException">Track can't be null.</exception>
        /// <exception cref="System.ArgumentNullException">Track group can't be null.</exception>
        /// <exception cref="System.ArgumentOutOfRangeException">Thrown when track can't be moved to this index.</exception>
        public MoveTrackCommand(Track track, TrackGroup trackGroup, int newIndex) : base("Move track")
        {
            if (track == null)
            {
                throw new ArgumentNullException("track");
            }

            if (trackGroup == null)
            {
                throw new ArgumentNullException("trackGroup");
            }

            // Moving to a new group allows index LastTrackIndex + 1, which appends; in the same
            // group the index must already exist and must differ from the current one.
            if (newIndex < 0 || newIndex > (trackGroup.LastTrackIndex + 1) ||
                (newIndex > trackGroup.LastTrackIndex && track.Parent == trackGroup) ||
                (newIndex == track.Index && track.Parent == trackGroup))
            {
                throw new ArgumentOutOfRangeException("newIndex",
                    "New index should be more than or equal to 0, less or equal to max existing index" +
                    " and it can't be equal current index of this track");
            }

            this.targetTrack = track;
            this.newParentTrackGroup = trackGroup;
            this.newIndex = newIndex;
        }

        /// <summary>
        ///     Performs Move track command.
        /// </summary>
        public override void Do()
        {
            this.MoveTrack();
            base.Do();
        }

        /// <summary>
        ///     Undo move track command.
        /// </summary>
        public override void Undo()
        {
            this.MoveTrack();
            base.Undo();
        }

        /// <summary>
        ///     Perform move track command.
        /// </summary>
        public override void Redo()
        {
            this.MoveTrack();
            base.Redo();
        }

        /// <summary>
        ///     Moves track.
        /// </summary>
        private void MoveTrack()
        {
            int oldIndex;
            // Within one group the track is moved in place; between groups it is removed and then
            // inserted.
            if (this.newParentTrackGroup == this.targetTrack.Parent)
            {
                oldIndex = this.targetTrack.Index;
                this.targetTrack.Parent.Tracks.Move(oldIndex, this.newIndex);
                // The old index is kept so the next call moves the track back.
                this.newIndex = oldIndex;
            }
            else
            {
                var oldGroup = this.targetTrack.Parent;
                oldIndex = this.targetTrack.Index;
                // The index is read before Remove, since removing changes the track's position.
                oldGroup.Tracks.Remove(this.targetTrack);
                this.newParentTrackGroup.Tracks.Insert(this.newIndex, this.targetTrack);
                // Parent is set only after the insert, and the old group and index are kept so
                // that Undo moves the track back to where it was.
                this.targetTrack.Parent = this.newParentTrackGroup;
                this.newParentTrackGroup = oldGroup;
                this.newIndex = oldIndex;
            }
        }
    }
}
