/*
 * Moves a single track's mute state override one step along a fixed cycle as an undoable command.
 * Both the old and the next state are fixed in the constructor. Do and Redo therefore set the same
 * next state, and Undo restores the state the track had when the command was built.
 */
using System;
using QuaroDex.DataLayer;
using UiLibrary.Commands;

namespace QuaroDex.EngineLayer.EffectEditor.Commands
{
    internal class ChangeTrackMuteStateOverrideCommand : Command
    {
        public ChangeTrackMuteStateOverrideCommand(Track track) : base("Change Mute State Override for Track")
        {
            if (track == null)
            {
                throw new ArgumentNullException("track");
            }

            this.track = track;
            oldState = track.MuteStateOverride;
            newState = GetNext(track.MuteStateOverride);
        }

        public override void Do()
        {
            track.MuteStateOverride = newState;

            base.Do();
        }

        public override void Undo()
        {
            track.MuteStateOverride = oldState;

            base.Undo();
        }

        public override void Redo()
        {
            track.MuteStateOverride = newState;

            base.Redo();
        }

        /// <summary>
        /// The cycle runs Normal to Muted to Unmuted and back to Normal. Any other value throws.
        /// </summary>
        private MuteStateOverride GetNext(MuteStateOverride muteStateOverride)
        {
            switch (muteStateOverride)
            {
                case MuteStateOverride.Normal:
                    return MuteStateOverride.Muted;
                case MuteStateOverride.Muted:
                    return MuteStateOverride.Unmuted;
                case MuteStateOverride.Unmuted:
                    return MuteStateOverride.Normal;
                default:
                    throw new Exception();
            }
        }

        private readonly Track track;
        private readonly MuteStateOverride oldState;
        private readonly MuteStateOverride newState;
    }
}
