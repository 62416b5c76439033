/*
 * Writes the stats held by one stats object to a text file in the game data folder of the mod that
 * owns the source stats file. Export takes the mod folder name from where the source path sits
 * below the editor's Mods folder. It picks the output folder and file name from the definition's
 * export type and name and creates that folder if it is missing. It then opens the file and passes
 * the stream to the compiler that StatsCompilerFactory returns for these stats. Paths outside a
 * mod are reported through the message service rather than thrown.
 */
using System;

using BelraLor;
using BelraLor.IO;
using AlnoTix;
using Stats.StatsCompiler;

using StatsObject = Stats.StatsDataModel.Stats.Stats;

namespace Stats.StatsEditor
{
    public sealed class StatsExporter
    {
        /// <summary>
        /// Set once in the constructor and never null after it.
        /// </summary>
        private readonly StatsObject _stats;

        public StatsExporter(StatsObject stats)
        {
            if (stats == null)
            {
                throw new ArgumentNullException("stats");
            }

            _stats = stats;
        }

        public void Export(string statsFilePath)
        {
            // Nothing is written, and no message is posted, when the container holds no items.
            if (_stats.Container.Items.Count > 0)
            {
                string modPath = Path.Combine(ToolFramework.Instance.EditorDataPath, "Mods");

                // This is a plain case-sensitive prefix match on the path string, so the source
                // path must start with EditorDataPath spelled exactly the same way.
                if (!statsFilePath.StartsWith(modPath))
                {
                    ToolFramework.Instance.MessageService.PostErrorMessage("[StatsEditor] Can not export stats file because it doesn't belong to any mod!");
                    return;
                }

                // For example, with modPath "C:\Editor\Mods" and statsFilePath
                // "C:\Editor\Mods\MyMod\Stats\a.stats", folderPath is "MyMod\Stats\a.stats", the
                // first separator is at index 5, and the mod folder name becomes "MyMod".
                var folderPath = statsFilePath.Remove(0, modPath.Length).TrimStart('\\', '/');
                var separatorIndex = folderPath.IndexOfAny(new[] { '\\', '/' });

                // Without a separator, the path names nothing below a mod folder, so there is no
                // mod name to export under.
                if (separatorIndex < 0)
                {
                    ToolFramework.Instance.MessageService.PostErrorMessage("[StatsEditor] Can not export stats file because it doesn't belong to any mod!");
                    return;
                }

                var modFolderName = folderPath.Remove(separatorIndex);

                // The nine listed export types go directly into Stats\Generated, and every other
                // type goes into its Data subfolder.
                string exportPath = _stats.StatObjectDefinition.ExportType != "ItemCombos"
                              && _stats.StatObjectDefinition.ExportType != "ItemComboProperty"
                              && _stats.StatObjectDefinition.ExportType != "TreasureTable"
                              && _stats.StatObjectDefinition.ExportType != "Equipment"
                              && _stats.StatObjectDefinition.ExportType != "SkillSet"
                              && _stats.StatObjectDefinition.ExportType != "ItemComboPreviewData"
                              && _stats.StatObjectDefinition.ExportType != "ItemTypes"
                              && _stats.StatObjectDefinition.ExportType != "DeltaModifier"
                              && _stats.StatObjectDefinition.ExportType != "TreasureGroups"
                                    ? Path.Combine(ToolFramework.Instance.GameDataPath, string.Format("Public\\{0}\\Stats\\Generated\\Data", modFolderName))
                                    : Path.Combine(ToolFramework.Instance.GameDataPath, string.Format("Public\\{0}\\Stats\\Generated", modFolderName));

                var fileName = _stats.StatObjectDefinition.ExportType == "SkillData"
                                   ? string.Format("Skill_{0}.txt", _stats.StatObjectDefinition.Name)
                                   : string.Format("{0}.txt", _stats.StatObjectDefinition.Name);

                string filePath = Path.Combine(exportPath, fileName);

                if (!Directory.Exists((Path)exportPath))
                {
                    Directory.CreateDirectory((Path)exportPath);
                }

                // The file is written only when PrepareForSave returns true. Otherwise Export
                // returns without a message.
                if (FileAccess.Instance.PrepareForSave((Path)filePath, false))
                {
                    // FileMode.Create truncates an existing file, so the compiler output replaces
                    // the whole previous content.
                    using (var fileStream = File.Open((Path)filePath, System.IO.FileMode.Create, System.IO.FileAccess.Write))
                    {
                        StatsCompilerBase compiler = StatsCompilerFactory.Create(_stats);

                        if (compiler == null) return;

                        compiler.Compile(fileStream);
                    }
                }
            }
        }
    }
}
