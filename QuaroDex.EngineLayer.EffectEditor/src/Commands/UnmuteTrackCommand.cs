/*
 * Unmutes a single track, with undo. Do and Redo set Muted to false, and Undo sets it to true. The
 * track's earlier mute state is not recorded, so Undo always leaves it muted.
 */
using System;
using QuaroDex.DataLayer;
using UiLibrary.Commands;

namespace QuaroDex.EngineLayer.EffectEditor.Commands
{
    class UnmuteTrackCommand : Command
    {
        readonly Track track;

        public UnmuteTrackCommand(Track track) : base("Unmute Track")
        {
            if (track == null)
                throw new ArgumentNullException("track");

            this.track = track;
        }

        public override void Do()
        {
            track.Muted = false;

            base.Do();
        }

        public override void Undo()
        {
            track.Muted = true;

            base.Undo();
        }

        public override void Redo()
        {
            track.Muted = false;

            base.Redo();
        }
    }
}
