using QuaroDex.DataLayer;
using UiLibrary.Commands;

namespace QuaroDex.EngineLayer.EffectEditor.Commands
{
    /// <summary>
    ///     Command to delete Track Group.
    /// </summary>
    internal class DeleteTrackGroupCommand : Command
    {
        /// <summary>
        ///     Effect instance, that contains Track Group.
        /// </summary>
        private readonly Effect effect;

        /// <summary>
        ///     Track Group to delete.
        /// </summary>
        private readonly TrackGroup trackGroup;

        /// <summary>
        ///     Index of Track Group.
        /// </summary>
        private int index;

        /// <summary>
        ///     Constructor of Delete Track Group command.
        /// </summary>
        /// <param name="effect">Effect instance to delete Track Group from.</param>
        /// <param name="trackGroup">TrackGroup instance to delete.</param>
        /// <exception cref="System.ArgumentNullException">Effect can't be null.</exception>
        /// <exception cref="System.ArgumentNullException">TrackGroup can't be null.</exception>
        public DeleteTrackGroupCommand(Effect effect, TrackGroup trackGroup)
            : base("Delete track group")
        {
            if (effect == null)
            {
                throw new System.ArgumentNullException("effect", "Effect can't be equal to null");
            }

            if (trackGroup == null)
            {
                throw new System.ArgumentNullException("trackGroup", "Track group can't be equal to null");
            }

            this.effect = effect;
            this.trackGroup = trackGroup;
        }

        /// <summary>
        ///     Performs delete operation.
        /// </summary>
        public override void Do()
        {
            // The index is recaptured on every delete, so Undo always reinserts where the group
            // was just before the most recent Do or Redo.
            this.DeleteTrackGroup();
            base.Do();
        }

        /// <summary>
        ///     Revert command.
        /// </summary>
        public override void Undo()
        {
            // Insert uses the saved index so the group returns to its former place in the effect's
            // list of track groups.
            this.effect.TrackGroups.Insert(this.index, this.trackGroup);
            base.Undo();
        }

        /// <summary>
        ///     Performs delete Track Group operation again.
        /// </summary>
        public override void Redo()
        {
            this.DeleteTrackGroup();
            base.Redo();
        }

        #region Delete TrackGroup privates

        /// <summary>
        ///     Deletes Track Group.
        /// </summary>
        private void DeleteTrackGroup()
        {
            // Read the position first; once the group is removed it is no longer in the list to be
            // found.
            this.index = this.effect.TrackGroups.IndexOf(this.trackGroup);
            this.effect.TrackGroups.Remove(this.trackGroup);
        }

        #endregion
    }
}
