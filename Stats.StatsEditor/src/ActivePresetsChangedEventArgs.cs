/*
 * Carries the stat object definition and the preset involved when active presets change, as two
 * read-only values fixed by the constructor.
 */
using Stats.StatsDataModel.Stats.Definitions;
using Stats.StatsDataModel.Preset;
using System;

namespace Stats.StatsEditor
{
    public sealed class ActivePresetsChangedEventArgs : EventArgs
    {
        public StatObjectDefinition Definition { get; }
        public StatObjectDefinitionPreset Preset { get; }
        public ActivePresetsChangedEventArgs(StatObjectDefinition definition, StatObjectDefinitionPreset preset)
        {
            Definition = definition;
            Preset = preset;
        }
    }
}
