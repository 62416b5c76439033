/*
 * Adds a new track named Track to a track group as an undoable command. Do creates the track, Undo
 * removes it, and Redo adds the same instance back.
 */
using System;
using QuaroDex.DataLayer;
using UiLibrary.Commands;

namespace QuaroDex.EngineLayer.EffectEditor.Commands
{
    class CreateTrackCommand : Command
    {
        private Track CreatedTrack { get; set; }
        private readonly TrackGroup trackGroup;

        public CreateTrackCommand(TrackGroup parentTrackGroup) : base("Create track")
        {
            if (parentTrackGroup == null)
            {
                throw new ArgumentNullException("parentTrackGroup", "Parent track group can't be equal to null");
            }

            trackGroup = parentTrackGroup;
        }

        public override void Do()
        {
            // Do builds a new track each time it runs. Undo and Redo reuse the one stored here.
            trackGroup.Tracks.Add(CreatedTrack = new Track(trackGroup) { Name = "Track" });

            base.Do();
        }
     
        public override void Undo()
        {
            trackGroup.Tracks.Remove(CreatedTrack);

            base.Undo();
        }

        public override void Redo()
        {
            trackGroup.Tracks.Add(CreatedTrack);

            base.Redo();
        }
    }
}
