/*
 * Renders one level's combat groups as an HTML page titled after the level and placed under the
 * "Combats" parent page. The visitor pass matches each group to its export data by GUID and orders
 * the matched pairs by average level. It then hands each pair to CombatGroupHTML inside its own
 * div, and the result is the AND of all those calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GoogleSitesPlugin.GSites;

namespace EoCPluginCSharp
{
    public class CombatGroupHTMLExporter : IHtmlObject
    {
        public static string s_ParentPageName = "Combats";
        override public string PageTitle { get { return LevelName; } }
        override public string PageName { get { return LevelName; } }
        override public string ParentPageName { get { return s_ParentPageName; } }

        string LevelName { get; set; }
        List<CombatGroup> Groups { get; set; }
        Dictionary<Guid, CombatGroupExportData> ExportData { get; set; }

        public CombatGroupHTMLExporter(List<CombatGroup> groups, Dictionary<Guid, CombatGroupExportData> exportData, string levelName)
        {
            Groups = groups;
            LevelName = levelName;
            ExportData = exportData;
        }

        class CombatGroupDataPair
        {
            public CombatGroup Group { get; set; }
            public CombatGroupExportData Data { get; set; }
        }

        protected override bool HtmlVisit(HtmlVisitor htmlVisitor)
        {
            bool visitSuccess = true;

            Guid groupGuid;
            CombatGroupExportData exportData = null;
            var groupsAndData = new List<CombatGroupDataPair>();
            foreach (var group in this.Groups)
            {
                // A group is left off the page when its GroupID does not parse as a GUID or has no
                // entry in ExportData, and nothing is reported for it.
                if (Guid.TryParse(group.GroupID, out groupGuid) && ExportData.TryGetValue(groupGuid, out exportData))
                {
                    groupsAndData.Add(new CombatGroupDataPair { Group = group, Data = exportData });
                }
            }

            // Sort by average level
            groupsAndData = groupsAndData.OrderBy(pair => pair.Data.AverageLevel).ToList();

            // OrderBy is a stable sort, so groups with equal average level keep their order from
            // Groups.
            foreach (var groupAndData in groupsAndData)
            {
                htmlVisitor.EnterElement("div");
                // Uses &= instead of returning early, so a failed group still lets later groups be
                // written and only turns the result false.
                visitSuccess &= CombatGroupHTML.HtmlVisit(htmlVisitor, groupAndData.Data, groupAndData.Group);
                htmlVisitor.LeaveElement();
            }

            return visitSuccess;
        }
    }
}
