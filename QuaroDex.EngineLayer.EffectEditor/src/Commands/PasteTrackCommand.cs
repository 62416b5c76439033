namespace QuaroDex.EngineLayer.EffectEditor.Commands
{
    using System;

    using QuaroDex.DataLayer;

    using BelraLor;

    using UiLibrary.Commands;

    /// <summary>
    /// Paste track into selected track group with undo/redo capability during effect docking
    /// and paste track into new track group created while new effect creation
    /// </summary>
    internal class PasteTrackCommand : Command
    {
        /// <summary>
        /// Target track for current command
        /// </summary>
        private readonly Track track;

        /// <summary>
        /// Target effect for current command
        /// </summary>
        private readonly Effect effect;

        /// <summary>
        /// Target track group for current command
        /// </summary>
        private TrackGroup trackGroup;

        #region Constructors and Destructors

        /// <summary>
        /// Command constructor. This constructor should be used with new effect creation
        /// </summary>
        /// <param name="track">Target track for current command</param>
        /// <param name="effect">Target effect for current command</param>
        public PasteTrackCommand(Track track, Effect effect)
            : base("Paste track")
        {
            if (track == null)
            {
                throw new ArgumentNullException("track");
            }

            if (effect == null)
            {
                throw new ArgumentNullException("effect");
            }

            this.track = track;
            this.effect = effect;
        }

        /// <summary>
        /// Command constructor. This constructor should be used with effect docking
        /// </summary>
        /// <param name="track">Target track for current command</param>
        /// <param name="trackGroup">Target track group for current command</param>
        public PasteTrackCommand(Track track, TrackGroup trackGroup)
            : base("Paste track")
        {
            if (track == null)
            {
                throw new ArgumentNullException("track");
            }

            if (trackGroup == null)
            {
                throw new ArgumentNullException("trackGroup");
            }

            this.track = track;
            this.trackGroup = trackGroup;
        }

        #endregion

        #region Public methods

        public override void Do()
        {
            // A null group means the effect-based constructor was used. The new group is created
            // only on the first Do and is then reused.
            if (this.trackGroup == null)
            {
                this.trackGroup = new TrackGroup(this.effect) { Name = "New Track Group" };
                this.trackGroup.Ids.Add(this.effect.FreeTrackGroupId);
                this.effect.TrackGroups.Add(this.trackGroup);
            }

            // Setting Parent alone does not add the track to the group's list; both steps are
            // needed.
            this.track.Parent = this.trackGroup;
            this.trackGroup.Tracks.Add(this.track);

            base.Do();
        }

        public override void Redo()
        {
            // With the effect-based constructor the whole created group is added or removed, and
            // the track stays inside it.
            if (this.effect != null)
            {
                this.effect.TrackGroups.Add(this.trackGroup);
            }
            else
            {
                // With the group-based constructor, effect stays null, so only the track moves in
                // and out of the given group.
                this.trackGroup.Tracks.Add(this.track);
            }

            base.Redo();
        }

        public override void Undo()
        {
            if (this.effect != null)
            {
                this.effect.TrackGroups.Remove(this.trackGroup);
            }
            else
            {
                this.trackGroup.Tracks.Remove(this.track);
            }

            base.Undo();
        }

        #endregion
    }
}
