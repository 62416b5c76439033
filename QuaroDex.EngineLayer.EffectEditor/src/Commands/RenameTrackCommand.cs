namespace QuaroDex.EngineLayer.EffectEditor.Commands
{
    using System;

    using QuaroDex.DataLayer;

    using UiLibrary.Commands;

    /// <summary>
    /// Rename track
    /// </summary>
    internal class RenameTrackCommand : Command
    {
        /// <summary>
        /// Track for renaming
        /// </summary>
        private readonly Track targetTrack;

        /// <summary>
        /// New name of track
        /// </summary>
        private string name;

        #region Constructors and Destructors

        /// <summary>
        ///     The constructor.
        /// </summary>
        /// <param name="track">
        /// Track for renaming
        /// </param>
        /// <param name="newName">
        /// New track name
        /// </param>
        public RenameTrackCommand(Track track, string newName)
            : base("Rename track")
        {
            if (track == null)
            {
                throw new ArgumentNullException("track", "Track can't be equal to null");
            }

            // A null name is rejected, but an empty name is accepted.
            if (newName == null)
            {
                throw new ArgumentNullException("newName", "New name can't be equal to null");
            }

            this.targetTrack = track;
            this.name = newName;
        }

        #endregion

        #region Public methods

        public override void Do()
        {
            this.SwapTrackName();
            base.Do();
        }

        public override void Redo()
        {
            this.SwapTrackName();
            base.Redo();
        }

        public override void Undo()
        {
            this.SwapTrackName();
            base.Undo();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Swap track name with old name
        /// </summary>
        private void SwapTrackName()
        {
            // The current name is kept as the value for the next swap. For example, "A" renamed to
            // "B" stores "A", and Undo then stores "B" for Redo.
            string lastName = this.targetTrack.Name;
            this.targetTrack.Name = this.name;
            this.name = lastName;
        }

        #endregion
    }
}
