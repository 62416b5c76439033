namespace QuaroDex.EngineLayer.EffectEditor.Commands
{
    using System;

    using QuaroDex.DataLayer;

    using UiLibrary.Commands;

    /// <summary>
    /// Paste component into model with undo/redo capability 
    /// </summary>
    internal class PasteComponentCommand : Command
    {
        /// <summary>
        /// Component to paste
        /// </summary>
        private readonly Component component;

        /// <summary>
        /// Target track for pasting
        /// </summary>
        private readonly Track track;

        #region Constructors and Destructors

        /// <summary>
        ///     The constructor.
        /// </summary>
        /// <param name="component">
        /// Component to paste
        /// </param>
        /// <param name="track">
        /// Target track for pasting
        /// </param>
        public PasteComponentCommand(Component component, Track track)
            : base("Paste component")
        {
            if (component == null)
            {
                throw new ArgumentNullException("component");
            }

            if (track == null)
            {
                throw new ArgumentNullException("track");
            }

            this.component = component;
            this.track = track;
        }

        #endregion

        #region Public methods

        public override void Do()
        {
            // Setting the Track property is the whole paste; no collection on the track is changed
            // here.
            this.component.Track = this.track;

            base.Do();
        }

        public override void Redo()
        {
            this.component.Track = this.track;

            base.Redo();
        }

        public override void Undo()
        {
            // Undo detaches the component by clearing its track to null, not by restoring any
            // track it had before the paste.
            this.component.Track = null;

            base.Undo();
        }

        #endregion
    }
}
