using System;
using System.Linq;
using QuaroDex.DataLayer;
using UiLibrary.Commands;

namespace QuaroDex.EngineLayer.EffectEditor.Commands
{
    /// <summary>
    ///     Command to lock selected track.
    /// </summary>
    internal class LockTrackCommand : Command
    {
        /// <summary>
        ///     Track instance, which should be locked.
        /// </summary>
        private readonly Track track;

        /// <summary>
        ///     Constructor of LockTrackComponent.
        /// </summary>
        /// <param name="track">Track, which should be locked.</param>
        /// <exception cref="ArgumentNullException">Thrown when track is null.</exception>
        public LockTrackCommand(Track track) : base("Lock Track")
        {
            if (track == null)
            {
                throw new ArgumentNullException("track");
            }

            this.track = track;
            // The track's selected components are found once, when the command is built, and
            // deselected as a child command so locking and deselecting undo together.
            Command deslectCommand = DeselectComponentCommand.CreateDeselectCommand(
                    this.track.Components.Where(c => c.Selected).ToArray());
            // CreateDeselectCommand returns null when nothing is selected, and null must not be
            // added as a child.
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
            this.track.Locked = true;
            // The lock is set before the child deselect runs in base.Do.
            base.Do();
        }

        /// <summary>
        ///     Undo lock operation.
        /// </summary>
        public override void Undo()
        {
            // Undo always unlocks, even if the track was locked before Do.
            this.track.Locked = false;
            base.Undo();
        }

        /// <summary>
        ///     Performs lock operation, if it was undone.
        /// </summary>
        public override void Redo()
        {
            this.track.Locked = true;
            base.Redo();
        }

        #endregion
    }
}
