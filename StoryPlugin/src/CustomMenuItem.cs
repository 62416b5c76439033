/*
 * Builds the right-click menu for a Scintilla editor. The fixed Undo, Redo, clipboard, Select All
 * and fold commands come first, followed by a hidden separator and any items added later through
 * RegisterCustomItem. Each custom item carries an integer type. EnableCustomItems shows just the
 * items of one type, and shows the separator only when at least one matched, while
 * DisableCustomItems hides them all. The edit entries forward to Scintilla commands, and the two
 * fold entries walk every line to collapse or expand fold points.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using ScintillaNET;

namespace StoryPlugin
{
    // Allows Sub-Class of MenuItem, needed for custommenu
    public class CustomMenuItem : ToolStripMenuItem
    {
        /// <summary>
        /// Integer tag compared by EnableCustomItems against the type it is asked to show; any
        /// value is accepted.
        /// </summary>
        int m_Type;
        public CustomMenuItem(string text, int type)
            : base(text)
        {
            m_Type = type;
        }

        public int ParamType { get { return m_Type; } }
    }

    // Custom context menu for the Scintilla control
    public partial class EditMenu : ContextMenuStrip
    {
        private Scintilla m_Scintilla;
        private ToolStripSeparator m_CustomSplit;
        /// <summary>
        /// Holds every item added by RegisterCustomItem, in registration order; the visibility
        /// loops cast each entry to CustomMenuItem, which holds because that method is the only
        /// code shown adding to it.
        /// </summary>
        private List<ToolStripItem> m_CustomItems;
        
        public EditMenu(Scintilla scintilla)
        {
            m_Scintilla = scintilla;

            // Order matters: Items.Add appends, so building the standard items first puts them
            // above the custom separator, and custom items registered afterwards land below it.
            InitEditMenu();
            InitCustomItems();
            Opening += OnMenuPopup;
        }
     
        // Custom Menu builder & handler

        // add a custom context menu item
        public void RegisterCustomItem(int paramType, string name, EventHandler handler)
        {
            CustomMenuItem customItem = new CustomMenuItem(name, paramType);
            customItem.Click += handler;

            Items.Add(customItem);
            // The item starts hidden and appears only once EnableCustomItems is called with its
            // type; registering the same name twice yields two separate items.
            customItem.Visible = false;

            m_CustomItems.Add(customItem);
        }

        // init custom context menu stuff
        private void InitCustomItems()
        {
            m_CustomItems = new List<ToolStripItem>();
            
            ToolStripSeparator sep = new ToolStripSeparator();
            m_CustomSplit = sep;

            Items.Add(m_CustomSplit);
            // Hidden until EnableCustomItems finds at least one match, so a menu with no visible
            // custom items shows no trailing separator.
            m_CustomSplit.Visible = false;
        }

        // init standard context menu items
        private void InitEditMenu()
        {
            ToolStripMenuItem undo = new ToolStripMenuItem("Undo");
            undo.Click += new EventHandler(undoClicked);
            Items.Add(undo);

            ToolStripMenuItem redo = new ToolStripMenuItem("Redo");
            redo.Click += new EventHandler(redoClicked);
            Items.Add(redo);

            ToolStripSeparator sep1 = new ToolStripSeparator();
            Items.Add(sep1);

            ToolStripMenuItem cut = new ToolStripMenuItem("Cut");
            cut.Click += new EventHandler(cutClicked);
            Items.Add(cut);

            ToolStripMenuItem copy = new ToolStripMenuItem("Copy");
            copy.Click += new EventHandler(copyClicked);
            Items.Add(copy);

            ToolStripMenuItem paste = new ToolStripMenuItem("Paste");
            paste.Click += new EventHandler(pasteClicked);
            Items.Add(paste);

            ToolStripMenuItem delete = new ToolStripMenuItem("Delete");
            delete.Click += new EventHandler(deleteCmdClicked);
            Items.Add(delete);

            ToolStripSeparator sep2 = new ToolStripSeparator();
            Items.Add(sep2);

            ToolStripMenuItem selectAll = new ToolStripMenuItem("Select All");
            selectAll.Click += new EventHandler(selectAllClicked);
            Items.Add(selectAll);

            ToolStripSeparator sep3 = new ToolStripSeparator();
            Items.Add(sep3);

            ToolStripMenuItem collapse = new ToolStripMenuItem("Collapse All");
            collapse.Click += new EventHandler(collapseAll);
            Items.Add(collapse);

            ToolStripMenuItem expand = new ToolStripMenuItem("Expand All");
            expand.Click += new EventHandler(expandAll);
            Items.Add(expand);
        }

        // show all custom menu items whose paramtype matches the given type
        private void EnableCustomItems(int paramType)
        {
            // Example: with items typed 1, 2, 1 and paramType 1, the first and third become
            // visible, the second is hidden and the separator is shown; with paramType 3 all items
            // are hidden and so is the separator.
            bool somethingWasEnabled = false;
            foreach (CustomMenuItem customItem in m_CustomItems)
            {
                if (customItem.ParamType == paramType)
                {
                    customItem.Visible = true;
                    somethingWasEnabled = true;
                }
                else
                    customItem.Visible = false;
            }

            if (!somethingWasEnabled)
                m_CustomSplit.Visible = false;
            else
                m_CustomSplit.Visible = true;
        }

        // hide all custom menu items
        private void DisableCustomItems()
        {
            foreach (CustomMenuItem customItem in m_CustomItems)
                customItem.Visible = false;

            m_CustomSplit.Visible = false;
        }
        

        private void HandleAllRegionsFold(bool expand)
        {
            foreach (Line line in m_Scintilla.Lines)
            {
                // For each fold point, the native call sets the fold's expanded flag, and the loop
                // below then shows or hides the lines directly inside it.
                if (line.IsFoldPoint)
                {
                    Line current = line;

                    ((INativeScintilla)m_Scintilla).SetFoldExpanded(line.Number, expand);

                    // For a fold point on the last line, Next can be null, so the scan stops there.
                    while (current.Next != null && current.Next.FoldLevel == line.FoldLevel + 1)
                    {
                        // Only lines exactly one level deeper than the fold point are touched, and
                        // the walk stops at the first line that is not: with levels L+1, L+1, L+2
                        // after a fold point at L, the first two change and the walk ends at the
                        // third.
                        current = current.Next;
                        current.IsVisible = expand;
                    }
                }
            }
        }

        // Handlers

        private void undoClicked(object sender, EventArgs e)
        {
            m_Scintilla.Commands.Execute(BindableCommand.Undo);
        }

        private void redoClicked(object sender, EventArgs e)
        {
            m_Scintilla.Commands.Execute(BindableCommand.Redo);
        }

        private void cutClicked(object sender, EventArgs e)
        {
            m_Scintilla.Commands.Execute(BindableCommand.Cut);
        }

        private void copyClicked(object sender, EventArgs e)
        {
            m_Scintilla.Commands.Execute(BindableCommand.Copy);
        }

        private void pasteClicked(object sender, EventArgs e)
        {
            m_Scintilla.Commands.Execute(BindableCommand.Paste);
        }

        private void deleteCmdClicked(object sender, EventArgs e)
        {
            // Delete runs Scintilla's delete-back command, which removes the selection or else the
            // character before the caret, but not the line break at the start of a line.
            m_Scintilla.Commands.Execute(BindableCommand.DeleteBackNotLine);
        }

        private void selectAllClicked(object sender, EventArgs e)
        {
            m_Scintilla.Commands.Execute(BindableCommand.SelectAll);
        }

        private void collapseAll(object sender, EventArgs e)
        {
            HandleAllRegionsFold(false);
        }

        private void expandAll(object sender, EventArgs e)
        {
            HandleAllRegionsFold(true);
        }
    }
}
