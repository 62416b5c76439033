using System;
using System.Collections.Generic;
using System.Linq;
using QuaroDex.DataLayer;
using UiLibrary.Commands;

namespace QuaroDex.EngineLayer.EffectEditor.Commands
{
    /// <summary>
    ///     Command to lock tracks within group.
    /// </summary>
    internal class LockTrackGroupCommand : Command
    {
        /// <summary>
        ///     Tracks, which' should be locked.
        /// </summary>
        private List<Track> tracks;

        /// <summary>
        ///     Constructor of LockTrackConstructor.
        /// </summary>
        /// <param name="tracks">Tracks to lock.</param>
        /// <exception cref="ArgumentNullException">Thrown when tracks is null or empty.</exception>
        public LockTrackGroupCommand(List<Track> tracks) : base("Lock Track Group")
        {
            // An empty list is rejected with ArgumentNullException, the same as null.
            if (tracks == null || tracks.Count == 0)
            {
                throw new ArgumentNullException("tracks");
            }

            // The caller's list is kept as it is, so changing that list later changes which tracks
            // are locked on Undo and Redo.
            this.tracks = tracks;

            // Selected components of all the tracks are gathered once at build time into a single
            // deselect child.
            Command deslectCommand = DeselectComponentCommand.CreateDeselectCommand(
                    this.tracks.SelectMany(t => t.Components).Where(c => c.Selected).ToArray());
            if (deslectCommand != null)
            {
                this.Commands.Add(deslectCommand);
            }
        }

        #region Command Members

        /// <summary>
        ///     Performs lock operation.
        /// </summary>
        public override void Do()
        {
            this.tracks.ForEach(t =>
                {
                    t.Locked = true;
                });
            base.Do();
        }

        /// <summary>
        ///     Undo lock operation.
        /// </summary>
        public override void Undo()
        {
            // Undo unlocks every track, including any that were already locked before Do.
            this.tracks.ForEach(t =>
            {
                t.Locked = false;
            });
            base.Undo();
        }

        /// <summary>
        ///     Performs lock operation, if it was undone.
        /// </summary>
        public override void Redo()
        {
            this.tracks.ForEach(t =>
            {
                t.Locked = true;
            });
            base.Redo();
        }

        #endregion
    }
}
