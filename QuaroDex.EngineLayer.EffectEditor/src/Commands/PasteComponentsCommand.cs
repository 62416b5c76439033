/*
 * Pastes a set of components into an effect by building a new track group that holds one new track
 * per component. Do creates the group, adds a track for each component, points each component's
 * Track at its track, gives the group a free id from the effect and appends the group to the
 * effect's TrackGroups. Redo and Undo only add and remove that same stored group, reusing what Do
 * built.
 */
namespace QuaroDex.EngineLayer.EffectEditor.Commands
{
    using System;
    using System.Collections.Generic;

    using QuaroDex.DataLayer;

    using UiLibrary.Commands;

    /// <summary>
    /// Paste components into target effect with undo/redo capability
    /// </summary>
    internal class PasteComponentsCommand : Command
    {
        #region Fields

        /// <summary>
        /// Components to paste
        /// </summary>
        private readonly Component[] components;

        /// <summary>
        /// Target effect for pasting components
        /// </summary>
        private readonly Effect targetEffect;

        #endregion

        #region Constructors and Destructors

        public PasteComponentsCommand(Effect targetEffect, params Component[] components)
            : base("Paste components")
        {
            if (targetEffect == null)
            {
                throw new ArgumentNullException("targetEffect");
            }

            if (components == null)
            {
                throw new ArgumentNullException("components");
            }

            // An empty array is rejected separately from null, because calling the constructor
            // with only an effect yields a zero-length params array, not null.
            if (components.Length == 0)
            {
                throw new ArgumentException("Array of components is empty", "components");
            }

            this.targetEffect = targetEffect;
            this.components = components;
        }

        #endregion

        #region Properties

        /// <summary>
        /// New created track group
        /// </summary>
        private TrackGroup CreatedTrackGroup { get; set; }

        #endregion

        #region Public methods

        public override void Do()
        {
            this.CreatedTrackGroup = new TrackGroup(this.targetEffect)
                {
                    Name = "New Track Group"
                };

            // Prepare new tracks for components and add them into created track group
            foreach (Component component in this.components)
            {
                List<Track> trackGroupTracks = this.CreatedTrackGroup.Tracks;
                Track track = new Track(this.CreatedTrackGroup) { Name = "Track" };
                trackGroupTracks.Add(track);

                // Each component points at its own new track, so pasting three components yields a
                // group with three tracks named "Track".
                component.Track = track;
            }

            // The id is taken from the effect before the group is added to the effect's
            // TrackGroups.
            this.CreatedTrackGroup.Ids.Add(this.targetEffect.FreeTrackGroupId);
            this.targetEffect.TrackGroups.Add(this.CreatedTrackGroup);

            base.Do();
        }

        public override void Redo()
        {
            this.targetEffect.TrackGroups.Add(this.CreatedTrackGroup);

            base.Redo();
        }

        /// <summary>
        /// Undo removes only the group from the effect; the components keep their Track assignments
        /// to the group's tracks.
        /// </summary>
        public override void Undo()
        {
            this.targetEffect.TrackGroups.Remove(this.CreatedTrackGroup);

            base.Undo();
        }

        #endregion
    }
}
