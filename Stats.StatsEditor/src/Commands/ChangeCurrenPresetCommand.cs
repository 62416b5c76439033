/*
 * Applies a StatObjectDefinitionPreset to a StatObjectDefinition as one step. The step is made of
 * child commands plus a swap of the active preset held by LayoutManager.Instance. For each preset
 * field whose FieldDefinitionName exists in the definition, the constructor adds commands for
 * visible index, visibility and length to the inherited Commands list. Preset fields with no
 * matching definition are skipped. Do, Undo and Redo each run the base step first and then
 * SwapPresets.
 */
namespace Stats.StatsEditor.Commands
{
    using System;
    using System.Linq;
    using StatsDataModel.Preset;
    using StatsDataModel.Stats.Definitions;
    using StatsDataModel.Stats.Definitions.Fields;
    using UiLibrary.Commands;

    public class ChangeCurrenPresetCommand : InsignificantCommand
    {
        /// <summary>
        /// The preset to activate. After each swap it holds the preset that was active before,
        /// which may be null.
        /// </summary>
        private StatObjectDefinitionPreset preset;
        private readonly StatObjectDefinition definition;

        public ChangeCurrenPresetCommand(
            StatObjectDefinition definition,
            StatObjectDefinitionPreset preset)
            : base(string.Format("Apply {0} preset", preset.Name))
        {
            if (definition == null)
            {
                throw new ArgumentNullException(nameof(definition));
            }
            if (preset == null)
            {
                throw new ArgumentNullException(nameof(preset));
            }

            this.preset = preset;
            this.definition = definition;

            // The child commands are built here, at construction, from the values the preset
            // fields hold at this moment.
            preset.Container.Items.Values.ToList().ForEach(fieldPreset =>
            {
                if (definition.Container.Items.ContainsKey(fieldPreset.FieldDefinitionName))
                {
                    StatObjectFieldDefinition fieldDefinition = definition.Container.Items[fieldPreset.FieldDefinitionName];
                    Commands.Add(new ChangeStatObjectFieldDefinitionVisibleIndexCommand(fieldDefinition, fieldPreset.VisibleIndex));
                    Commands.Add(new ChangeStatObjectFieldDefinitionIsVisibleCommand(fieldDefinition, fieldPreset.IsVisible));
                    Commands.Add(new ChangeStatObjectFieldDefinitionLengthCommand(fieldDefinition, fieldPreset.Width));
                }
            });
        }

        public override void Do()
        {
            base.Do();
            SwapPresets();
        }

        public override void Undo()
        {
            base.Undo();
            SwapPresets();
        }

        public override void Redo()
        {
            base.Redo();
            SwapPresets();
        }

        private void SwapPresets()
        {
            // When the definition has no active preset, null is stored, so a later swap passes
            // null back to SetActivePreset.
            StatObjectDefinitionPreset lastPreset = LayoutManager.Instance.ActivePresets.ContainsKey(definition) ? LayoutManager.Instance.ActivePresets[definition] : null;
            LayoutManager.Instance.SetActivePreset(definition, preset);
            preset = lastPreset;
        }
    }
}
