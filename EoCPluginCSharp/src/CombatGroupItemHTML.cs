/*
 * Writes the HTML for one combat group entity: a bold title list item, then a list of skills,
 * equipment, stats, items and treasure. HtmlVisit runs the title and then the property sections in
 * that fixed order. Each section opens its own elements on the visitor and closes them before
 * returning, so the visitor's element depth is the same on exit as on entry. Every section
 * currently reports success.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using GoogleSitesPlugin.GSites;

namespace EoCPluginCSharp
{
    static class CombatGroupItemHTML
    {
        public static bool HtmlVisit(HtmlVisitor htmlVisitor, CombatGroupEntityExportData exportData, CombatGroupItem groupItem)
        {
            bool visitSuccess = true;

            visitSuccess &= VisitTitle(htmlVisitor, groupItem);
            visitSuccess &= VisitProperties(htmlVisitor, groupItem, exportData);

            return visitSuccess;
        }

        /// <summary>
        /// The title li holds an outer font with the default face. Inside it come the name in bold,
        /// then a nested font/span with " / ", the name again and the GUID. Five elements are
        /// entered and five left, so the LeaveElement calls must stay matched with the EnterElement
        /// calls.
        /// </summary>
        static bool VisitTitle(HtmlVisitor htmlVisitor, CombatGroupItem item)
        {
            htmlVisitor.EnterElement("li");
            htmlVisitor.EnterElement("font");
            htmlVisitor.SetAttributeValue("face", HtmlVisitor.s_DefaultFontFace);
            htmlVisitor.EnterElement("b");
            htmlVisitor.SetInnerHTML(item.Name);
            htmlVisitor.LeaveElement();
            htmlVisitor.EnterElement("font");
            htmlVisitor.EnterElement("span");
            htmlVisitor.SetInnerHTML(" / " + item.Name + " <" + item.GUID + ">");
            htmlVisitor.LeaveElement();
            htmlVisitor.LeaveElement();
            htmlVisitor.LeaveElement();
            htmlVisitor.LeaveElement();
            return true;
        }

        static bool VisitProperties(HtmlVisitor htmlVisitor, CombatGroupItem groupItem, CombatGroupEntityExportData exportData)
        {
            bool visitSuccess = true;

            // The ul is entered after the title li has been closed, so the list is a sibling of
            // the title item, not nested inside it.
            htmlVisitor.EnterElement("ul");
            // Non-short-circuit & makes every section run and write its li even if an earlier one
            // returns false; with && a false result would skip the remaining sections.
            visitSuccess = visitSuccess & VisitSkills(htmlVisitor, groupItem, exportData) & VisitEquipment(htmlVisitor, groupItem, exportData)
                & VisitStats(htmlVisitor, groupItem, exportData)
                & VisitItems(htmlVisitor, groupItem, exportData) & VisitTreasure(htmlVisitor, groupItem, exportData);
            htmlVisitor.LeaveElement();

            return visitSuccess;
        }

        static bool VisitSkills(HtmlVisitor htmlVisitor, CombatGroupItem groupItem, CombatGroupEntityExportData exportData)
        {
            htmlVisitor.EnterElement("li");
            htmlVisitor.EnterElement("font");
            htmlVisitor.SetAttributeValue("face", HtmlVisitor.s_DefaultFontFace);

            // Script names picked by the marker test come first, followed by the names from
            // Skills, each in its source order.
            var skills = new List<string>();
            skills.AddRange(exportData.Scripts.Where(script => script.IndexOf("SKILL_") > 0));
            skills.AddRange(exportData.Skills.Select(skill => skill.SkillName));

            string text = "Skills: ";
            // Joins with ", " and strips the trailing separator, e.g. ["Fireball", "Heal"] gives
            // "Skills: Fireball, Heal". With no skills the text stays "Skills: " with its trailing
            // space.
            if (skills.Count > 0)
            {
                foreach (string skill in skills)
                    text += skill + ", ";
                text = text.Remove(text.Length - 2);
            }

            htmlVisitor.SetInnerHTML(text);
            htmlVisitor.LeaveElement();
            htmlVisitor.LeaveElement();
            return true;
        }

        static bool VisitEquipment(HtmlVisitor htmlVisitor, CombatGroupItem groupItem, CombatGroupEntityExportData exportData)
        {
            htmlVisitor.EnterElement("li");
            htmlVisitor.EnterElement("font");
            htmlVisitor.SetAttributeValue("face", HtmlVisitor.s_DefaultFontFace);
            // Equipment is appended as given; a null value yields just "Equipment: ", since string
            // concatenation treats null as empty.
            htmlVisitor.SetInnerHTML("Equipment: " + exportData.Equipment);
            htmlVisitor.LeaveElement();
            htmlVisitor.LeaveElement();
            return true;
        }

        static bool VisitStats(HtmlVisitor htmlVisitor, CombatGroupItem groupItem, CombatGroupEntityExportData exportData)
        {
            htmlVisitor.EnterElement("li");
            htmlVisitor.EnterElement("font");
            htmlVisitor.SetAttributeValue("face", HtmlVisitor.s_DefaultFontFace);
            htmlVisitor.SetInnerHTML("Stats: " + exportData.EntityStats);
            htmlVisitor.LeaveElement();
            htmlVisitor.LeaveElement();
            return true;
        }

        static bool VisitItems(HtmlVisitor htmlVisitor, CombatGroupItem groupItem, CombatGroupEntityExportData exportData)
        {
            htmlVisitor.EnterElement("li");
            htmlVisitor.EnterElement("font");
            htmlVisitor.SetAttributeValue("face", HtmlVisitor.s_DefaultFontFace);

            // Follows the same pattern as the skills list: matching scripts first, then the names
            // from Items, joined with ", " and the last separator removed.
            var itemNames = new List<string>();
            itemNames.AddRange(exportData.Scripts.Where(script => script.IndexOf("ARROW_") > 0 || script.IndexOf("GRENADE_") > 0 || script.IndexOf("POTION_") > 0));
            itemNames.AddRange(exportData.Items.Select(item => item.Name));

            string text = "Items: ";
            if (itemNames.Count > 0)
            {
                foreach (string itemName in itemNames)
                    text += itemName + ", ";
                text = text.Remove(text.Length - 2);
            }

            htmlVisitor.SetInnerHTML(text);
            htmlVisitor.LeaveElement();
            htmlVisitor.LeaveElement();
            return true;
        }

        static bool VisitTreasure(HtmlVisitor htmlVisitor, CombatGroupItem groupItem, CombatGroupEntityExportData exportData)
        {
            htmlVisitor.EnterElement("li");
            htmlVisitor.EnterElement("font");
            htmlVisitor.SetAttributeValue("face", HtmlVisitor.s_DefaultFontFace);
            htmlVisitor.SetInnerHTML("Treasure: " + exportData.Treasure);
            htmlVisitor.LeaveElement();
            htmlVisitor.LeaveElement();
            return true;
        }
    }
}
