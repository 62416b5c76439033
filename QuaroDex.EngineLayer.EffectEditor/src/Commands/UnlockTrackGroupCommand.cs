/*
 * Unlocks every track in a list, with undo. Do and Redo clear Locked on each track, and Undo sets
 * it on each one, whatever each track's state was before.
 */
using System;
using System.Collections.Generic;
using QuaroDex.DataLayer;
using UiLibrary.Commands;

namespace QuaroDex.EngineLayer.EffectEditor.Commands
{
    class UnlockTrackGroupCommand : Command
    {
        readonly List<Track> tracks;

        public UnlockTrackGroupCommand(List<Track> tracks) : base("Unlock track Group")
        {
            // An empty list is rejected with the same ArgumentNullException as a null one.
            if (tracks == null || tracks.Count == 0)
                throw new ArgumentNullException("tracks");

            this.tracks = tracks;
        }

        public override void Do()
        {
            tracks.ForEach(t => t.Locked = false);

            base.Do();
        }

        public override void Undo()
        {
            tracks.ForEach(t => t.Locked = true);

            base.Undo();
        }

        public override void Redo()
        {
            tracks.ForEach(t => t.Locked = false);

            base.Redo();
        }
    }
}
