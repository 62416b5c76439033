/*
 * Replaces the ID list of a track group, with undo. The contents of the group's own Ids list are
 * swapped with the list held by the command. Every Do, Undo and Redo performs the same swap. The
 * list passed to the constructor is stored as given, not copied.
 */
using System;
using System.Collections.Generic;
using QuaroDex.DataLayer;
using UiLibrary.Commands;

namespace QuaroDex.EngineLayer.EffectEditor.Commands
{
    class SetTrackGroupIdsCommand : Command
    {
        readonly TrackGroup targetTrackGroup;
        List<string> ids;

        public SetTrackGroupIdsCommand(TrackGroup trackGroup, List<string> ids) : base("Set ID of track group")
        {
            if (trackGroup == null)
                throw new ArgumentNullException("trackGroup", "Track group can't be equal to null");
            if (ids == null)
                throw new ArgumentNullException("ids", "New ID can't be equal to null");

            targetTrackGroup = trackGroup;
            this.ids = ids;
        }

        public override void Do()
        {
            SwapTrackGroupIds();
            base.Do();
        }

        public override void Undo()
        {
            SwapTrackGroupIds();
            base.Undo();
        }

        public override void Redo()
        {
            SwapTrackGroupIds();
            base.Redo();
        }

        void SwapTrackGroupIds()
        {
            // The current IDs are copied before clearing. Without the copy, clearing the group's
            // list would also empty the values kept for the next swap.
            var oldIds = new List<string>(targetTrackGroup.Ids);
            // The group's existing list object is refilled in place rather than replaced. Example:
            // the group holds ["a"] and the field holds ["b"]; afterwards the group holds ["b"]
            // and the field holds a new list ["a"].
            targetTrackGroup.Ids.Clear();
            targetTrackGroup.Ids.AddRange(ids);
            ids = oldIds;
        }
    }
}
