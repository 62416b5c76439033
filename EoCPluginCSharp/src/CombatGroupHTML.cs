/*
 * Writes one combat group as HTML through an HtmlVisitor. Each EnterElement here is paired with a
 * LeaveElement, and attributes and inner HTML are set between the two. HtmlVisit writes an h3
 * title, then an outer list of titled sections for the group's metadata, its combat start and its
 * characters, and passes each character to CombatGroupItemHTML. Multi-line metadata is split into
 * lines, and each line becomes its own nested item. The returned flag is the AND of every
 * sub-visit.
 */
using System;
using System.Collections.Generic;
using GoogleSitesPlugin.GSites;
using BelraLor;

namespace EoCPluginCSharp
{
    class CombatGroupHTML
    {
        /// <summary>
        /// Splits on each character of Environment.NewLine on its own, so "\r\n", a lone "\n" and a
        /// lone "\r" all break lines, and blank lines are dropped: "a\r\n\r\nb" gives "a" and "b".
        /// </summary>
        public static IEnumerable<string> SplitData(string inputStr)
        {
            return inputStr.Split(Environment.NewLine.ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
        }

        public static bool HtmlVisit(HtmlVisitor htmlVisitor, CombatGroupExportData exportData, CombatGroup group)
        {
            bool successfulVisit = true;

            // For example, name "Bandits", average level 5 and ID 12 give "Bandits (5) <12>", and
            // an empty name shows as "Unnamed".
            string groupName = string.IsNullOrEmpty(group.GroupName) ? "Unnamed" : group.GroupName;
            string groupTitle = string.Format("{0} ({1}) <{2}>", groupName, exportData.AverageLevel, group.GroupID);

            // On bool, &= does not short-circuit, so every later section is still written after a
            // sub-visit reports false.
            successfulVisit &= VisitGroupTitle(htmlVisitor, groupTitle);

            {
                // This outer ul holds every section and is closed by the final LeaveElement before
                // the return.
                htmlVisitor.EnterElement("ul");

                // Optional sections are written only when their text is non-empty, in this order:
                // Scripter, Situation, Description, Combat Start, Characters, Events, Notes,
                // Custom Scripting.
                if (!string.IsNullOrEmpty(group.Metadata.Scripter))
                {
                    successfulVisit &= VisitListTitle(htmlVisitor, "Scripter");
                    successfulVisit &= VisitList(htmlVisitor, group.Metadata.Scripter);
                }
                if (!string.IsNullOrEmpty(group.Metadata.Situation))
                {
                    successfulVisit &= VisitListTitle(htmlVisitor, "Situation");
                    successfulVisit &= VisitList(htmlVisitor, group.Metadata.Situation);
                }
                if (!string.IsNullOrEmpty(group.Metadata.Description))
                {
                    successfulVisit &= VisitListTitle(htmlVisitor, "Description");
                    successfulVisit &= VisitList(htmlVisitor, group.Metadata.Description);
                }

                {
                    // Combat Start is always written, because its first line is the location even
                    // when the metadata text is empty.
                    successfulVisit &= VisitListTitle(htmlVisitor, "Combat Start");

                    List<string> combatStart = new List<string>();
                    // Only X and Z of the position are shown: X 10 and Z -4 give "Location: (10;
                    // -4)".
                    combatStart.Add(string.Format("Location: ({0}; {1})", ((Triplet)exportData.Position).X, ((Triplet)exportData.Position).Z));

                    if (!string.IsNullOrEmpty(group.Metadata.CombatStart))
                    {
                        combatStart.AddRange(SplitData(group.Metadata.CombatStart));
                    }

                    successfulVisit &= VisitList(htmlVisitor, combatStart);
                }

                {
                    // Characters is always written with its own nested ul, which stays empty when
                    // no item has export data.
                    successfulVisit &= VisitListTitle(htmlVisitor, "Characters");

                    htmlVisitor.EnterElement("ul");

                    CombatGroupEntityExportData entityExportData = null;
                    foreach (CombatGroupItem groupItem in group.Items)
                    {
                        // Items with no entry under their GUID in exportData.Entities are left out
                        // and do not change the result.
                        if (!exportData.Entities.TryGetValue(groupItem.GUID, out entityExportData))
                        {
                            continue;
                        }

                        successfulVisit &= CombatGroupItemHTML.HtmlVisit(htmlVisitor, entityExportData, groupItem);
                    }

                    htmlVisitor.LeaveElement();
                }

                if (!string.IsNullOrEmpty(group.Metadata.Events))
                {
                    successfulVisit &= VisitListTitle(htmlVisitor, "Events");
                    successfulVisit &= VisitList(htmlVisitor, group.Metadata.Events);
                }
                if (!string.IsNullOrEmpty(group.Metadata.Notes))
                {
                    successfulVisit &= VisitListTitle(htmlVisitor, "Notes");
                    successfulVisit &= VisitList(htmlVisitor, group.Metadata.Notes);
                }
                if (!string.IsNullOrEmpty(group.Metadata.CustomScripting))
                {
                    successfulVisit &= VisitListTitle(htmlVisitor, "Custom Scripting");
                    successfulVisit &= VisitList(htmlVisitor, group.Metadata.CustomScripting);
                }

                htmlVisitor.LeaveElement();
            }

            return successfulVisit;
        }
        /// <summary>
        /// Writes h3 &gt; font with the default face and size 4, then leaves both elements; it
        /// always reports success.
        /// </summary>
        private static bool VisitGroupTitle(HtmlVisitor htmlVisitor, string titleText)
        {
            htmlVisitor.EnterElement("h3");
            {
                htmlVisitor.EnterElement("font");
                htmlVisitor.SetAttributeValue("face", HtmlVisitor.s_DefaultFontFace);
                htmlVisitor.SetAttributeValue("size", 4);
                htmlVisitor.SetInnerHTML(titleText);
                htmlVisitor.LeaveElement();
            }
            htmlVisitor.LeaveElement();

            return true;
        }

        /// <summary>
        /// Writes li &gt; b &gt; u &gt; font. The three inner leaves plus the outer one return the
        /// visitor to the parent list, so the item list that follows is a sibling of this title
        /// item, not its child.
        /// </summary>
        private static bool VisitListTitle(HtmlVisitor htmlVisitor, string listName)
        {
            htmlVisitor.EnterElement("li");
            {
                htmlVisitor.EnterElement("b");
                htmlVisitor.EnterElement("u");
                htmlVisitor.EnterElement("font");
                htmlVisitor.SetAttributeValue("face", HtmlVisitor.s_DefaultFontFace);
                htmlVisitor.SetInnerHTML(listName);
                htmlVisitor.LeaveElement();
                htmlVisitor.LeaveElement();
                htmlVisitor.LeaveElement();
            }
            htmlVisitor.LeaveElement();

            return true;
        }

        /// <summary>
        /// Splits the text into lines and passes them to the list overload.
        /// </summary>
        private static bool VisitList(HtmlVisitor htmlVisitor, string listItem)
        {
            List<string> listItemParts = new List<string>();
            listItemParts.AddRange(SplitData(listItem));
            return VisitList(htmlVisitor, listItemParts);
        }

        private static bool VisitList(HtmlVisitor htmlVisitor, List<string> listItems)
        {
            // An empty list writes nothing, so text made only of line breaks gives a section title
            // with no items under it.
            if (listItems.Count > 0)
            {
                htmlVisitor.EnterElement("ul");

                foreach(string listItem in listItems)
                {
                    htmlVisitor.EnterElement("li");
                    {
                        htmlVisitor.EnterElement("font");
                        htmlVisitor.SetAttributeValue("face", HtmlVisitor.s_DefaultFontFace);
                        htmlVisitor.SetInnerHTML(listItem);
                        htmlVisitor.LeaveElement();
                    }
                    htmlVisitor.LeaveElement();
                }

                htmlVisitor.LeaveElement();
            }

            return true;
        }
    }
}
