namespace Stats.StatsEditor
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Xml.Linq;
    using Stats.StatsCompiler.Definition;
    using Stats.StatsDataModel.Stats;
    using Stats.StatsDataModel.Stats.Definitions;
    using Stats.StatsDataModel.Stats.Definitions.Fields;
    using Stats.StatsDataModel.Stats.Fields;
    using Stats.StatsDataModel.Stats.Object;

    using Directory = BelraLor.IO.Directory;
    using File = BelraLor.IO.File;
    using FileAccess = AlnoTix.FileAccess;

    using MacrosHelper = UiLibrary.MacrosHelper;
    using Path = BelraLor.Path;
    using ToolFramework = AlnoTix.ToolFramework;

    /// <summary>
    /// Class responsible for the export of the modifier statistics type model to a file.
    /// </summary>
    public sealed class DefinitionExporter
    {
        readonly StatsDefinition m_StatsDefinition;

        /// <summary>
        /// Initializes a new instance of the <see cref="DefinitionExporter"/> class.
        /// </summary>
        /// <param name="statsDefinition">The definition model to export from.</param>
        /// <exception cref="ArgumentNullException">When <paramref name="statsDefinition"/> is null.</exception>
        public DefinitionExporter(StatsDefinition statsDefinition)
        {
            if (statsDefinition == null)
            {
                throw new ArgumentNullException("statsDefinition");
            }

            this.m_StatsDefinition = statsDefinition;
        }

        /// <summary>
        /// Exports to the definition structure model and existing models to match that format.
        /// </summary>
        public void Export()
        {
            // With an empty definition nothing is written, so existing files are never converted
            // against a definition that holds no types.
            if (this.m_StatsDefinition.Container.Items.Count > 0)
            {
                // Get the files as soon as possible since the other export might not finish.
                string editorStatFolderPath = Path.Combine(ToolFramework.Instance.EditorDataPath, "Mods");
                // The stats files are read and converted before the structure file is written, so
                // they are already in memory if that write throws; if it does, the conversions are
                // never saved.
                Dictionary<string, Stats> convertedStats = this.GetStatsForNewDefinition(editorStatFolderPath);
                this.ExportDefinition();
                this.SaveConvertedStats(convertedStats);
            }
        }

        void ExportDefinition()
        {
            string folderPath = Path.Combine(ToolFramework.Instance.GameDataPath, @"Public\Shared\Stats\Generated\Structure");
            if (!Directory.Exists((Path)folderPath))
            {
                Directory.CreateDirectory((Path)folderPath);
            }

            string filePath = Path.Combine(folderPath, "Modifiers.txt");
            // The false argument is passed as the code shows; if the file cannot be made writable,
            // the export stops here before any stats file has been touched.
            if (!FileAccess.Instance.PrepareForSave((Path)filePath, false))
            {
                throw new IOException(string.Format("Unable checkout {0}", filePath));
            }

            // FileMode.Create truncates an existing file, so the compiler output always replaces
            // the whole previous structure.
            using (var writer = new StreamWriter(File.Open((Path)filePath, FileMode.Create, System.IO.FileAccess.Write)))
            {
                StatsDefinitionCompiler compiler = new StatsDefinitionCompiler(this.m_StatsDefinition);
                compiler.Compile(writer);
            }
        }

        /// <summary>
        /// Gets the stats that should be updated to match the new definition.
        /// </summary>
        /// <param name="editorStatFolderPath">The folder path for where the editor saves it stats files.</param>
        /// <returns>The converted stats for the modifier definition.</returns>
        public Dictionary<string, Stats> GetStatsForNewDefinition(string editorStatFolderPath)
        {
            Dictionary<string, Stats> convertedStats = new Dictionary<string, Stats>();
            foreach (string filePath in Directory.EnumerateFiles((Path)editorStatFolderPath, "*.stats", SearchOption.AllDirectories))
            {
                // A file that cannot be prepared for saving is skipped with an error message
                // rather than stopping the batch, so it keeps its old contents.
                if (!FileAccess.Instance.PrepareForSave((Path)filePath, false))
                {
                    MacrosHelper.GetMessageService().PostErrorMessage(string.Format("[Stats Editor]: Cannot convert {0}. File is not added to version control", filePath));
                    continue;
                }
                Stats newStats = new Stats(null);
                using (FileStream fileStream = File.Open((Path)filePath, FileMode.Open, System.IO.FileAccess.Read))
                {
                    Stats oldStats = new Stats(null).Load(XDocument.Load(fileStream).Root);
                    StatObjectDefinition newDefinition = null;
                    // The guids was changed when we removed Weapon progresses'.
                    if (oldStats.StatObjectDefinition.Id == Guid.Parse("9031a5fd-f6b9-405d-8e08-b8cf4b34b17b"))
                    {
                        // Stats saved under a retired definition id are mapped to its replacement
                        // id, so the lookup below finds the current definition.
                        oldStats.StatObjectDefinition.Id = Guid.Parse("86fbe40f-fb80-11e7-9cc1-1c1b0d7171d6");
                    }
                    else if (oldStats.StatObjectDefinition.Id == Guid.Parse("003dbfb7-37e0-4ebe-881e-9158a4ccc716"))
                    {
                        oldStats.StatObjectDefinition.Id = Guid.Parse("86ee015e-fb80-11e7-8298-1c1b0d7171d6");
                    }

                    // When no definition matches the id, the file is not converted and keeps its
                    // contents.
                    if (this.m_StatsDefinition.Container.Items.TryGetValue(oldStats.StatObjectDefinition.Id, out newDefinition))
                    {
                        newStats.StatObjectDefinition = newDefinition;
                        // Only non-empty stat objects are carried over; empty ones are dropped
                        // from the converted file.
                        foreach (var statObject in oldStats.Container.NonEmptyStatObjects)
                        {
                            StatObject newStatObject = new StatObject(newDefinition) { Owner = newStats.Container };
                            CopyStatObjectData(statObject, newStatObject);
                            foreach (StatObjectField statObjectField in statObject.Container.Items.Values)
                            {
                                StatObjectFieldDefinition newFieldDefinition = null;
                                // Fields are matched by definition name; a field whose name no
                                // longer exists in the new definition is dropped silently.
                                if (newDefinition.Container.Items.TryGetValue(statObjectField.StatObjectFieldDefinition.Name, out newFieldDefinition))
                                {
                                    StatObjectField newStatObjectField = newFieldDefinition.Create(newStatObject.Container);
                                    this.CopyStatObjectFieldData(statObjectField, newStatObjectField);
                                    // Items.Add throws on a duplicate name, which would abort the
                                    // whole conversion.
                                    newStatObject.Container.Items.Add(newStatObjectField.Name, newStatObjectField);
                                    newStatObjectField.Owner = newStatObject.Container;
                                }
                            }
                            newStats.Container.Items.Add(newStatObject.Name, newStatObject);
                        }

                        // Add throws if the same path is enumerated twice; keys are full file paths.
                        convertedStats.Add(filePath, newStats);
                    }
                }
            }
            return convertedStats;
        }

        /// <summary>
        /// Saves the converted stats to file.
        /// </summary>
        /// <param name="convertedStats">A key-value-pair where key is the full path to the actual file and the value is the stats definition to save.</param>
        public void SaveConvertedStats(Dictionary<string, Stats> convertedStats)
        {
            foreach (var convertedStat in convertedStats)
            {
                // FileMode.Truncate requires the file to exist already; it was just read and
                // prepared for saving during conversion.
                using (StreamWriter writer = new StreamWriter(File.Open((Path)convertedStat.Key, FileMode.Truncate, System.IO.FileAccess.Write)))
                {
                    convertedStat.Value.Save().Save(writer);
                }
            }
        }

        /// <summary>
        /// Copies stat object data from the <paramref name="source"/> to the <paramref name="target"/>.
        /// </summary>
        /// <param name="source">The original stat object which we will copy data from.</param>
        /// <param name="target">The stat object we copy data to.</param>
        void CopyStatObjectData(StatObject source, StatObject target)
        {
            target.Color = source.Color;
            target.Index = source.Index;
            // IsSubStat is copied only when the new definition allows sub-stats; otherwise the
            // target keeps its default.
            if (target.Definition.CanHaveSubStats)
            {
                target.IsSubStat = source.IsSubStat;
            }
        }

        /// <summary>
        /// Copies stat object field data from the <paramref name="source"/> to the <paramref name="target"/>.
        /// </summary>
        /// <param name="source">The original stat object which we will copy data from.</param>
        /// <param name="target">The stat object we copy data to.</param>
        void CopyStatObjectFieldData(StatObjectField source, StatObjectField target)
        {
            target.Name = source.Name;
            target.IsInheritedValueCleared = source.IsInheritedValueCleared;
            // The value is copied as text and re-parsed by the new field type, so values that no
            // longer parse under a changed type depend on TryParse's result, which is not checked
            // here.
            target.TryParse(source.UnderlyingValueAsString);
        }
    }
}
