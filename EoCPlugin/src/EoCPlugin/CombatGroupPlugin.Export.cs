using System;
using System.Collections.Generic;
using System.Windows.Forms;
using AlnoTix;
using BelraLor;
using DortaLor;
using EoCPluginCSharp;
using GoogleSitesPlugin;
using GoogleSitesPlugin.GSites;

namespace EoCPlugin
{
    public partial class CombatGroupPlugin
    {
        /// <summary>
        /// The panel's "export to Excel": the groups, sorted by level in the confirmation window,
        /// go into a workbook the user picks, one tab per level.
        /// </summary>
        private void ExportGroupsToExcel(List<CombatGroup> groups)
        {
            IGame game = ToolFramework.Instance.Game;
            CombatGroupExportConfirmation confirmation = new CombatGroupExportConfirmation(groups, game != null ? game.CurrentLevel : null);
            if (confirmation.ShowDialog() != true)
                return;
            string path;
            using (OpenFileDialog dialog = new OpenFileDialog { Filter = "Excel workbook (*.xlsx)|*.xlsx", CheckFileExists = true, Title = "Export combat groups into" })
            {
                if (dialog.ShowDialog() != DialogResult.OK)
                    return;
                path = dialog.FileName;
            }
            foreach (KeyValuePair<string, List<CombatGroup>> level in confirmation.LevelSortedGroups)
            {
                if (!new CombatGroupExporter(BuildExportData(level.Value)).Export(path, level.Key))
                    ToolFramework.Instance.MessageService.PostErrorMessage("The combat groups of " + level.Key + " could not be written to " + path + ".");
            }
        }

        /// <summary>
        /// The panel's "export to wiki": one wiki page per level (under "Combats") with the groups
        /// of the level, uploaded in the background.
        /// </summary>
        private void ExportGroupsToWiki(List<CombatGroup> groups)
        {
            IGame game = ToolFramework.Instance.Game;
            CombatGroupExportConfirmation confirmation = new CombatGroupExportConfirmation(groups, game != null ? game.CurrentLevel : null);
            if (confirmation.ShowDialog() != true)
                return;
            List<IHtmlObject> pages = new List<IHtmlObject>();
            foreach (KeyValuePair<string, List<CombatGroup>> level in confirmation.LevelSortedGroups)
                pages.Add(new CombatGroupHTMLExporter(level.Value, BuildExportData(level.Value), level.Key));
            if (pages.Count > 0)
                GoogleSitesManager.Instance.UpdatePagesAsync(pages, true);
        }

        /// <summary>
        /// The export data of the groups (keyed by group ID): each member character's name, stats,
        /// level, skills, items, scripts (by resource name), treasure and equipment; the group sits
        /// at the middle of its members.
        /// </summary>
        public static Dictionary<Guid, CombatGroupExportData> BuildExportData(List<CombatGroup> groups)
        {
            Dictionary<Guid, CombatGroupExportData> data = new Dictionary<Guid, CombatGroupExportData>();
            foreach (CombatGroup group in groups)
            {
                Guid groupId;
                // A group without members (just added) has nothing to export.
                if (group.Items.Count == 0 || !Guid.TryParse(group.GroupID, out groupId))
                    continue;
                CombatGroupExportData groupData = new CombatGroupExportData
                {
                    GroupNameAndID = group.GroupNameAndID,
                    Entities = new Dictionary<Guid, CombatGroupEntityExportData>(),
                    Position = new Vector3(),
                };
                foreach (CombatGroupItem item in group.Items)
                {
                    Entity entity;
                    MCharacterManager.Instance.Objects.TryGetValue(item.GUID, out entity);
                    MCharacter character = entity as MCharacter;
                    CombatGroupEntityExportData entityData = new CombatGroupEntityExportData
                    {
                        EntityNameAndID = item.NameAndID,
                        EntityStats = character != null ? character.Stats : string.Empty,
                        EntityLevel = character != null ? character.Level : 0,
                    };
                    groupData.Entities[item.GUID] = entityData;
                    if (character != null)
                    {
                        groupData.Position.Add(character.Position);
                        entityData.Skills.AddRange(character.Skills);
                        entityData.Items.AddRange(character.Items);
                        foreach (MScript script in character.Scripts)
                        {
                            // A script is named by its resource, as the property grid shows it.
                            ScriptResource resource = DortaLor.ResourceManager.Instance.GetResource(new Guid(script.ResourceID)) as ScriptResource;
                            entityData.Scripts.Add(resource != null ? resource.Name : script.ResourceID);
                        }
                        entityData.Treasure = string.Join(", ", character.Treasure);
                        entityData.Equipment = character.Equipment;
                    }
                }
                if (groupData.Entities.Count > 0)
                    groupData.Position.Scale(1.0f / groupData.Entities.Count);
                data[groupId] = groupData;
            }
            return data;
        }
    }
}
