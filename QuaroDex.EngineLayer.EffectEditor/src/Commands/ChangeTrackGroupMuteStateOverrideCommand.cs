/*
 * Sets one mute state override on every track in a list as an undoable command. The constructor
 * records each track's current override. Undo restores those per-track values, while Do and Redo
 * apply the single new state; every step runs before the base call.
 */
using System;
using System.Collections.Generic;
using QuaroDex.DataLayer;
using UiLibrary.Commands;

namespace QuaroDex.EngineLayer.EffectEditor.Commands
{
    internal class ChangeTrackGroupMuteStateOverrideCommand : Command
    {
        public ChangeTrackGroupMuteStateOverrideCommand(List<Track> tracks, MuteStateOverride newState) : base("Change Mute State Override for Track Group")
        {
            // An empty list is rejected the same way as null, with an ArgumentNullException.
            if (tracks == null || tracks.Count == 0)
            {
                throw new ArgumentNullException("tracks");
            }

            this.tracks = tracks;
            this.newState = newState;

            foreach (var track in tracks)
            {
                this.undoRedoInfos.Add(new ChangeTrackGroupMuteStateOverrideUndoRedoInfo {oldState = track.MuteStateOverride, track = track});
            }
        }

        public override void Do()
        {
            tracks.ForEach(t => t.MuteStateOverride = newState);
            
            base.Do();
        }

        public override void Undo()
        {
            undoRedoInfos.ForEach(info => info.track.MuteStateOverride = info.oldState);

            base.Undo();
        }

        public override void Redo()
        {
            undoRedoInfos.ForEach(info => info.track.MuteStateOverride = newState);

            base.Redo();
        }

        private readonly List<Track> tracks;
        private readonly MuteStateOverride newState;
        /// <summary>
        /// One record per track, taken at construction, so Undo gives each track back its own
        /// earlier state.
        /// </summary>
        private readonly List<ChangeTrackGroupMuteStateOverrideUndoRedoInfo> undoRedoInfos = new List<ChangeTrackGroupMuteStateOverrideUndoRedoInfo>();
    }
}
