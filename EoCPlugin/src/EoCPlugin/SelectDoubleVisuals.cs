/*
 * Adds a Tools menu entry that replaces the current selection with the duplicate placed objects
 * found across all entity controllers, then posts how many it selected. FindDoubleVisuals walks
 * every controller's objects once and keeps a list of first occurrences. An object counts as a
 * double when a kept object has the same visual resource ID and a position within the tolerance on
 * every axis. The first object of each stack is kept unselected.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using AlnoTix;
using DortaLor;

namespace EoCPlugin
{
    /// <summary>
    /// "Tools/Select Double Visuals": selects the objects that stand exactly where another
    /// object with the same visual stands (doubles left behind by copying), keeping the first of
    /// each such stack unselected.
    /// </summary>
    public class SelectDoubleVisuals : IPlugin
    {
        /// <summary>
        /// Applied per axis with a strict less-than: 0.005 apart counts as the same place and 0.02
        /// apart does not.
        /// </summary>
        private const float Tolerance = 0.01f;

        [return: MarshalAs(UnmanagedType.U1)]
        public override bool Init()
        {
            return true;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public override bool Start()
        {
            MenuBarService menu = ToolFramework.Instance.ServiceManagerInstance.GetService<MenuBarService>();
            if (menu != null)
                menu.AddSubMenuItem("Tools", new ToolStripMenuItem("Select Double Visuals", null, OnSelectDoubleVisuals));
            return true;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public override bool Stop()
        {
            return true;
        }

        private void OnSelectDoubleVisuals(object sender, EventArgs e)
        {
            List<ISelectable> doubles = FindDoubleVisuals(EntityController.AllControllers);
            // Clears the selection first, so afterwards exactly the doubles are selected, or
            // nothing when none are found.
            SelectionManager.Instance.DeselectAll(this, true);
            if (doubles.Count > 0)
                SelectionManager.Instance.Select(this, doubles, true);
            ToolFramework.Instance.MessageService.PostInfoMessage(doubles.Count + " double visual(s) selected.");
        }

        /// <summary>
        /// The placed objects (not root templates) that repeat an earlier object's visual at the
        /// same position.
        /// </summary>
        public static List<ISelectable> FindDoubleVisuals(IEnumerable<EntityController> controllers)
        {
            List<MGameObjectTemplate> seen = new List<MGameObjectTemplate>();
            List<ISelectable> doubles = new List<ISelectable>();
            foreach (EntityController controller in controllers)
            {
                foreach (Entity entity in controller.Objects.Values)
                {
                    MGameObjectTemplate template = entity as MGameObjectTemplate;
                    // Skips non-template entities, root templates and objects with no visual.
                    if (template == null || template.IsRootTemplate() || string.IsNullOrEmpty(template.VisualResourceID))
                        continue;
                    if (seen.Exists(other => other.VisualResourceID == template.VisualResourceID && SamePosition(other, template)))
                        doubles.Add(template);
                    else
                        seen.Add(template);
                }
            }
            return doubles;
        }

        private static bool SamePosition(Entity a, Entity b)
        {
            // Compares each axis separately, so the check is a box around the position rather than
            // a distance.
            return Math.Abs(a.Position.X - b.Position.X) < Tolerance
                && Math.Abs(a.Position.Y - b.Position.Y) < Tolerance
                && Math.Abs(a.Position.Z - b.Position.Z) < Tolerance;
        }
    }
}
