/*
 * Unlocks a single track, with undo. Do and Redo set Locked to false, and Undo sets it to true.
 * The track's earlier lock state is not recorded, so Undo always leaves it locked.
 */
using System;
using QuaroDex.DataLayer;
using UiLibrary.Commands;

namespace QuaroDex.EngineLayer.EffectEditor.Commands
{
    class UnlockTrackCommand : Command
    {
        readonly Track track;

        public UnlockTrackCommand(Track track) : base("Unlock Track")
        {
            if (track == null)
                throw new ArgumentNullException("track");

            this.track = track;
        }

        public override void Do()
        {
            track.Locked = false;

            base.Do();
        }

        public override void Undo()
        {
            track.Locked = true;

            base.Undo();
        }

        public override void Redo()
        {
            track.Locked = false;

            base.Redo();
        }
    }
}
