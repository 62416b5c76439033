/*
 * Pairs a track with a mute state override value held as its old state.
 */
using UiLibrary.Commands;
using QuaroDex.DataLayer;

namespace QuaroDex.EngineLayer.EffectEditor.Commands
{
    struct ChangeTrackGroupMuteStateOverrideUndoRedoInfo
    {
        public MuteStateOverride oldState;
        public Track track;
    };
}
