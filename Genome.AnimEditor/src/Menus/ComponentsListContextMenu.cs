/*
 * A context menu for the blueprint components list with Delete, Rename and Find References items.
 * Clicks are not acted on here: each item raises its matching public event with this menu as the
 * sender, and subscribers carry out the action. Show takes a list item and sets which items are
 * enabled from the item's data and the owner's read-only state. It then opens the menu at the
 * cursor.
 */
#region Using Directives

using System;
using System.Windows.Forms;
using Genome.AnimEditor.Controls;
using Genome.DataModel.EventGraph.Nodes;
using Genome.DataModel.Variables;
using UiLibrary.Commands;
using UiLibrary.Controls;

#endregion

namespace Genome.AnimEditor.Menus
{
    internal class ComponentsListContextMenu : ContextMenuStrip
    {
        /// <summary>
        /// Only its IsReadOnly flag is read, when the items are enabled or disabled.
        /// </summary>
        private readonly BlueprintComponentsList owner;
        private readonly ToolStripMenuItem deleteAction = new ToolStripMenuItem("Delete");
        private readonly ToolStripMenuItem renameAction = new ToolStripMenuItem("Rename");
        private readonly ToolStripMenuItem findReferencesAction = new ToolStripMenuItem("Find References");

        public event EventHandler DeleteClicked;
        public event EventHandler RenameClicked;
        public event EventHandler FindReferencesClicked;

        public ComponentsListContextMenu(BlueprintComponentsList owner)
        {
            if (owner == null)
            {
                throw new ArgumentNullException(nameof(owner));
            }

            this.owner = owner;

            ManualInit();
        }

        private void ManualInit()
        {
            Renderer = ContextMenuRenderer.Instance;

            Items.AddRange(new ToolStripItem[] { deleteAction, renameAction, findReferencesAction });

            deleteAction.Click += DeleteActionOnClick;
            renameAction.Click += RenameActionOnClick;
            findReferencesAction.Click += FindReferencesActionOnClick;
        }

        private void DeleteActionOnClick(object sender, EventArgs eventArgs)
        {
            DeleteClicked?.Invoke(this, EventArgs.Empty);
        }

        private void RenameActionOnClick(object sender, EventArgs eventArgs)
        {
            RenameClicked?.Invoke(this, EventArgs.Empty);
        }
        private void FindReferencesActionOnClick(object sender, EventArgs eventArgs)
        {
            FindReferencesClicked?.Invoke(this, EventArgs.Empty);
        }

        public void Show(ExpandableListItem expandableListItem)
        {
            // A null item, or data of any other type, leaves the menu closed.
            if (expandableListItem?.data is Variable || expandableListItem?.data is BelraLor.Graph.Graph || expandableListItem?.data is EventNode)
            {
                BelraLor.Graph.Graph graph = expandableListItem.data as BelraLor.Graph.Graph;
                Variable variable = expandableListItem.data as Variable;

                // delete option
                deleteAction.Enabled = !owner.IsReadOnly && variable?.IsExternal != true;

                // Find References applies only to variables. For an EventNode both casts give
                // null: Delete follows the read-only state alone, Find References is off, and
                // Rename is off because of the EventNode check.
                findReferencesAction.Enabled = variable != null;
                
                // rename option
                renameAction.Enabled = !owner.IsReadOnly && graph?.CanBeRenamed != false && variable?.IsExternal != true && !(expandableListItem.data is EventNode);

                // You cannot delete graph Root
                if (graph?.IsRoot == true) return;
                // A root graph returns above without opening, although its Enabled flags were
                // already updated. The menu opens at the screen cursor position, not at the list
                // item.
                Show(System.Windows.Forms.Cursor.Position);
            }
        }
    }
}
