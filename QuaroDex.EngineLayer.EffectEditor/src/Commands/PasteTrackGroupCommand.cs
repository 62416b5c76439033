namespace QuaroDex.EngineLayer.EffectEditor.Commands
{
    using System;

    using QuaroDex.DataLayer;

    using BelraLor;

    using UiLibrary.Commands;

    /// <summary>
    /// Paste track group into target effect with undo/redo capability
    /// </summary>
    internal class PasteTrackGroupCommand : Command
    {
        /// <summary>
        /// Target track group for current command
        /// </summary>
        private readonly TrackGroup trackGroup;

        /// <summary>
        /// Target effect for current command
        /// </summary>
        private readonly Effect effect;

        #region Constructors and Destructors

        /// <summary>
        ///     The constructor.
        /// </summary>
        /// <param name="trackGroup">
        /// Target track group for current command
        /// </param>
        /// <param name="effect">
        /// Target effect for current command
        /// </param>
        public PasteTrackGroupCommand(TrackGroup trackGroup, Effect effect)
            : base("Paste track group")
        {
            if (trackGroup == null)
            {
                throw new ArgumentNullException("trackGroup");
            }

            if (effect == null)
            {
                throw new ArgumentNullException("effect");
            }

            this.trackGroup = trackGroup;
            this.effect = effect;
        }

        #endregion

        #region Public methods

        public override void Do()
        {
            // The same group instance is added on Do and Redo and removed on Undo, so no copy is
            // made here.
            this.effect.TrackGroups.Add(this.trackGroup);

            base.Do();
        }

        public override void Redo()
        {
            this.effect.TrackGroups.Add(this.trackGroup);

            base.Redo();
        }

        public override void Undo()
        {
            // Undo removes by instance from the effect's group list.
            this.effect.TrackGroups.Remove(this.trackGroup);

            base.Undo();
        }

        #endregion
    }
}
