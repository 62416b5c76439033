/*
 * Builds a right-click menu for a Scintilla editor: edit commands run directly on the editor,
 * while the folding commands (collapse or expand all, collapse reactions or events) are forwarded
 * to the owning ScriptPanel. The items are created once in the constructor. SetReadOnly later
 * finds the editing items by their display text to enable or disable them, so changing an item's
 * text in InitEditMenu breaks that lookup. Copy, Select All and the folding items stay enabled in
 * read-only mode.
 */
using System;
using ScintillaNET;

namespace EoCPlugin
{
    public class ScriptPanelContextMenu : System.Windows.Forms.ContextMenuStrip
    {
        /// <summary>
        /// The editor that the edit commands act on; it is supplied by the caller and is not
        /// disposed by this menu.
        /// </summary>
        private ScintillaNET.Scintilla m_Scintilla;
        /// <summary>
        /// The owning panel, which receives the folding commands.
        /// </summary>
        private ScriptPanel m_ScriptPanel;

        public ScriptPanelContextMenu(ScintillaNET.Scintilla scintilla, ScriptPanel scriptPanel)
        {
            m_Scintilla = scintilla;
            m_ScriptPanel = scriptPanel;
            try
            {
                // If building the items throws, the partly built menu is disposed before the
                // exception is rethrown.
                InitEditMenu();
            }
            catch
            {
                Dispose(true);
                throw;
            }
        }

        /// <summary>
        /// Empty; Dispose still calls it first, so cleanup added here runs before base.Dispose.
        /// </summary>
        private void DisposeManaged()
        {
        }

        public void SetReadOnly(bool isReadOnly)
        {
            // Items also holds separators, so the as-cast below skips them.
            foreach (object obj in Items)
            {
                var toolStripMenuItem = obj as System.Windows.Forms.ToolStripMenuItem;
                if (toolStripMenuItem != null)
                {
                    string text = toolStripMenuItem.Text;
                    // Matching is on exact, case-sensitive text; Copy and Select All are left out
                    // so that copying still works in read-only mode.
                    if (text == "Undo" || text == "Redo" || text == "Cut" || text == "Paste" || text == "Delete")
                    {
                        // The same as !isReadOnly: read-only true disables the item, false enables
                        // it.
                        toolStripMenuItem.Enabled = false == isReadOnly;
                    }
                }
            }
        }

        /// <summary>
        /// Adds items in display order, with separators between the undo/redo, clipboard,
        /// select-all and folding groups; each handler is an instance method so it can reach the
        /// stored editor or panel.
        /// </summary>
        private void InitEditMenu()
        {
            System.Windows.Forms.ToolStripMenuItem toolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem("Undo");
            toolStripMenuItem.Click += this.UndoClicked;
            this.Items.Add(toolStripMenuItem);
            System.Windows.Forms.ToolStripMenuItem toolStripMenuItem2 = new System.Windows.Forms.ToolStripMenuItem("Redo");
            toolStripMenuItem2.Click += this.RedoClicked;
            this.Items.Add(toolStripMenuItem2);
            System.Windows.Forms.ToolStripSeparator toolStripSeparator = new System.Windows.Forms.ToolStripSeparator();
            this.Items.Add(toolStripSeparator);
            System.Windows.Forms.ToolStripMenuItem toolStripMenuItem3 = new System.Windows.Forms.ToolStripMenuItem("Cut");
            toolStripMenuItem3.Click += this.CutClicked;
            this.Items.Add(toolStripMenuItem3);
            System.Windows.Forms.ToolStripMenuItem toolStripMenuItem4 = new System.Windows.Forms.ToolStripMenuItem("Copy");
            toolStripMenuItem4.Click += this.CopyClicked;
            this.Items.Add(toolStripMenuItem4);
            System.Windows.Forms.ToolStripMenuItem toolStripMenuItem5 = new System.Windows.Forms.ToolStripMenuItem("Paste");
            toolStripMenuItem5.Click += this.PasteClicked;
            this.Items.Add(toolStripMenuItem5);
            System.Windows.Forms.ToolStripMenuItem toolStripMenuItem6 = new System.Windows.Forms.ToolStripMenuItem("Delete");
            toolStripMenuItem6.Click += this.DeleteCmdClicked;
            this.Items.Add(toolStripMenuItem6);
            System.Windows.Forms.ToolStripSeparator toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.Items.Add(toolStripSeparator2);
            System.Windows.Forms.ToolStripMenuItem toolStripMenuItem7 = new System.Windows.Forms.ToolStripMenuItem("Select All");
            toolStripMenuItem7.Click += this.SelectAllClicked;
            this.Items.Add(toolStripMenuItem7);
            System.Windows.Forms.ToolStripSeparator toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.Items.Add(toolStripSeparator3);
            System.Windows.Forms.ToolStripMenuItem toolStripMenuItem8 = new System.Windows.Forms.ToolStripMenuItem("Collapse All");
            toolStripMenuItem8.Click += this.CollapseAll;
            this.Items.Add(toolStripMenuItem8);
            System.Windows.Forms.ToolStripMenuItem toolStripMenuItem9 = new System.Windows.Forms.ToolStripMenuItem("Expand All");
            toolStripMenuItem9.Click += this.ExpandAll;
            this.Items.Add(toolStripMenuItem9);
            System.Windows.Forms.ToolStripMenuItem toolStripMenuItem10 = new System.Windows.Forms.ToolStripMenuItem("Collapse Reactions");
            toolStripMenuItem10.Click += this.CollapseReactions;
            this.Items.Add(toolStripMenuItem10);
            System.Windows.Forms.ToolStripMenuItem toolStripMenuItem11 = new System.Windows.Forms.ToolStripMenuItem("Collapse Events");
            toolStripMenuItem11.Click += this.CollapseEvents;
            this.Items.Add(toolStripMenuItem11);
        }

        private void UndoClicked(object sender, EventArgs e)
        {
            // BindableCommand lists the commands Scintilla can bind to keys; Execute runs one
            // against the editor's current caret and selection.
            m_Scintilla.Commands.Execute(ScintillaNET.BindableCommand.Undo);
        }

        private void RedoClicked(object sender, EventArgs e)
        {
            m_Scintilla.Commands.Execute(ScintillaNET.BindableCommand.Redo);
        }

        private void CutClicked(object sender, EventArgs e)
        {
            m_Scintilla.Commands.Execute(ScintillaNET.BindableCommand.Cut);
        }

        private void CopyClicked(object sender, EventArgs e)
        {
            m_Scintilla.Commands.Execute(ScintillaNET.BindableCommand.Copy);
        }

        private void PasteClicked(object sender, EventArgs e)
        {
            m_Scintilla.Commands.Execute(ScintillaNET.BindableCommand.Paste);
        }

        private void DeleteCmdClicked(object sender, EventArgs e)
        {
            // DeleteBackNotLine removes the selection or the character before the caret, and does
            // nothing when the caret is at the start of a line, so lines are never joined.
            m_Scintilla.Commands.Execute(ScintillaNET.BindableCommand.DeleteBackNotLine);
        }

        private void SelectAllClicked(object sender, EventArgs e)
        {
            m_Scintilla.Commands.Execute(ScintillaNET.BindableCommand.SelectAll);
        }

        private void CollapseAll(object sender, EventArgs e)
        {
            // Folding is done by ScriptPanel; these four handlers only forward the click.
            m_ScriptPanel.CollapseAll();
        }

        private void ExpandAll(object sender, EventArgs e)
        {
            m_ScriptPanel.ExpandAll();
        }

        private void CollapseReactions(object sender, EventArgs e)
        {
            m_ScriptPanel.CollapseReactions();
        }

        private void CollapseEvents(object sender, EventArgs e)
        {
            m_ScriptPanel.CollapseEvents();
        }

        /// <summary>
        /// Explicit disposal runs DisposeManaged inside a try so that base.Dispose still runs if it
        /// throws; finalizer calls go straight to the base.
        /// </summary>
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected override void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                try
                {
                    DisposeManaged();
                }
                finally { base.Dispose(disposing); }
            }
            else
            {
                base.Dispose(disposing);
            }
        }
    }
}
