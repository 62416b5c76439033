namespace QuaroDex.EngineLayer.EffectEditor.Commands
{
    using System;

    using QuaroDex.DataLayer;

    using UiLibrary.Commands;

    /// <summary>
    /// Rename track group in effect with undo/redo capability
    /// </summary>
    internal class RenameTrackGroupCommand : Command
    {
        /// <summary>
        /// Track group to rename
        /// </summary>
        private readonly TrackGroup targetTrackGroup;

        /// <summary>
        /// New name of track group
        /// </summary>
        private string name;

        #region Constructors and Destructors

        /// <summary>
        ///     The constructor.
        /// </summary>
        /// <param name="trackGroup">
        /// Track group to rename
        /// </param>
        /// <param name="newName">
        /// New name of track group
        /// </param>
        public RenameTrackGroupCommand(TrackGroup trackGroup, string newName)
            : base("Rename track group")
        {
            if (trackGroup == null)
            {
                throw new ArgumentNullException("trackGroup", "Track group can't be equal to null");
            }

            // A null name is rejected here, while an empty string passes through to the group.
            if (newName == null)
            {
                throw new ArgumentNullException("newName", "New name can't be equal to null");
            }

            this.targetTrackGroup = trackGroup;
            this.name = newName;
        }

        #endregion

        #region Public methods

        public override void Do()
        {
            this.SwapTrackGroupName();
            base.Do();
        }

        public override void Redo()
        {
            this.SwapTrackGroupName();
            base.Redo();
        }

        public override void Undo()
        {
            this.SwapTrackGroupName();
            base.Undo();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Swap track group name with old name
        /// </summary>
        private void SwapTrackGroupName()
        {
            // The field holds the new name before Do and the old name after it. Each swap flips
            // the two, so Do, Undo and Redo must alternate.
            string lastName = this.targetTrackGroup.Name;
            this.targetTrackGroup.Name = this.name;
            this.name = lastName;
        }

        #endregion
    }
}
