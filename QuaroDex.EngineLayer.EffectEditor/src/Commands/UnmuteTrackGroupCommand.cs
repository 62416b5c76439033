/*
 * Unmutes every track in a list, with undo. Do and Redo clear Muted on each track, and Undo sets
 * it on each one, whatever each track's state was before.
 */
using System;
using System.Collections.Generic;
using QuaroDex.DataLayer;
using UiLibrary.Commands;

namespace QuaroDex.EngineLayer.EffectEditor.Commands
{
    class UnmuteTrackGroupCommand : Command
    {
        readonly List<Track> tracks;

        public UnmuteTrackGroupCommand(List<Track> tracks) : base("Unmute Track Group")
        {
            // An empty list is rejected with the same ArgumentNullException as a null one.
            if (tracks == null || tracks.Count == 0)
                throw new ArgumentNullException("tracks");

            this.tracks = tracks;
        }

        public override void Do()
        {
            tracks.ForEach(t => t.Muted = false);

            base.Do();
        }

        public override void Undo()
        {
            tracks.ForEach(t => t.Muted = true);

            base.Undo();
        }

        public override void Redo()
        {
            tracks.ForEach(t => t.Muted = false);

            base.Redo();
        }
    }
}
