/*
 * Keeps named column-layout presets for each stat object definition and records which preset is
 * active for each one. Presets are saved as XML files in one folder per definition under
 * PresetsPath. The active choices go into a separate ActivePresets.xml file. Load first reads
 * every preset file and then restores the active choices from that file. For this to work,
 * PresetsPath must be set and the definitions must already be present in
 * StatObjectDefinitionManager. ApplyActivePresets then copies width, order and visibility from
 * each active preset onto the matching definition's fields.
 */
namespace Stats.StatsEditor
{
    using BelraLor;
    using BelraLor.IO;
    using AlnoTix;
    using StatsDataModel.Preset;
    using StatsDataModel.Stats.Definitions;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Linq;

    public sealed class LayoutManager
    {
        #region Members

        /// <summary>
        /// Element and attribute names for ActivePresets.xml. The root active_presets holds one
        /// preset element per active entry, and each carries definition_id and name attributes.
        /// </summary>
        private const string Tag = "active_presets";
        private const string presetTag = "preset";
        private const string nameAttributeTag = "name";
        private const string definitionIdAttributeTag = "definition_id";
        /// <summary>
        /// AddDefaultPreset stores its generated preset under this name in the inner dictionary of
        /// Presets.
        /// </summary>
        private const string defaultPresetName = "Default";

        private static LayoutManager instance;

        public static LayoutManager Instance {
            // Created on first access; the private constructor makes this property the only way to
            // get an instance.
            get { return instance ?? (instance = new LayoutManager()); }
        }

        /// <summary>
        /// Holds at most one preset per definition. A definition with no entry has no active
        /// preset.
        /// </summary>
        public Dictionary<StatObjectDefinition, StatObjectDefinitionPreset> ActivePresets { get; } =
            new Dictionary<StatObjectDefinition, StatObjectDefinitionPreset>();

        /// <summary>
        /// Inner keys are preset names, which match the preset file names without the .xml
        /// extension.
        /// </summary>
        public Dictionary<StatObjectDefinition, Dictionary<string, StatObjectDefinitionPreset>> Presets { get; } =
            new Dictionary<StatObjectDefinition, Dictionary<string, StatObjectDefinitionPreset>>();

        #endregion

        private LayoutManager()
        { }

        public string PresetsPath { get; set; }

        /// <summary>
        /// Built from PresetsPath on every read, so PresetsPath must be set before Save or Load.
        /// </summary>
        public string ActivePresetsFile {
            get { return Path.Combine(this.PresetsPath, "ActivePresets.xml"); }
        }

        public StatObjectDefinitionPreset FindPreset(StatObjectDefinition definition, string name)
        {
            // Returns null when either the definition or the name is unknown. For example, asking
            // for "Wide" on a definition that has only "Default" yields null.
            return this.Presets.ContainsKey(definition) && this.Presets[definition].ContainsKey(name) ? this.Presets[definition]?[name] : null;
        }

        public event EventHandler<ActivePresetsChangedEventArgs> ActivePresetsChanged;

        public void SetActivePreset(StatObjectDefinition definition, StatObjectDefinitionPreset preset)
        {
            // A null preset means "no active preset" and removes the entry. The event is raised in
            // both branches, and when clearing it carries a null preset.
            if (preset == null)
            {
                this.ActivePresets.Remove(definition);
            }
            else
            {
                this.ActivePresets[definition] = preset;
            }

            this.ActivePresetsChanged?.Invoke(this, new ActivePresetsChangedEventArgs(definition, preset));
        }

        public void SavePreset(StatObjectDefinitionPreset preset)
        {
            if (preset == null) {
                ToolFramework.Instance.MessageService.PostErrorMessage($"[Stats Editor]: Cannot save empty preset");
                return;
            }

            if (string.IsNullOrEmpty(this.PresetsPath))
            {
                ToolFramework.Instance.MessageService.PostErrorMessage($"[Stats Editor]: Cannot save {preset.Name} preset because path to presets is empty");
                return;
            }

            // For example, a definition named Item and a preset named Wide are written to
            // PresetsPath/Item/Wide.xml.
            var definitionPresetsDirectory = Path.Combine(this.PresetsPath, preset.Definition.Name);

            if (!Directory.Exists(definitionPresetsDirectory))
            {
                Directory.CreateDirectory(definitionPresetsDirectory);
            }

            var path = Path.Combine(definitionPresetsDirectory, $"{preset.Name}.xml");

            try
            {
                // The preset is registered in memory only after the file write succeeds. If
                // writing throws, Presets stays unchanged and the error is posted.
                preset.Save().Save(path);
                if (!this.Presets.ContainsKey(preset.Definition))
                {
                    this.Presets.Add(preset.Definition, new Dictionary<string, StatObjectDefinitionPreset>());
                }

                // The indexer replaces any preset already stored under the same name.
                this.Presets[preset.Definition][preset.Name] = preset;
            }
            catch (Exception ex)
            {
                ToolFramework.Instance.MessageService.PostErrorMessage($"[Stats Editor]: Cannot save {preset.Name} preset.\nDetailed message: {ex.Message}\nStack trace: {ex.StackTrace}");
            }
        }

        public void Save()
        {
            // Nothing is written when no preset is active, so any existing ActivePresets.xml keeps
            // its earlier contents.
            if (this.ActivePresets.Any())
            {
                var rootElement = new XElement(Tag);

                foreach (var presetPair in this.ActivePresets)
                {
                    // Each entry records the definition's Id, while the preset folders use the
                    // definition's Name. Load resolves each the matching way.
                    rootElement.Add(new XElement(presetTag,
                        new XAttribute(definitionIdAttributeTag, presetPair.Key.Id),
                        new XAttribute(nameAttributeTag, presetPair.Value.Name)));
                }

                rootElement.Save(this.ActivePresetsFile);
            }
        }

        public void Load()
        {
            if (string.IsNullOrEmpty(this.PresetsPath))
            {
                ToolFramework.Instance.MessageService.PostErrorMessage($"[Stats Editor]: Cannot load presets because path to presets is empty");
                return;
            }

            // The preset phase must run before the active-preset phase, because active entries are
            // only accepted if their preset is already in Presets.
            if (Directory.Exists(this.PresetsPath))
            {
                foreach (var definitionPresetDir in Directory.EnumerateDirectories(this.PresetsPath))
                {
                    var definitionName = Path.GetFileName(definitionPresetDir);
                    // The folder name is matched against definition names; folders that match no
                    // definition are skipped.
                    var definition = StatObjectDefinitionManager.Instance.Container.Items.Values.FirstOrDefault(item => item.Name == definitionName);
                    if (definition == null)
                    {
                        continue;
                    }

                    if (!this.Presets.ContainsKey(definition))
                    {
                        this.Presets.Add(definition, new Dictionary<string, StatObjectDefinitionPreset>());
                    }

                    var presetsDict = this.Presets[definition];
                    // Every file in the folder is treated as a preset. A file that fails to load
                    // is reported and the remaining files still load.
                    foreach (var presetFile in Directory.EnumerateFiles(definitionPresetDir))
                    {
                        var presetName = Path.GetFileNameWithoutExtension(presetFile);
                        try
                        {
                            var preset = new StatObjectDefinitionPreset(definition) {Name = presetName};
                            // Load's return value is what gets stored, and the preset is keyed by
                            // its file name.
                            presetsDict.Add(presetName, (preset).Load(XDocument.Load(presetFile).Root));
                        }
                        catch (Exception ex)
                        {
                            ToolFramework.Instance.MessageService.PostErrorMessage($"[Stats Editor]: Cannot load {presetName} preset.Detailed message: {ex.Message}\nStack trace: {ex.StackTrace}");
                        }
                    }
                }
            }

            if (File.Exists(this.ActivePresetsFile))
            {
                foreach (var element in XDocument.Load(this.ActivePresetsFile).Element(Tag).Elements(presetTag))
                {
                    var definitionIdAttribute = element.Attribute(definitionIdAttributeTag);
                    // An entry is skipped if its id is missing, is not a valid Guid, or names an
                    // unknown definition.
                    if (definitionIdAttribute != null && Guid.TryParse(definitionIdAttribute.Value, out var definitionId) &&
                        StatObjectDefinitionManager.Instance.Container.Items.ContainsKey(definitionId))
                    {
                        var definition = StatObjectDefinitionManager.Instance.Container.Items[definitionId];
                        var presetName = element.Attribute(nameAttributeTag)?.Value;
                        // The entry is also skipped if its name is empty or no loaded preset of
                        // that definition has that name.
                        if (!string.IsNullOrEmpty(presetName) &&
                            this.Presets.ContainsKey(definition) && this.Presets[definition].ContainsKey(presetName))
                        {
                            this.ActivePresets.Add(definition, this.Presets[definition][presetName]);
                        }
                    }
                }
            }
        }

        public void ApplyActivePresets()
        {
            // For each field of a definition, the active preset's item is looked up by field name.
            // Its Width becomes the field's FieldLength, and VisibleIndex and IsVisible are copied
            // as they are.
            foreach (var activePereset in this.ActivePresets)
            {
                var definition = activePereset.Key;
                foreach (var field in definition.Container.Items.Values)
                {
                    var preset = activePereset.Value.Container.Items[field.Name];

                    field.FieldLength = preset.Width;
                    field.VisibleIndex = preset.VisibleIndex;
                    field.IsVisible = preset.IsVisible;
                }
            }
        }

        /// <summary>
        /// Calling this again does nothing once a Default preset exists, so an existing or loaded
        /// Default is kept. The generated preset is neither saved to disk nor made active.
        /// </summary>
        public void AddDefaultPreset(StatObjectDefinition definition)
        {
            if (!this.Presets.ContainsKey(definition))
            {
                this.Presets.Add(definition, new Dictionary<string, StatObjectDefinitionPreset>());
            }

            if (this.Presets[definition].ContainsKey(defaultPresetName))
            {
                return;
            }

            var defaultPresetDictionary = this.Presets[definition];
            var defaultPreset = new StatObjectDefinitionPreset(definition) {Name = defaultPresetName};
            // The object returned by GetDefault is stored, not the object built on the line above.
            defaultPresetDictionary.Add(defaultPresetName, defaultPreset.GetDefault(definition));
        }
    }
}
