/*
 * Adds a new track group to an effect as an undoable command. Do builds a group named New Track
 * Group with five tracks, gives it the effect's FreeTrackGroupId and adds it. Undo removes that
 * group, and Redo adds the same instance back, so its tracks and id stay as first built.
 */
using System;
using QuaroDex.DataLayer;
using UiLibrary.Commands;

namespace QuaroDex.EngineLayer.EffectEditor.Commands
{
    class CreateTrackGroupCommand : Command
    {
        private TrackGroup CreatedTrackGroup { get; set; }
        private readonly Effect effect;

        public CreateTrackGroupCommand(Effect effect) : base("Create track group")
        {
            if (effect == null)
            {
                throw new ArgumentNullException("effect", "Effect can't be equal to null");
            }

            this.effect = effect;
        }

        public override void Do()
        {
            AddNewTrackGroup();

            base.Do();
        }
      
        public override void Undo()
        {
            effect.TrackGroups.Remove(CreatedTrackGroup);

            base.Undo();
        }

        public override void Redo()
        {
            effect.TrackGroups.Add(CreatedTrackGroup);

            base.Redo();
        }

        private void AddNewTrackGroup()
        {
            CreatedTrackGroup = new TrackGroup(effect) { Name = "New Track Group" };
            CreatedTrackGroup.Tracks.Add(new Track(CreatedTrackGroup) { Name = "Track" });
            CreatedTrackGroup.Tracks.Add(new Track(CreatedTrackGroup) { Name = "Track" });
            CreatedTrackGroup.Tracks.Add(new Track(CreatedTrackGroup) { Name = "Track" });
            CreatedTrackGroup.Tracks.Add(new Track(CreatedTrackGroup) { Name = "Track" });
            CreatedTrackGroup.Tracks.Add(new Track(CreatedTrackGroup) { Name = "Track" });
            // The id is read from the effect while the group is built, before the group joins the
            // effect's groups.
            CreatedTrackGroup.Ids.Add(effect.FreeTrackGroupId);
            effect.TrackGroups.Add(CreatedTrackGroup);
        }
    }
}
