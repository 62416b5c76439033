/*
 * Collapses one track group as an insignificant command. Do and Redo set IsCollapsed to true, Undo
 * sets it to false, and each does so before the base call.
 */
using System;
using QuaroDex.DataLayer;
using UiLibrary.Commands;

namespace QuaroDex.EngineLayer.EffectEditor.Commands
{
    class CollapseTrackGroupCommand : InsignificantCommand
    {
        public CollapseTrackGroupCommand(TrackGroup trackGroup) : base("Collapse track group")
        {
            if (trackGroup == null)
            {
                throw new ArgumentNullException("trackGroup", "TrackGroup can't be equal to null");
            }

            this.trackGroup = trackGroup;
        }

        public override void Do()
        {
            trackGroup.IsCollapsed = true;

            base.Do();
        }

        public override void Undo()
        {
            // The flag is set to false whatever it was before Do ran.
            trackGroup.IsCollapsed = false;

            base.Undo();
        }

        public override void Redo()
        {
            trackGroup.IsCollapsed = true;

            base.Redo();
        }

        private readonly TrackGroup trackGroup;
    }
}
