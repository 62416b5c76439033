namespace QuaroDex.EngineLayer.EffectEditor.Commands
{
    using System;

    using QuaroDex.DataLayer;

    using BelraLor;

    using UiLibrary.Commands;

    /// <summary>
    /// Move track group in effect with undo/redo capability
    /// </summary>
    internal class MoveTrackGroupCommand : Command
    {
        /// <summary>
        /// Track group to move
        /// </summary>
        private readonly TrackGroup targetTrackGroup;

        /// <summary>
        /// New index of track group
        /// </summary>
        private int newIndex;

        #region Constructors and Destructors

        /// <summary>
        /// Builds a step that moves a track group to another position in its effect's group list;
        /// the group's current position is read each time the step runs, not at construction.
        /// </summary>
        public MoveTrackGroupCommand(TrackGroup trackGroup, int newIndex)
            : base("Move track group")
        {
            if (trackGroup == null)
            {
                throw new ArgumentNullException("trackGroup");
            }

            // The upper bound is the effect's last existing index, so the group can only move to a
            // position already taken. Moving onto its own index is rejected, so each run makes a
            // real move.
            if (newIndex < 0 || newIndex > trackGroup.Effect.LastTrackGroupIndex || newIndex == trackGroup.Index)
            {
                throw new ArgumentOutOfRangeException(
                    "newIndex", 
                    "New index should be more than or equal to 0, less or equal to max existing index and it can't be equal current index of this track group");
            }

            this.targetTrackGroup = trackGroup;
            this.newIndex = newIndex;
        }

        #endregion

        #region Public methods

        public override void Do()
        {
            this.MoveTrackGroup();
            base.Do();
        }

        public override void Redo()
        {
            this.MoveTrackGroup();
            base.Redo();
        }

        public override void Undo()
        {
            this.MoveTrackGroup();
            base.Undo();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Change effect index of track group if it possible and save last index in <see cref="newIndex"/>
        /// </summary>
        private void MoveTrackGroup()
        {
            // The group's position before the move becomes the target of the next run. For
            // example, Do moves index 1 to 3 and stores 1, then Undo moves 3 back to 1 and stores
            // 3 for Redo.
            int lastIndex = this.targetTrackGroup.Index;

            this.targetTrackGroup.Effect.TrackGroups.Move(lastIndex, this.newIndex);

            // Do, Undo and Redo all call this same method, so they must strictly alternate for the
            // stored index to stay correct.
            this.newIndex = lastIndex;
        }

        #endregion
    }
}
